/*
 * Value converters for the attendance views. Each one maps a day's status string, an in-month or
 * today flag, or a FillAttendanceCellVisualState to the brush, opacity or glyph a cell shows. They
 * are FuncValueConverter types with parameterless primary constructors, so XAML can create them
 * directly. Any input that is not listed falls to the last switch arm. Brush.Parse runs on every
 * conversion, so each call returns a new brush.
 */
using Avalonia.Data.Converters;
using Avalonia.Media;
using SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceFeatures;

namespace SmartLedgerAPP.Helpers;

// Attendance grid: a day's Status ("PRESENT", "ABSENT" or null when nothing is marked).
public class AttendanceStatusToIconConverter() : FuncValueConverter<string?, string>(status => status switch
{
    "PRESENT" => "✓",
    "ABSENT" => "✗",
    _ => "–"
});

/// <summary>
/// Only the exact strings "PRESENT" and "ABSENT" get their own brush; null and any other string get
/// the neutral one.
/// </summary>
public class AttendanceStatusToColorConverter() : FuncValueConverter<string?, IBrush>(status => status switch
{
    "PRESENT" => Brush.Parse("#16A34A"),
    "ABSENT" => Brush.Parse("#DC2626"),
    _ => Brush.Parse("#94A3B8")
});

// True (a day of the shown month) keeps full opacity; false dims the day.
public class BoolToDimOpacityConverter() : FuncValueConverter<bool, double>(isInMonth => isInMonth ? 1 : 0.4);

/// <summary>
/// Only the current day gets a fill; every other day is transparent, so the cell's own background
/// shows.
/// </summary>
public class BoolToTodayHighlightBrushConverter() : FuncValueConverter<bool, IBrush>(isToday =>
    isToday ? Brush.Parse("#DBEAFE") : Brushes.Transparent);

// Fill-attendance cells: present green, absent red; unsaved cells get an amber border, future
// days are grey and locked.
public class FillAttendanceCellStateToBrushConverter() : FuncValueConverter<FillAttendanceCellVisualState, IBrush>(state => state switch
{
    FillAttendanceCellVisualState.Future => Brush.Parse("#CBD5E1"),
    FillAttendanceCellVisualState.SavedPresent or FillAttendanceCellVisualState.UnsavedPresent => Brush.Parse("#16A34A"),
    _ => Brush.Parse("#DC2626")
});

/// <summary>
/// Saved and unsaved states of the same mark get different fills. Any state not listed here takes
/// the last arm.
/// </summary>
public class FillAttendanceCellStateToBackgroundConverter() : FuncValueConverter<FillAttendanceCellVisualState, IBrush>(state => state switch
{
    FillAttendanceCellVisualState.Future => Brush.Parse("#F1F5F9"),
    FillAttendanceCellVisualState.SavedPresent => Brush.Parse("#DCFCE7"),
    FillAttendanceCellVisualState.SavedAbsent => Brush.Parse("#FEE2E2"),
    FillAttendanceCellVisualState.UnsavedPresent => Brush.Parse("#F0FDF4"),
    _ => Brush.Parse("#FEF2F2")
});

/// <summary>
/// Only Future and the two saved states have a border of their own; every other state falls to the
/// last arm.
/// </summary>
public class FillAttendanceCellStateToBorderBrushConverter() : FuncValueConverter<FillAttendanceCellVisualState, IBrush>(state => state switch
{
    FillAttendanceCellVisualState.Future => Brush.Parse("#E2E8F0"),
    FillAttendanceCellVisualState.SavedPresent => Brush.Parse("#22C55E"),
    FillAttendanceCellVisualState.SavedAbsent => Brush.Parse("#EF4444"),
    _ => Brush.Parse("#F59E0B")
});

/// <summary>
/// Matches the grouping of the stroke brush: both present states share one text colour, and
/// everything other than Future shares the other.
/// </summary>
public class FillAttendanceCellStateToForegroundConverter() : FuncValueConverter<FillAttendanceCellVisualState, IBrush>(state => state switch
{
    FillAttendanceCellVisualState.Future => Brush.Parse("#94A3B8"),
    FillAttendanceCellVisualState.SavedPresent or FillAttendanceCellVisualState.UnsavedPresent => Brush.Parse("#166534"),
    _ => Brush.Parse("#991B1B")
});

/// <summary>
/// A future day shows no glyph at all.
/// </summary>
public class FillAttendanceCellStateToIconConverter() : FuncValueConverter<FillAttendanceCellVisualState, string>(state => state switch
{
    FillAttendanceCellVisualState.Future => "",
    FillAttendanceCellVisualState.SavedPresent or FillAttendanceCellVisualState.UnsavedPresent => "✓",
    _ => "✗"
});
