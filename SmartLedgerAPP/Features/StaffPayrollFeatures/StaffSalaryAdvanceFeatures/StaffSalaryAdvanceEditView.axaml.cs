/*
 * Window code-behind that, on opening, gives its salary advance form view model a delegate for
 * closing the window with a result.
 */
using Avalonia.Controls;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures
{
    /// <summary>
    /// Code-behind for StaffSalaryAdvanceEditView.axaml
    /// </summary>
    public partial class StaffSalaryAdvanceEditView : Window
    {
        public StaffSalaryAdvanceEditView()
        {
            InitializeComponent();

            Opened += (s, e) =>
            {
                if (DataContext is StaffSalaryAdvanceFormViewModel vm)
                {
                    // Close(result) passes this value back to a caller awaiting ShowDialog.
                    vm.CloseAction = (result) => Close(result);
                }
            };
        }
    }
}
