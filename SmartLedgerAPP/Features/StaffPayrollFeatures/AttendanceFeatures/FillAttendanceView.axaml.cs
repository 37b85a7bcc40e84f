/*
 * Window that shows the attendance grid: the constructor puts the cell converters into the grid's
 * resources, and each new view model is given a way to close the window.
 */
using System;
using Avalonia.Controls;
using SmartLedgerAPP.Helpers;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceFeatures;

public partial class FillAttendanceView : Window
{
    private FillAttendanceViewModel? _vm;
    private bool _suppressSelection;

    public FillAttendanceView()
    {
        InitializeComponent();

        // Register the attendance cell value converters
        var res = AttendanceGrid.Resources;
        // The converters go into AttendanceGrid's own resource dictionary, so only lookups from
        // inside the grid will find these keys.
        res["AttendanceCellStateConverter"] = new FillAttendanceCellStateToBrushConverter();
        res["AttendanceCellStateToBackgroundConverter"] = new FillAttendanceCellStateToBackgroundConverter();
        res["AttendanceCellStateToBorderBrushConverter"] = new FillAttendanceCellStateToBorderBrushConverter();
        res["AttendanceCellStateToForegroundConverter"] = new FillAttendanceCellStateToForegroundConverter();
        res["AttendanceCellStateToIconConverter"] = new FillAttendanceCellStateToIconConverter();
        res["BoolToTodayColor"] = new BoolToTodayHighlightBrushConverter();
    }

    /// <summary>
    /// The first view model found is cached by ??=, so later DataContext changes do not update VM.
    /// </summary>
    private FillAttendanceViewModel? VM => _vm ??= DataContext as FillAttendanceViewModel;

    protected override void OnDataContextChanged(EventArgs e)
    {
        base.OnDataContextChanged(e);
        if (DataContext is FillAttendanceViewModel vm)
            vm.CloseAction ??= () => Close();
    }
}
