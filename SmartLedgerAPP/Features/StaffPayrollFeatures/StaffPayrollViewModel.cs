/*
 * Builds the staff payroll screen's seven sub-tabs, each pairing a label and an icon key with a
 * factory for its list view model. The first tab is selected during construction, and each later
 * selection change calls Activate on the newly chosen tab through the toolkit's change hook.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using SmartLedgerAPP.Features.Shell;
using SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceFeatures;
using SmartLedgerAPP.Features.StaffPayrollFeatures.BenefitDeductionFeatures;
using SmartLedgerAPP.Features.StaffPayrollFeatures.SalaryManagementFeatures;
using SmartLedgerAPP.Features.StaffPayrollFeatures.SalaryPayoutFeatures;
using SmartLedgerAPP.Features.StaffPayrollFeatures.StaffFeatures;
using SmartLedgerAPP.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;
using SmartLedgerAPP.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures;
using SmartLedgerAPP.ViewModels;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures;

public partial class StaffPayrollViewModel : ViewModelBase
{
    public ObservableCollection<SubTabItem> SubTabs { get; }

    public StaffPayrollViewModel()
    {
        // Each tab gets a lambda rather than a view model instance, so when the list view models
        // are built is left to SubTabItem.
        SubTabs = new ObservableCollection<SubTabItem>
        {
            new SubTabItem("ဝန်ထမ်းစာရင်း", () => new StaffListViewModel(),"IconStaff"),
            new SubTabItem("ဝန်ထမ်းမှတ်တမ်း", () => new StaffJobHistoryListViewModel(),"IconStaff"),
            new SubTabItem("လစာ စီမံခြင်း", () => new SalaryManagementListViewModel(),"IconSalary"),
            new SubTabItem("ကြိုတင်ထုတ်ငွေ", () => new StaffSalaryAdvanceListViewModel(),"IconAdvancePayment"),
            new SubTabItem("အကျိုးခံစားခွင့်နှင့် ဖြတ်တောက်ခြင်း", () => new BenefitDeductionListViewModel(),"IconBenefitDeduction"),
            new SubTabItem("တက်ရောက်မှု မှတ်တမ်း", () => new AttendanceListViewModel(),"IconAttendance"),
            new SubTabItem("လစာထုတ်ပေးခြင်း", () => new SalaryPayoutListViewModel(),"IconSalaryPayout")
        };

        // Assigning through the generated property rather than the field runs
        // OnSelectedSubTabChanged, so the first tab is activated before the constructor returns.
        SelectedSubTab = SubTabs[0];
    }

    [ObservableProperty]
    private SubTabItem _selectedSubTab;

    partial void OnSelectedSubTabChanged(SubTabItem? value)
    {
        // The null-conditional call skips activation when the selection is cleared to null.
        value?.Activate();
    }
}
