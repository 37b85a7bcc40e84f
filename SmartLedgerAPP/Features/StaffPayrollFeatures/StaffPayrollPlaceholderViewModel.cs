/*
 * View model that only exposes a fixed title given at construction.
 */
using SmartLedgerAPP.ViewModels;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures;

public class StaffPayrollPlaceholderViewModel(string title) : ViewModelBase
{
    public string Title { get; } = title;
}
