/*
 * Runs a weekly attendance grid: it keeps a selected year, month and week, loads one row per staff
 * member with one cell per day of that week, and sends every edited cell back in a single batch
 * call. The month and week commands rebuild the week options for the month and then set
 * SelectedWeekRange. The change hook on that property starts the grid load, so choosing a week is
 * what refreshes the data. Forward moves stop at the current month. A load whose week is no longer
 * selected after the API call returns is dropped.
 */
using Admin.App.Apis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures;
using Microsoft.Extensions.DependencyInjection;
using Shared;
using Shared.Models;
using SmartLedgerAPP.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceFeatures
{
    /// <summary>
    /// ဝန်ထမ်း အတွက် တပစ်ကညီ Grid  -  rows = ဝန်ထမ်း​, cols = 7 အဝန်း day
    /// header = နေ့ တွေ ဘယ်ကနေ ဘယ်ထိ ဆိုတာ weekRange နဲ့ ပြင်း 
    /// </summary>
    public partial class FillAttendanceViewModel : ViewModelBase
    {
        /// <summary>
        /// Taken from the App service container in the constructor and used for both the grid load
        /// and the batch save.
        /// </summary>
        private readonly ApiService _apiService;

        /// <summary>
        /// Set by the hosting view; Close invokes it, and nothing happens while it is null.
        /// </summary>
        public Action? CloseAction { get; set; }

        [ObservableProperty]
        private int _selectedYear;

        [ObservableProperty]
        private int _selectedMonth;

        [ObservableProperty]
        private string _monthLabel = string.Empty;

        /// <summary>
        /// Filled only by RebuildWeekOptionsForCurrentMonth, so it always holds the weeks of
        /// SelectedYear and SelectedMonth as they were at the last rebuild.
        /// </summary>
        public ObservableCollection<WeekRangeOption> WeekRangeOptions { get; } = new();

        [ObservableProperty]
        private WeekRangeOption? _selectedWeekRange;

        public ObservableCollection<FillAttendanceRowViewModel> Rows { get; } = new();

        public ObservableCollection<DayHeaderViewModel> DayHeaders { get; } = new();

        [ObservableProperty]
        private bool _isLoading;

        [ObservableProperty]
        private bool _isSaving;

        [ObservableProperty]
        private string _errorMessage = string.Empty;

        [ObservableProperty]
        private string _statusMessage = string.Empty;

        /// <summary>
        /// Order matters: year and month are set first, the week options are built from them, and
        /// then the week containing today is chosen. Setting SelectedWeekRange starts LoadGridAsync
        /// through OnSelectedWeekRangeChanged, so the first load begins during construction.
        /// </summary>
        public FillAttendanceViewModel()
        {
            _apiService = App.Current.Services.GetRequiredService<ApiService>();
            var today = DateOnly.FromDateTime(DateTime.Today);
            SelectedYear = today.Year;
            SelectedMonth = today.Month;
            RebuildWeekOptionsForCurrentMonth();
            var currentWeek = AttendanceWeekHelper.GetWeekContaining(today);
            // Options are matched on both start and end; if none matches, the month's first week
            // is used instead.
            SelectedWeekRange = WeekRangeOptions.FirstOrDefault(
                w => w.WeekStart == currentWeek.WeekStart && w.WeekEnd == currentWeek.WeekEnd)
                ?? WeekRangeOptions.FirstOrDefault();
            RebuildDayHeaders();
        }

        /// <summary>
        /// Builds one header per date from WeekStart to WeekEnd inclusive, passing the selected
        /// year and month to each one; with no week selected it clears the headers.
        /// </summary>
        private void RebuildDayHeaders()
        {
            if (SelectedWeekRange is null)
            {
                DayHeaders.Clear();
                return;
            }

            var newHeaders = new List<DayHeaderViewModel>(7);
            for (var d = SelectedWeekRange.WeekStart; d <= SelectedWeekRange.WeekEnd; d = d.AddDays(1))
                newHeaders.Add(new DayHeaderViewModel(d, SelectedYear, SelectedMonth));

            // Mutate in place so subsequent Days.Add() in LoadGridAsync hits the
            // collection's CollectionChanged handlers (full Clear() + reassign
            // was unreliable about the column subscription).
            for (var i = 0; i < newHeaders.Count; i++)
            {
                if (i < DayHeaders.Count) DayHeaders[i] = newHeaders[i];
                else DayHeaders.Add(newHeaders[i]);
            }
            // Trims leftover columns when the new range is shorter: with 7 old headers and 4 new
            // ones, 4 are replaced in place and 3 are removed from the end.
            while (DayHeaders.Count > newHeaders.Count)
                DayHeaders.RemoveAt(DayHeaders.Count - 1);
        }

        private void RebuildWeekOptionsForCurrentMonth()
        {
            WeekRangeOptions.Clear();
            foreach (var option in AttendanceWeekHelper.GetWeekRangesForMonth(SelectedYear, SelectedMonth))
                WeekRangeOptions.Add(option);
            // Uses the invariant culture's full month name and four-digit year, upper-cased, so
            // the label does not depend on the machine's culture.
            MonthLabel = new DateOnly(SelectedYear, SelectedMonth, 1)
                .ToString("MMMM yyyy", CultureInfo.InvariantCulture).ToUpperInvariant();
        }

        [RelayCommand]
        private void PreviousMonth()
        {
            // Working from day 1 lets AddMonths cross a year, so January steps back to December of
            // the previous year.
            var prev = new DateOnly(SelectedYear, SelectedMonth, 1).AddMonths(-1);
            SelectedYear = prev.Year;
            SelectedMonth = prev.Month;
            RebuildWeekOptionsForCurrentMonth();
            // Anchor on the final week of the previous month.
            SelectedWeekRange = WeekRangeOptions.LastOrDefault();
        }

        [RelayCommand(CanExecute = nameof(CanGoNext))]
        private void NextMonth()
        {
            var next = new DateOnly(SelectedYear, SelectedMonth, 1).AddMonths(1);
            SelectedYear = next.Year;
            SelectedMonth = next.Month;
            RebuildWeekOptionsForCurrentMonth();
            // Moving forward lands on the first week of the new month, which also starts a load.
            SelectedWeekRange = WeekRangeOptions.FirstOrDefault();
        }

        private bool CanGoNext()
        {
            var now = DateTime.Today;
            // True only while the selected month is earlier than today's: with today in month 5 of
            // the same year, month 4 allows it and month 5 does not.
            return SelectedYear < now.Year || (SelectedYear == now.Year && SelectedMonth < now.Month);
        }

        [RelayCommand]
        private void PreviousWeek()
        {
            if (SelectedWeekRange is null) return;
            // The new start may fall in the previous month, so the month is synced and the options
            // are rebuilt before the lookup. If no option starts on that date, the selection
            // becomes null and no load runs.
            var newStart = SelectedWeekRange.WeekStart.AddDays(-7);
            SyncMonthToWeek(newStart);
            SelectedWeekRange = WeekRangeOptions.FirstOrDefault(w => w.WeekStart == newStart);
        }

        [RelayCommand(CanExecute = nameof(CanGoNextWeek))]
        private void NextWeek()
        {
            if (SelectedWeekRange is null) return;
            var newStart = SelectedWeekRange.WeekStart.AddDays(7);
            SyncMonthToWeek(newStart);
            SelectedWeekRange = WeekRangeOptions.FirstOrDefault(w => w.WeekStart == newStart);
        }

        /// <summary>
        /// Disable ▶ when the next week would start AFTER the current month
        /// (strictly future month).
        /// </summary>
        private bool CanGoNextWeek()
        {
            if (SelectedWeekRange is null) return false;
            // Only the month of the new week's start is checked. A week that starts later in the
            // current month is therefore allowed, while one starting in the next month is not.
            var newStart = SelectedWeekRange.WeekStart.AddDays(7);
            var today = DateOnly.FromDateTime(DateTime.Today);
            return newStart.Year < today.Year
                || (newStart.Year == today.Year && newStart.Month <= today.Month);
        }

        /// <summary>
        /// When week arrows cross a month boundary, advance/retreat the top
        /// year/month selectors so the calendar and the data both update.
        /// </summary>
        private void SyncMonthToWeek(DateOnly weekStart)
        {
            // The options are rebuilt only when the month actually changes; a move within the same
            // month keeps the existing option objects for the WeekStart lookup.
            if (weekStart.Year != SelectedYear || weekStart.Month != SelectedMonth)
            {
                SelectedYear = weekStart.Year;
                SelectedMonth = weekStart.Month;
                RebuildWeekOptionsForCurrentMonth();
            }
        }

        partial void OnSelectedYearChanged(int value)
        {
            // Any change of year re-evaluates whether NextMonth is enabled.
            NextMonthCommand.NotifyCanExecuteChanged();
        }

        partial void OnSelectedMonthChanged(int value)
        {
            // Month changes re-evaluate NextMonth for the same reason as year changes.
            NextMonthCommand.NotifyCanExecuteChanged();
        }

        partial void OnSelectedWeekRangeChanged(WeekRangeOption? value)
        {
            // Runs before the null check, so NextWeek is disabled when the selection is cleared.
            NextWeekCommand.NotifyCanExecuteChanged();
            if (value is null) return;
            // The task is discarded; LoadGridAsync catches its own exceptions and reports them
            // through ErrorMessage.
            _ = LoadGridAsync();
        }

        [RelayCommand]
        private async Task RefreshAsync() => await LoadGridAsync();

        private async Task LoadGridAsync()
        {
            if (SelectedWeekRange is null) return;
            // Captured before the await so the response can be checked against the selection that
            // is current when it arrives.
            var week = SelectedWeekRange;

            try
            {
                IsLoading = true;
                ErrorMessage = string.Empty;
                StatusMessage = string.Empty;
                // Headers are rebuilt before the request, so the columns switch to the new week
                // even if the call fails.
                RebuildDayHeaders();
                var today = DateOnly.FromDateTime(DateTime.Today);
                // The request carries the week range and the selected payroll year and month; the
                // page size of int.MaxValue asks for all staff on one page.
                var request = new StaffAttendanceGridRequestModel
                {
                    WeekStart = SelectedWeekRange.WeekStart,
                    WeekEnd = SelectedWeekRange.WeekEnd,
                    PayrollYear = SelectedYear,
                    PayrollMonth = SelectedMonth,
                    PageSetting = new PageSettingModel { PageNo = 1, PageSize = int.MaxValue }
                };
                var result = await _apiService.GetStaffAttendanceWeeklyGrid(request);
                // A week chosen meanwhile has started its own load, so this older week's rows are
                // dropped.
                if (week != SelectedWeekRange) return;

                // Rows are cleared before the success check, so a failed response leaves an empty
                // grid next to the error message.
                Rows.Clear();
                if (result is not null && result.IsSuccess && result.Data is not null)
                {
                    foreach (var staff in result.Data.DataList ?? new List<StaffAttendanceGridRowResponseModel>())
                    {
                        var row = new FillAttendanceRowViewModel(staff.StaffId, staff.StaffCode, staff.StaffName)
                        {
                            SupervisorId = staff.SupervisorId,
                        };
                        foreach (var day in staff.Days)
                        {
                            row.Days.Add(new FillAttendanceCellViewModel(
                                day.AttendanceDate,
                                day.Status,
                                day.AttendanceDate > today));
                        }
                        Rows.Add(row);
                    }
                }
                else
                {
                    ErrorMessage = result?.Message ?? "ဒေတာ ရယူ၍မရပါ။";
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = $"ဒေတာဆွဲယူခြင်း မအောင်မြင်ပါ: {ex.Message}";
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Bulk save - every cell the user changed becomes one entry,
        /// and they're all sent in a single round trip.
        /// </summary>
        [RelayCommand]
        private async Task SaveAsync()
        {
            // Each changed cell is paired with its row so that StaffId and SupervisorId travel
            // with the entry.
            var dirtyCells = Rows.SelectMany(row => row.Days.Select(cell => (row, cell)))
                                  .Where(x => x.cell.HasUnsavedChange)
                                  .ToList();
            // With nothing changed it returns without calling the API or clearing any message.
            if (dirtyCells.Count == 0) return;

            IsSaving = true;
            ErrorMessage = string.Empty;
            StatusMessage = string.Empty;

            try
            {
                var entries = dirtyCells.Select(x => new StaffAttendanceMarkRequestModel
                {
                    StaffId = x.row.StaffId,
                    SupervisorId = x.row.SupervisorId,
                    AttendanceDate = x.cell.Date,
                    Status = x.cell.Status
                }).ToList();

                var result = await _apiService.MarkStaffAttendanceBatch(new StaffAttendanceMarkBatchRequestModel
                {
                    Entries = entries
                });

                if (result is not null && result.IsSuccess && result.Data is not null)
                {
                    // Results are keyed by staff and date so that each sent cell can find its own
                    // outcome.
                    var byKey = result.Data.Results.ToDictionary(r => (r.StaffId, r.AttendanceDate));
                    foreach (var (row, cell) in dirtyCells)
                    {
                        // Cells with no matching result or with a failed result keep their unsaved
                        // flag, so the next save sends them again.
                        if (byKey.TryGetValue((row.StaffId, cell.Date), out var res) && res.IsSuccess)
                            cell.MarkSaved();
                    }
                    // The server's FailureCount, not the local matching, decides whether a success
                    // or a partial-failure message is shown.
                    if (result.Data.FailureCount == 0)
                        StatusMessage = "သိမ်းဆည်းပြီးပါပြီ။";
                    else
                        ErrorMessage = $"{result.Data.FailureCount} ရက်ကို သိမ်းဆည်း၍မရပါ။ ထပ်မံကြိုးစားပါ။";
                }
                else
                {
                    ErrorMessage = result?.Message ?? "သိမ်းဆည်း၍မရပါ။";
                }
            }
            catch (Exception ex)
            {
                // An exception during the call leaves every cell unsaved and shows the exception
                // message.
                ErrorMessage = $"လိုင်းချိတ်ဆက်မှု ချို့ယွင်းချက်: {ex.Message}";
            }
            finally
            {
                IsSaving = false;
            }
        }

        [RelayCommand]
        private void Close()
        {
            // Closing does not save or check for unsaved cells.
            CloseAction?.Invoke();
        }
    }
}
