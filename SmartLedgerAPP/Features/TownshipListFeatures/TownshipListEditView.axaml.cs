/*
 * Window whose view model closes it through a close callback that the window supplies once its
 * data context is set.
 */
using System;
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.TownshipListFeatures
{
    public partial class TownshipListEditView : Window
    {
        public TownshipListEditView()
        {
            InitializeComponent();
        }

        protected override void OnDataContextChanged(EventArgs e)
        {
            base.OnDataContextChanged(e);

            if (DataContext is TownshipListFormViewModel vm)
            {
                // The ??= keeps any close callback the view model already has, so only an unset
                // one is filled in.
                vm.CloseAction ??= () => Close();
            }
        }
    }
}
