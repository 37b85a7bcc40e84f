/*
 * Avalonia user control whose constructor only loads its markup layout.
 */
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.PricingTermFeatures
{
    public partial class PricingTermListView : UserControl
    {
        public PricingTermListView()
        {
            // Child controls exist only after this call.
            InitializeComponent();
        }
    }
}
