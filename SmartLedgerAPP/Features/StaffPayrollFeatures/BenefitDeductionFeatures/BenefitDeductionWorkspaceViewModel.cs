/*
 * Drives one staff member's benefit and deduction screen. The constructor resolves ApiService and
 * starts ReloadAsync, which fetches the lines and the totals at the same time. Switching between
 * daily and monthly, or searching, reloads only the lines. SaveAsync builds a request from the
 * form, validates it, posts it and then reloads both. Every load and save reports a failure
 * through FormStatusMessage instead of throwing, so the calls that start without being awaited
 * cannot fault unobserved.
 */
using Admin.App.Apis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures;
using Microsoft.Extensions.DependencyInjection;
using SmartLedgerAPP.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.BenefitDeductionFeatures
{
    /// <summary>
    /// One staff member's benefits and deductions: the lines of the chosen mode (daily or monthly),
    /// the four footer totals, and the form that adds a line.
    /// </summary>
    public partial class BenefitDeductionWorkspaceViewModel : ViewModelBase
    {
        private readonly ApiService _apiService;
        /// <summary>
        /// Fixed at construction. Every line query and totals query is scoped to this id.
        /// </summary>
        private readonly int _staffId;

        /// <summary>
        /// Formatted once with the invariant culture, so a day in March 2025 gives "MARCH 2025"
        /// whatever the user's locale is.
        /// </summary>
        public string MonthText { get; } = DateTime.Today.ToString("MMMM yyyy", CultureInfo.InvariantCulture).ToUpperInvariant();
        public string SelectedStaffName { get; set; }
        public string SelectedStaffPosition { get; set; }

        [ObservableProperty] private string _searchTerm = string.Empty;

        /// <summary>
        /// The list's mode; IsDailyShift is its other side.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(IsDailyShift))]
        private bool _isMonthlyShift;

        /// <summary>
        /// An inverse of IsMonthlyShift for two-way binding. Setting this to true sets
        /// IsMonthlyShift to false, which raises both notifications and reloads the lines.
        /// </summary>
        public bool IsDailyShift
        {
            get => !IsMonthlyShift;
            set => IsMonthlyShift = !value;
        }

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(IsDeductionSelected), nameof(SelectedBenefitAmountHeader))]
        private bool _isBenefitSelected = true;

        public bool IsDeductionSelected => !IsBenefitSelected;

        /// <summary>
        /// Re-raised through the NotifyPropertyChangedFor on _isBenefitSelected, so the column
        /// header follows the benefit/deduction toggle.
        /// </summary>
        public string SelectedBenefitAmountHeader => IsBenefitSelected ? "အကျိုးခံစားခွင့်" : "ဖြတ်တောက်ခြင်း";

        /// <summary>
        /// The form's mode; IsFormDailyShift is its other side.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(IsFormDailyShift))]
        private bool _isFormMonthlyShift;

        /// <summary>
        /// An inverse of the form's mode. Unlike the list's mode, changing it loads nothing; it
        /// only decides which date fields SaveAsync sends.
        /// </summary>
        public bool IsFormDailyShift
        {
            get => !IsFormMonthlyShift;
            set => IsFormMonthlyShift = !value;
        }

        [ObservableProperty] private string _benefitName = string.Empty;
        [ObservableProperty] private string _benefitAmount = string.Empty;
        /// <summary>
        /// Nullable because the date picker can be cleared. A null date on a daily line is sent as
        /// a null EntryDate.
        /// </summary>
        [ObservableProperty] private DateTime? _benefitDate = DateTime.Today;
        [ObservableProperty] private bool _isCash;
        [ObservableProperty] private int _selectedMonth = DateTime.Today.Month;
        [ObservableProperty] private int _selectedYear = DateTime.Today.Year;
        [ObservableProperty] private string _description = string.Empty;
        [ObservableProperty] private string _formStatusMessage = string.Empty;
        [ObservableProperty] private string _previousValuesNote = string.Empty;

        public List<int> MonthOptions { get; } = Enumerable.Range(1, 12).ToList();
        /// <summary>
        /// Four years, from two years back to one year ahead. In 2025 this gives 2023, 2024, 2025
        /// and 2026.
        /// </summary>
        public List<int> YearOptions { get; } = Enumerable.Range(DateTime.Today.Year - 2, 4).ToList();

        /// <summary>
        /// Cleared and refilled in place by each successful line load, so a bound list sees the
        /// changes.
        /// </summary>
        public ObservableCollection<StaffBenefitDeductionLineResponseModel> StaffBenefitRecords { get; } = new();

        /// <summary>
        /// All four totals come from the server for the staff member as a whole. They do not depend
        /// on the selected mode or the search term.
        /// </summary>
        [ObservableProperty] private decimal _dailyCashTotal;
        [ObservableProperty] private decimal _dailyRemainingTotal;
        [ObservableProperty] private decimal _monthlyCashTotal;
        [ObservableProperty] private decimal _monthlyRemainingTotal;

        public BenefitDeductionWorkspaceViewModel(StaffBenefitDeductionStaffSummaryResponseModel staff)
        {
            _apiService = App.Current.Services.GetRequiredService<ApiService>();
            _staffId = staff.StaffId;
            SelectedStaffName = staff.StaffNameMyanmar;
            SelectedStaffPosition = staff.PositionNameMyanmar;

            // Failures are caught inside and shown through FormStatusMessage.
            _ = ReloadAsync();
        }

        /// <summary>
        /// Only the lines follow the mode. The totals already cover both modes, so they are not
        /// reloaded here.
        /// </summary>
        partial void OnIsMonthlyShiftChanged(bool value) => _ = LoadLinesAsync();

        /// <summary>
        /// Searches with the current SearchTerm in the current mode and leaves the totals
        /// untouched.
        /// </summary>
        [RelayCommand]
        private Task SearchAsync() => LoadLinesAsync();

        [RelayCommand]
        private void SelectBenefit() => IsBenefitSelected = true;

        [RelayCommand]
        private void SelectDeduction() => IsBenefitSelected = false;

        [RelayCommand]
        private async Task SaveAsync()
        {
            // The parse result is ignored: text that fails to parse leaves amount at 0, which
            // validation then sees. Commas are stripped first, so "1,500" becomes 1500.
            decimal.TryParse(BenefitAmount?.Replace(",", ""), NumberStyles.Any, CultureInfo.InvariantCulture, out var amount);
            // A monthly line sends only StatementMonth and StatementYear; a daily line sends only
            // EntryDate. For example, a monthly form set to March 2025 sends EntryDate null,
            // StatementMonth 3 and StatementYear 2025.
            var request = new StaffBenefitDeductionRequestModel
            {
                StaffId = _staffId,
                IsBenefit = IsBenefitSelected,
                BenefitName = BenefitName?.Trim() ?? string.Empty,
                Amount = amount,
                IsMonthly = IsFormMonthlyShift,
                EntryDate = IsFormMonthlyShift || BenefitDate is null ? null : DateOnly.FromDateTime(BenefitDate.Value),
                StatementMonth = IsFormMonthlyShift ? SelectedMonth : null,
                StatementYear = IsFormMonthlyShift ? SelectedYear : null,
                IsCash = IsCash,
                Description = Description
            };

            // An empty name or amount shows the model's message and sends nothing.
            if (!ValidateModel(request, "Line"))
            {
                // GetErrors(null) returns the errors for the whole object; only the first message
                // is shown.
                FormStatusMessage = GetErrors(null).Cast<string>().FirstOrDefault() ?? string.Empty;
                return;
            }

            try
            {
                // Clears any earlier message so that a successful save leaves the form without a
                // stale error.
                FormStatusMessage = string.Empty;
                var result = await _apiService.StaffBenefitDeductionCreate(request);
                if (!result.IsSuccess)
                {
                    FormStatusMessage = result.Message;
                    return;
                }

                // Builds the confirmation note before the fields are cleared. The amount is
                // formatted N0, so 1500 shows with a thousands separator and no decimals.
                PreviousValuesNote = $"{request.BenefitName} - {request.Amount:N0} စာရင်းသွင်းပြီးပါပြီ။";
                // The name, amount, description and cash flag are reset for the next entry, while
                // the mode, date, month and year are kept.
                BenefitName = string.Empty;
                BenefitAmount = string.Empty;
                Description = string.Empty;
                IsCash = false;
                // Both lines and totals are reloaded, because a new line can change the footer
                // totals.
                await ReloadAsync();
            }
            catch (Exception ex)
            {
                FormStatusMessage = ex.Message;
            }
        }

        /// <summary>
        /// Both loads run at the same time. Each catches its own failures, so the combined task
        /// never faults; if both fail, whichever finishes last sets the message.
        /// </summary>
        private Task ReloadAsync() => Task.WhenAll(LoadLinesAsync(), LoadTotalsAsync());

        private async Task LoadLinesAsync()
        {
            try
            {
                var result = await _apiService.StaffBenefitDeductionGetLines(new StaffBenefitDeductionLineListRequestModel
                {
                    StaffId = _staffId,
                    IsMonthly = IsMonthlyShift,
                    SearchKeyword = SearchTerm
                });
                // On a failed result the list already shown is left as it was.
                if (!result.IsSuccess || result.Data is null)
                {
                    FormStatusMessage = result.Message;
                    return;
                }

                StaffBenefitRecords.Clear();
                foreach (var line in result.Data)
                {
                    StaffBenefitRecords.Add(line);
                }
            }
            catch (Exception ex)
            {
                FormStatusMessage = ex.Message;
            }
        }

        private async Task LoadTotalsAsync()
        {
            try
            {
                // Totals are requested by staff id alone, without the mode or the search term.
                var result = await _apiService.StaffBenefitDeductionGetTotals(_staffId);
                if (!result.IsSuccess || result.Data is null)
                {
                    FormStatusMessage = result.Message;
                    return;
                }

                DailyCashTotal = result.Data.DailyCashTotal;
                DailyRemainingTotal = result.Data.DailyRemainingTotal;
                MonthlyCashTotal = result.Data.MonthlyCashTotal;
                MonthlyRemainingTotal = result.Data.MonthlyRemainingTotal;
            }
            catch (Exception ex)
            {
                FormStatusMessage = ex.Message;
            }
        }
    }
}
