/*
 * Window for creating a pricing term; when given a PricingTermFormViewModel as its data context,
 * it hands that view model a callback that closes this window.
 */
using System;
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.PricingTermFeatures
{
    public partial class PricingTermCreateView : Window
    {
        public PricingTermCreateView()
        {
            InitializeComponent();
        }

        protected override void OnDataContextChanged(EventArgs e)
        {
            base.OnDataContextChanged(e);

            if (DataContext is PricingTermFormViewModel vm)
            {
                // The ??= keeps any CloseAction already set, so a callback is assigned only when
                // none exists.
                vm.CloseAction ??= () => Close();
            }
        }
    }
}
