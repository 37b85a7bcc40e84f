/*
 * Holds one staff member's identity and a list of per-day cells, and gives the view a command for
 * toggling any cell in the row.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceFeatures;

public partial class FillAttendanceRowViewModel : ObservableObject
{
    public int StaffId { get; }
    public string StaffCode { get; }
    public string StaffName { get; }

    public int SupervisorId { get; set; }

    public ObservableCollection<FillAttendanceCellViewModel> Days { get; } = new();

    public FillAttendanceRowViewModel(int staffId, string staffCode, string staffName)
    {
        StaffId = staffId;
        StaffCode = staffCode;
        StaffName = staffName;
    }

    /// <summary>
    /// Generated as ToggleCellCommand; a null cell is ignored, and the cell itself ignores toggles
    /// on future dates.
    /// </summary>
    [RelayCommand]
    private void ToggleCell(FillAttendanceCellViewModel cell) => cell?.Toggle();
}
