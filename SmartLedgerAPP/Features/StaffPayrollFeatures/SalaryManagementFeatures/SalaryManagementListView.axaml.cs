/*
 * Code-behind for an Avalonia user control whose constructor loads its XAML-declared layout.
 */
using Avalonia;
 
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using SmartLedgerAPP.Features.Reusable.DataList;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.SalaryManagementFeatures;

public partial class SalaryManagementListView : UserControl
{
    public SalaryManagementListView()
    {
        // Without this call the XAML-declared children are never created.
        InitializeComponent();
    }
}
