/*
 * Tracks one day's attendance status against its last saved value to derive a dirty flag and a
 * display state; Toggle changes the status, MarkSaved commits it, and both raise notifications for
 * the derived properties.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceFeatures;

public partial class FillAttendanceCellViewModel : ObservableObject
{
    public DateOnly Date { get; }
    public bool IsFutureDate { get; }

    [ObservableProperty]
    private string _status;

    private string? SavedStatus { get; set; }

    public bool IsSaved => SavedStatus == Status;
    public bool HasUnsavedChange => !IsFutureDate && !IsSaved;

    public FillAttendanceCellVisualState VisualState
    {
        get
        {
            if (IsFutureDate) return FillAttendanceCellVisualState.Future;
            // Any status other than "PRESENT" is displayed as absent.
            if (IsSaved) return Status == "PRESENT" ? FillAttendanceCellVisualState.SavedPresent : FillAttendanceCellVisualState.SavedAbsent;
            return Status == "PRESENT" ? FillAttendanceCellVisualState.UnsavedPresent : FillAttendanceCellVisualState.UnsavedAbsent;
        }
    }

    public FillAttendanceCellViewModel(DateOnly date, string? savedStatus, bool isFutureDate)
    {
        Date = date;
        SavedStatus = savedStatus;
        IsFutureDate = isFutureDate;
        // With no saved status, a past day starts as "PRESENT" while SavedStatus stays null, so it
        // counts as an unsaved change until MarkSaved runs.
        _status = savedStatus ?? "PRESENT";
    }

    public void Toggle()
    {
        if (IsFutureDate) return;
        Status = Status == "PRESENT" ? "ABSENT" : "PRESENT";
    }

    public void MarkSaved()
    {
        SavedStatus = Status;
        OnPropertyChanged(nameof(IsSaved));
        OnPropertyChanged(nameof(HasUnsavedChange));
        OnPropertyChanged(nameof(VisualState));
    }

    /// <summary>
    /// Runs from the generated Status setter; the derived properties have no fields of their own,
    /// so their changes are raised here.
    /// </summary>
    partial void OnStatusChanged(string value)
    {
        OnPropertyChanged(nameof(IsSaved));
        OnPropertyChanged(nameof(HasUnsavedChange));
        OnPropertyChanged(nameof(VisualState));
    }
}
