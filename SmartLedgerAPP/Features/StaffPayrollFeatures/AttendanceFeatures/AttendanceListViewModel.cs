using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures;
using Microsoft.Extensions.DependencyInjection;
using Shared;
using SmartLedgerAPP.Features.Reusable.DataList;
using SmartLedgerAPP.ViewModels;
using System.Collections.ObjectModel;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceFeatures;

public partial class AttendanceListViewModel : ViewModelBase, ITabRefreshable
{
    private readonly Admin.App.Apis.ApiService _apiService;

    public DataListViewModel<AttendanceRowViewModel> DataGrid { get; }

    /// <summary>
    /// Year and month feed CanGoNext, so the Next Month button re-evaluates whenever either of them
    /// changes.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(NextMonthCommand))]
    private int _selectedYear;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(NextMonthCommand))]
    private int _selectedMonth;

    [ObservableProperty] private string _monthLabel = string.Empty;

    /// <summary>
    /// CanGoNextWeek depends on the selected week, so the Next Week button re-evaluates on every
    /// selection.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(NextWeekCommand))]
    private WeekRangeOption? _selectedWeekRange;

    [ObservableProperty] private string _errorMessage = string.Empty;

    public ObservableCollection<WeekRangeOption> WeekRangeOptions { get; } = new();
    public ObservableCollection<DayHeaderViewModel> DayHeaders { get; } = new();

    public AttendanceListViewModel()
    {
        _apiService = App.Current.Services.GetRequiredService<Admin.App.Apis.ApiService>();

        var today = DateOnly.FromDateTime(DateTime.Today);
        SelectedYear = today.Year;
        SelectedMonth = today.Month;
        RebuildWeekOptionsForCurrentMonth();

        var currentWeek = AttendanceWeekHelper.GetWeekContaining(today);
        // This matches today's Sun–Sat week against the month's list. The first week is used if no
        // entry matches.
        SelectedWeekRange = WeekRangeOptions.FirstOrDefault(w => w.WeekStart == currentWeek.WeekStart && w.WeekEnd == currentWeek.WeekEnd)
                            ?? WeekRangeOptions.FirstOrDefault();

        RebuildDayHeaders();

        // The grid is created last, after the week is chosen. Selecting the week in the
        // constructor therefore does not trigger a load through the change handler.
        DataGrid = new DataListViewModel<AttendanceRowViewModel>(ServerReloadAsync);
    }

    partial void OnSelectedWeekRangeChanged(WeekRangeOption? value)
    {
        // The constructor assigns SelectedWeekRange before DataGrid exists, so this handler
        // already runs during construction. Without the DataGrid null check that first call would
        // throw.
        if (value == null || DataGrid == null) return;
        _ = DataGrid.ReloadServerDataAsync();
    }

    private void RebuildDayHeaders()
    {
        if (SelectedWeekRange == null)
        {
            DayHeaders.Clear();
            return;
        }

        var newHeaders = new List<DayHeaderViewModel>(7);
        // WeekEnd is always WeekStart plus 6, so this yields exactly seven headers, Sunday to
        // Saturday.
        for (var date = SelectedWeekRange.WeekStart; date <= SelectedWeekRange.WeekEnd; date = date.AddDays(1))
            newHeaders.Add(new DayHeaderViewModel(date, SelectedYear, SelectedMonth));

        // Replace by index instead of clearing, so the bound headers are updated in place.
        for (var i = 0; i < newHeaders.Count; i++)
        {
            if (i < DayHeaders.Count) DayHeaders[i] = newHeaders[i];
            else DayHeaders.Add(newHeaders[i]);
        }
        while (DayHeaders.Count > newHeaders.Count)
            DayHeaders.RemoveAt(DayHeaders.Count - 1);
    }
    
    public async Task RefreshAsync()
    {
        await DataGrid.ReloadServerDataAsync();
    }

    private void RebuildWeekOptionsForCurrentMonth()
    {
        WeekRangeOptions.Clear();
        var weeks = AttendanceWeekHelper.GetWeekRangesForMonth(SelectedYear, SelectedMonth);
        foreach (var w in weeks) WeekRangeOptions.Add(w);

        var firstDay = new DateOnly(SelectedYear, SelectedMonth, 1);
        // The invariant culture keeps the month name independent of the machine's UI culture, for
        // example "JULY 2026".
        MonthLabel = firstDay.ToString("MMMM yyyy", System.Globalization.CultureInfo.InvariantCulture).ToUpperInvariant();
    }

    [RelayCommand]
    private void PreviousMonth()
    {
        var first = new DateOnly(SelectedYear, SelectedMonth, 1);
        var prev = first.AddMonths(-1);
        SelectedYear = prev.Year;
        SelectedMonth = prev.Month;
        RebuildWeekOptionsForCurrentMonth();
        // Land on the chronologically LAST week of the new month (e.g. clicking Previous from August 2026
        // lands on July 2026's final week) instead of FirstOrDefault's first — otherwise from August you
        // would jump to July's Week 1 and skip July's later weeks entirely. Mirrors NextMonth's FirstOrDefault.
        SelectedWeekRange = WeekRangeOptions.LastOrDefault();
    }

    [RelayCommand(CanExecute = nameof(CanGoNext))]
    private void NextMonth()
    {
        var first = new DateOnly(SelectedYear, SelectedMonth, 1);
        var next = first.AddMonths(1);
        SelectedYear = next.Year;
        SelectedMonth = next.Month;
        RebuildWeekOptionsForCurrentMonth();
        SelectedWeekRange = WeekRangeOptions.FirstOrDefault();
    }

    private bool CanGoNext()
    {
        var today = DateTime.Today;
        // Only months strictly before today's month can step forward, so the month view stops at
        // the current month.
        return SelectedYear < today.Year || (SelectedYear == today.Year && SelectedMonth < today.Month);
    }

    // Steps within the month's week list normally (no month swap) — only switches the displayed month
    // when the new week starts in a different month.
    [RelayCommand]
    private void PreviousWeek()
    {
        if (SelectedWeekRange == null) return;
        var newStart = SelectedWeekRange.WeekStart.AddDays(-7);
        SyncMonthToWeek(newStart);
        // SyncMonthToWeek must run first so that WeekRangeOptions already holds the target week.
        // The displayed month follows the new week's start date. For example, stepping back to a
        // week starting 28 Jun from a July view switches the view to June.
        SelectedWeekRange = WeekRangeOptions.FirstOrDefault(w => w.WeekStart == newStart);
    }

    [RelayCommand(CanExecute = nameof(CanGoNextWeek))]
    private void NextWeek()
    {
        if (SelectedWeekRange == null) return;
        var newStart = SelectedWeekRange.WeekStart.AddDays(7);
        SyncMonthToWeek(newStart);
        // The lookup can only succeed because the month was synced to newStart just above. Every
        // month's list is anchored on Sundays and steps by 7, so newStart always falls on one of
        // its entries.
        SelectedWeekRange = WeekRangeOptions.FirstOrDefault(w => w.WeekStart == newStart);
    }

    /// <summary>
    /// Allows moving forward only while the next week starts no later than the current month.
    /// </summary>
    private bool CanGoNextWeek()
    {
        if (SelectedWeekRange == null) return false;
        var nextStart = SelectedWeekRange.WeekStart.AddDays(7);
        var today = DateOnly.FromDateTime(DateTime.Today);
        // A next week that starts in the current month is allowed. A week starting in any later
        // month is blocked, so the view never moves past the month containing today.
        return nextStart.Year < today.Year || (nextStart.Year == today.Year && nextStart.Month <= today.Month);
    }

    /// <summary>
    /// Keeps SelectedYear/SelectedMonth aligned with the week being shown. Needed because the week
    /// strip is a single flat list for the whole month — stepping past its first/last week would
    /// otherwise leave FirstOrDefault(new weeksStart) returning null and blanking the grid.
    /// </summary>
    private void SyncMonthToWeek(DateOnly weekStart)
    {
        if (weekStart.Year != SelectedYear || weekStart.Month != SelectedMonth)
        {
            SelectedYear = weekStart.Year;
            SelectedMonth = weekStart.Month;
            RebuildWeekOptionsForCurrentMonth();
        }
    }

    private async Task<PagedResult<AttendanceRowViewModel>> ServerReloadAsync(PageSettingModel pageSetting)
    {
        if (SelectedWeekRange == null)
            return new PagedResult<AttendanceRowViewModel>();

        try
        {
            ErrorMessage = string.Empty;
            // Headers are rebuilt on every reload rather than when the week changes. Every month
            // or week change ends by setting SelectedWeekRange, which reloads, so headers and rows
            // stay on the same week and month.
            RebuildDayHeaders();

            var result = await _apiService.GetStaffAttendanceWeeklyGrid(new StaffAttendanceGridRequestModel
            {
                WeekStart = SelectedWeekRange.WeekStart,
                WeekEnd = SelectedWeekRange.WeekEnd,
                // The selected month, not the month the week spills into.
                PayrollYear = SelectedYear,
                PayrollMonth = SelectedMonth,
                PageSetting = pageSetting
            });

            if (result is { IsSuccess: true, Data: not null })
            {
                var rows = new List<AttendanceRowViewModel>();
                // Filtering, sorting and paging are done server-side through PageSetting.
                foreach (var dto in result.Data.DataList ?? new List<StaffAttendanceGridRowResponseModel>())
                {
                    var row = new AttendanceRowViewModel(dto.StaffId, dto.StaffCode, dto.StaffName)
                    {
                        SupervisorId = dto.SupervisorId,
                        SupervisorName = dto.SupervisorName,
                        AppliedRuleId = dto.AppliedRuleId,
                        AllowedAbsentDaysForMonth = dto.AllowedAbsentDaysForMonth,
                        BonusAmount = dto.BonusAmount,
                        TotalPresentDays = dto.TotalPresentDays,
                        TotalAbsentDays = dto.TotalAbsentDays
                    };

                    foreach (var day in dto.Days)
                    {
                        // Days from the neighbouring month in a spill-over week are flagged so the
                        // cell can be shown as outside the payroll month.
                        var isInMonth = day.AttendanceDate.Year == SelectedYear && day.AttendanceDate.Month == SelectedMonth;
                        row.Days.Add(new AttendanceCellViewModel(day.AttendanceDate, day.Status, isInMonth));
                    }

                    rows.Add(row);
                }

                return new PagedResult<AttendanceRowViewModel>
                {
                    Items = rows,
                    TotalCount = result.Data.TotalCount
                };
            }

            // Unsuccessful or empty result: show the server's message and an empty grid.
            ErrorMessage = result?.Message ?? "ဒေတာ ရယူ၍မရပါ။";
        }
        catch (Exception ex)
        {
            ErrorMessage = $"ဒေတာဆွဲယူခြင်း မအောင်မြင်ပါ: {ex.Message}";
        }

        // Every failure path falls through to an empty page, so the grid clears rather than
        // keeping stale rows.
        return new PagedResult<AttendanceRowViewModel>();
    }

    [RelayCommand]
    private async Task OpenFillAttendanceAsync()
    {
        var dialog = new FillAttendanceView
        {
            DataContext = new FillAttendanceViewModel()
        };

        // Without a classic desktop lifetime no dialog is shown, but the grid still reloads below.
        if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            await dialog.ShowDialog(desktop.MainWindow!);

        // Refresh the grid after the fill dialog closes (saved or not — a cancel just means no
        // new rows to show, and re-querying an unchanged week is harmless).
        await DataGrid.ReloadServerDataAsync();
    }

    // Opens the attendance-bonus settings dialog from the attendance grid.
    [RelayCommand]
    private async Task OpenBonusSettingAsync()
    {
        var dialog = new AttendanceBonusSettingFeatures.AttendanceBonusSettingPanelView
        {
            DataContext = new AttendanceBonusSettingFeatures.AttendanceBonusSettingPanelViewModel()
        };

        if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            await dialog.ShowDialog(desktop.MainWindow!);

        // Refresh the grid after the bonus-setting dialog closes (saved or not — a cancel just
        // means no changed bonus amount to show, and re-querying an unchanged week is harmless).
        await DataGrid.ReloadServerDataAsync();
    }

    [RelayCommand]
    private async Task ViewDetailsAsync(AttendanceRowViewModel? row)
    {
        if (row == null) return;
        
        var dialog = new StaffAttendanceDetailView();
        var vm = new StaffAttendanceDetailViewModel();
        // Details are loaded before the dialog opens and use the selected month, not the month of
        // the shown week.
        await vm.LoadAsync(row.StaffId, SelectedYear, SelectedMonth);
        dialog.DataContext = vm;
        
        if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            await dialog.ShowDialog(desktop.MainWindow!);
    }
}

/// <summary>
/// One row per staff member for the weekly attendance grid, paged through DataListViewModel.
/// </summary>
public partial class AttendanceRowViewModel : ObservableObject
{
    public int StaffId { get; }
    public string StaffCode { get; }
    public string StaffName { get; }
    public int SupervisorId { get; set; }
    public string SupervisorName { get; set; } = string.Empty;
    public int? AppliedRuleId { get; set; }
    // Per-staff allowed absent days for the month, as returned by the server.
    public int? AllowedAbsentDaysForMonth { get; set; } = 1;

    /// <summary>More "ပျက်" days than the staff member's allowance for the month (1 when the
    /// server sent none).</summary>
    public bool AllowanceExceeded => TotalAbsentDays > (AllowedAbsentDaysForMonth ?? 1);

    [ObservableProperty] private decimal _bonusAmount;
    [ObservableProperty] private int _totalPresentDays;
    [ObservableProperty] private int _totalAbsentDays;

    public ObservableCollection<AttendanceCellViewModel> Days { get; } = new();

    public AttendanceRowViewModel(int staffId, string staffCode, string staffName)
    {
        StaffId = staffId;
        StaffCode = staffCode;
        StaffName = staffName;
    }
}

public static class AttendanceWeekHelper
{
    /// <summary>
    /// Generates the list of Sun–Sat week ranges for a given month.
    /// The first range starts at the Sunday on or before the 1st of the month (may be in previous month).
    /// Subsequent ranges step forward 7 days until the range start is past the last day of the month.
    /// This ensures every date in the month appears in at least one shown week, and dates
    /// overlapping the previous/next month are visible but disabled in the UI.
    /// </summary>
    public static List<WeekRangeOption> GetWeekRangesForMonth(int year, int month)
    {
        var monthStart = new DateOnly(year, month, 1);
        // This gives the last day of the month, for example 1 Feb 2026 plus one month is 1 Mar,
        // minus one day is 28 Feb.
        var monthEnd = monthStart.AddMonths(1).AddDays(-1);

        // Anchor to the Sunday on or before the 1st of the month
        var anchor = monthStart.AddDays(-(int)monthStart.DayOfWeek); // DayOfWeek: Sunday=0

        var ranges = new List<WeekRangeOption>();
        var current = anchor;
        // The loop stops once a range would start after the month's last day. That gives four to
        // six ranges. February 2026 starts on a Sunday and has 28 days, so it gets exactly four,
        // none of them spilling over.
        while (current <= monthEnd)
        {
            ranges.Add(new WeekRangeOption
            {
                WeekStart = current,
                WeekEnd = current.AddDays(6)
            });
            current = current.AddDays(7);
        }

        return ranges;
    }

    /// <summary>Sun–Sat week containing the given date.</summary>
    public static WeekRangeOption GetWeekContaining(DateOnly date)
    {
        // This uses the same Sunday anchoring as GetWeekRangesForMonth, so its result compares
        // equal by start and end to an entry in that month's list.
        var sunday = date.AddDays(-(int)date.DayOfWeek);
        return new WeekRangeOption
        {
            WeekStart = sunday,
            WeekEnd = sunday.AddDays(6)
        };
    }
}

/// <summary>
/// Header cell for the calendar grid — pure presentation data.
/// </summary>
public class DayHeaderViewModel
{
    public DateOnly Date { get; }
    public string Label { get; }
    public bool IsInSelectedMonth { get; }
    public bool IsToday { get; }

    public DayHeaderViewModel(DateOnly date, int selectedYear, int selectedMonth)
    {
        Date = date;
        // The name array is indexed by DayOfWeek, where Sunday is 0, so its seven entries must
        // stay ordered starting from Sunday.
        Label = $"{MyanmarWeekdayNames[(int)date.DayOfWeek]} {date:dd}";
        IsInSelectedMonth = date.Year == selectedYear && date.Month == selectedMonth;
        // This is compared with the local date at the moment the header is built, so the highlight
        // only moves when the headers are rebuilt.
        IsToday = date == DateOnly.FromDateTime(DateTime.Today);
    }

    // Fixed Myanmar weekday names, so the header labels do not depend on the UI culture.
    private static readonly string[] MyanmarWeekdayNames =
        { "တနင်္ဂနွေ", "တနင်္လာ", "အင်္ဂါ", "ဗုဒ္ဓဟူး", "ကြာသပတေး", "သောကြာ", "စနေ" };
}
