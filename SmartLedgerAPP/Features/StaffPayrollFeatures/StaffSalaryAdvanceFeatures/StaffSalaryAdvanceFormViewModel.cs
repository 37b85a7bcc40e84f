/*
 * Drives a form for creating, editing, settling and deleting one staff member's salary advance
 * through ApiService. The constructor sets the withdrawal month to today's month and starts
 * loading the staff lookup. Picking a staff member loads their details and, for a new record,
 * checks the advance list for an unpaid balance. Each amount, month and settled field writes
 * through to the shared Advance request model in its change hook, so Advance holds what is sent to
 * the service. Create and update copy the amounts into Advance and validate first; on success they
 * broadcast a refresh message and call CloseAction with true.
 */
using Admin.App.Apis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Domain.Features.StaffPayrollFeatures.StaffFeatures;
using Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures;
using Mapster;
using Microsoft.Extensions.DependencyInjection;
using Avalonia.Threading;
using SmartLedgerAPP.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Shared;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures
{
    public partial class StaffSalaryAdvanceFormViewModel : ViewModelBase
    {
        /// <summary>
        /// A change runs OnSelectedStaffChanged, which copies the id into Advance.StaffId and
        /// starts a details load.
        /// </summary>
        [ObservableProperty]
        private StaffLookupResponseModel? _selectedStaff;

        [ObservableProperty]
        private bool _isSaving;

        [ObservableProperty]
        private int _withdrawalYear;

        [ObservableProperty]
        private int _withdrawalMonthNumber;

        /// <summary>
        /// Nullable so a blank text box clears the amount; the change hook writes null into Advance
        /// as 0.
        /// </summary>
        [ObservableProperty]
        private decimal? _advanceAmount;

        [ObservableProperty]
        private decimal? _monthlyRepaymentAmount;

        /// <summary>
        /// For a new record (Advance.Id of 0) this follows AdvanceAmount; for a loaded record it
        /// changes only when set directly or by settling.
        /// </summary>
        [ObservableProperty]
        private decimal? _remainingAmount;

        /// <summary>
        /// A read-only alias; the hooks raise its change whenever RemainingAmount or AdvanceAmount
        /// changes.
        /// </summary>
        public decimal? RemainingBalance => RemainingAmount;

        public string AdvanceAmountText
        {
            // Shows thousands separators and two decimals in the invariant culture, e.g. 1234.5
            // shows as "1,234.50".
            get => AdvanceAmount.HasValue ? AdvanceAmount.Value.ToString("N2", System.Globalization.CultureInfo.InvariantCulture) : string.Empty;
            set
            {
                // Commas are stripped before parsing so the displayed format reads back, e.g.
                // "1,234.50" parses to 1234.50; text that fails to parse leaves the amount
                // unchanged.
                if (string.IsNullOrWhiteSpace(value))
                {
                    AdvanceAmount = null;
                }
                else if (decimal.TryParse(value.Replace(",", ""), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var dec))
                {
                    AdvanceAmount = dec;
                }
                // Raised even when parsing failed, so bindings re-read the formatted current
                // value.
                OnPropertyChanged(nameof(AdvanceAmountText));
                OnPropertyChanged(nameof(AdvanceAmount));
            }
        }

        /// <summary>
        /// Same parsing and display rules as AdvanceAmountText.
        /// </summary>
        public string MonthlyRepaymentAmountText
        {
            get => MonthlyRepaymentAmount.HasValue ? MonthlyRepaymentAmount.Value.ToString("N2", System.Globalization.CultureInfo.InvariantCulture) : string.Empty;
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    MonthlyRepaymentAmount = null;
                }
                else if (decimal.TryParse(value.Replace(",", ""), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var dec))
                {
                    MonthlyRepaymentAmount = dec;
                }
                OnPropertyChanged(nameof(MonthlyRepaymentAmountText));
                OnPropertyChanged(nameof(MonthlyRepaymentAmount));
            }
        }

        /// <summary>
        /// Same rules; for a new record, a value typed here is replaced by the advance amount
        /// whenever AdvanceAmount changes.
        /// </summary>
        public string RemainingAmountText
        {
            get => RemainingAmount.HasValue ? RemainingAmount.Value.ToString("N2", System.Globalization.CultureInfo.InvariantCulture) : string.Empty;
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    RemainingAmount = null;
                }
                else if (decimal.TryParse(value.Replace(",", ""), System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var dec))
                {
                    RemainingAmount = dec;
                }
                OnPropertyChanged(nameof(RemainingAmountText));
                OnPropertyChanged(nameof(RemainingAmount));
            }
        }

        /// <summary>
        /// The request model shared by all commands; hooks and ValidateForm copy form values into
        /// it, and LoadAdvanceDataAsync maps a loaded record onto this same instance instead of
        /// replacing it.
        /// </summary>
        [ObservableProperty]
        private StaffSalaryAdvanceRequestModel _advance = new();

        /// <summary>
        /// Filled on the UI thread by LoadActiveEmployeesAsync; SelectCurrentStaff finds the
        /// selected item in it by id.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<StaffLookupResponseModel> _activeEmployees = new();

        [ObservableProperty]
        private string _errorMessage = string.Empty;

        [ObservableProperty]
        private string _selectedEmployeeName = string.Empty;

        [ObservableProperty]
        private string _selectedEmployeePosition = string.Empty;

        [ObservableProperty]
        private string _selectedEmployeeNrc = string.Empty;

        /// <summary>
        /// Resolved from the application's service container in the constructor.
        /// </summary>
        private readonly ApiService _apiService;

        /// <summary>
        /// Details are editable only while the advance is not settled.
        /// </summary>
        public bool CanEditDetails => !IsCleared;

        /// <summary>
        /// IsCleared and IsSettled both read and write Advance.IsSettled, and each raises the
        /// other's change and CanEditDetails so bindings to either name stay in step; the
        /// inequality check skips notifications when nothing changed.
        /// </summary>
        public bool IsCleared
        {
            get => Advance.IsSettled;
            set
            {
                if (Advance.IsSettled != value)
                {
                    Advance.IsSettled = value;
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(IsSettled));
                    OnPropertyChanged(nameof(CanEditDetails));
                }
            }
        }

        public bool IsSettled
        {
            get => Advance.IsSettled;
            set
            {
                if (Advance.IsSettled != value)
                {
                    Advance.IsSettled = value;
                    OnPropertyChanged();
                    OnPropertyChanged(nameof(IsCleared));
                    OnPropertyChanged(nameof(CanEditDetails));
                }
            }
        }

        /// <summary>
        /// App.Current.Services must be built before this runs. Setting the year and month runs
        /// SyncWithdrawalMonth, so Advance.AdvanceDate starts as the first of the current month.
        /// The employee load is not awaited; it catches its own errors and reports them through
        /// ErrorMessage.
        /// </summary>
        public StaffSalaryAdvanceFormViewModel()
        {
            _apiService = App.Current.Services.GetRequiredService<ApiService>();
            var currentWithdrawalMonth = DateOnly.FromDateTime(DateTime.Today);
            WithdrawalYear = currentWithdrawalMonth.Year;
            WithdrawalMonthNumber = currentWithdrawalMonth.Month;

            _ = LoadActiveEmployeesAsync();
        }

        public Action<bool>? CloseAction { get; set; }

        /// <summary>
        /// A month outside 1 to 12 gives an empty label instead of reaching the DateOnly
        /// constructor; month 3 gives "MARCH" followed by the year.
        /// </summary>
        public string WithdrawalMonthLabel
        {
            get
            {
                if (WithdrawalMonthNumber < 1 || WithdrawalMonthNumber > 12)
                {
                    return string.Empty;
                }

                return new DateOnly(WithdrawalYear, WithdrawalMonthNumber, 1)
                    .ToString("MMMM yyyy", System.Globalization.CultureInfo.InvariantCulture)
                    .ToUpperInvariant();
            }
        }

        public string SelectedMonthYearText => WithdrawalMonthLabel;

        /// <summary>
        /// A null selection sets StaffId to 0, which ValidateForm rejects, and the details load
        /// with id 0 only clears the NRC. The name and position are shown at once from the lookup
        /// item and may be replaced by the fetched record.
        /// </summary>
        partial void OnSelectedStaffChanged(StaffLookupResponseModel? value)
        {
            Advance.StaffId = value?.Id ?? 0;
            SelectedEmployeeName = value?.Name ?? string.Empty;
            SelectedEmployeePosition = value?.Position ?? string.Empty;
            _ = LoadSelectedStaffDetailsAsync(value?.Id ?? 0);
        }

        partial void OnWithdrawalYearChanged(int value) => SyncWithdrawalMonth();

        partial void OnWithdrawalMonthNumberChanged(int value) => SyncWithdrawalMonth();

        /// <summary>
        /// Only a new record (Id of 0) has its balance reset to the full advance, e.g. typing 500
        /// sets RemainingAmount to 500; an existing record keeps its stored balance. Setting
        /// RemainingAmount here also runs OnRemainingAmountChanged.
        /// </summary>
        partial void OnAdvanceAmountChanged(decimal? value)
        {
            var amount = value ?? 0;
            Advance.AdvanceAmount = amount;
            if (Advance.Id == 0)
            {
                RemainingAmount = amount;
                Advance.RemainingAmount = amount;
            }
            OnPropertyChanged(nameof(RemainingBalance));
            OnPropertyChanged(nameof(AdvanceAmountText));
            OnPropertyChanged(nameof(RemainingAmountText));
        }

        partial void OnMonthlyRepaymentAmountChanged(decimal? value)
        {
            Advance.MonthlyRepaymentAmount = value ?? 0;
            OnPropertyChanged(nameof(MonthlyRepaymentAmountText));
        }

        /// <summary>
        /// Writes a blank balance into Advance as 0.
        /// </summary>
        partial void OnRemainingAmountChanged(decimal? value)
        {
            Advance.RemainingAmount = value ?? 0;
            OnPropertyChanged(nameof(RemainingBalance));
            OnPropertyChanged(nameof(RemainingAmountText));
        }

        /// <summary>
        /// An out-of-range month returns early, so the DateOnly constructor is never given it; the
        /// day part is always 1.
        /// </summary>
        private void SyncWithdrawalMonth()
        {
            if (WithdrawalMonthNumber < 1 || WithdrawalMonthNumber > 12)
            {
                return;
            }

            Advance.AdvanceDate = new DateOnly(WithdrawalYear, WithdrawalMonthNumber, 1);
            OnPropertyChanged(nameof(WithdrawalMonthLabel));
            OnPropertyChanged(nameof(SelectedMonthYearText));
        }

        /// <summary>
        /// Forwards to PreviousWithdrawalMonth, so both command names step the month the same way.
        /// </summary>
        [RelayCommand]
        private void PreviousMonth()
        {
            PreviousWithdrawalMonth();
        }

        [RelayCommand]
        private void NextMonth()
        {
            NextWithdrawalMonth();
        }

        [RelayCommand]
        private void PreviousWithdrawalMonth()
        {
            // AddMonths carries across the year, e.g. January steps back to December of the year
            // before. Setting the year and then the month runs SyncWithdrawalMonth twice; the
            // second run leaves the final date.
            var date = new DateOnly(WithdrawalYear, WithdrawalMonthNumber, 1).AddMonths(-1);
            WithdrawalYear = date.Year;
            WithdrawalMonthNumber = date.Month;
        }

        [RelayCommand]
        private void NextWithdrawalMonth()
        {
            var date = new DateOnly(WithdrawalYear, WithdrawalMonthNumber, 1).AddMonths(1);
            WithdrawalYear = date.Year;
            WithdrawalMonthNumber = date.Month;
        }

        /// <summary>
        /// A staff id of 0 or below clears only the NRC and makes no request.
        /// </summary>
        private async Task LoadSelectedStaffDetailsAsync(int staffId)
        {
            if (staffId <= 0)
            {
                SelectedEmployeeNrc = string.Empty;
                return;
            }

            try
            {
                var response = await _apiService.GetStaffById(staffId);
                if (response is not null && response.IsSuccess && response.Data is not null)
                {
                    SelectedEmployeeName = response.Data.Name;
                    SelectedEmployeePosition = response.Data.Position;
                    SelectedEmployeeNrc = response.Data.Nrc;
                }

                // Any record for this staff member that is not deleted, not settled and still has
                // a positive balance sets the pending warning; when none is found, only that same
                // warning is cleared, so other error messages stay.
                if (Advance.Id == 0) // Only check on creation
                {
                    var pendingAdvancesResponse = await _apiService.StaffSalaryAdvanceList();
                    if (pendingAdvancesResponse?.IsSuccess == true && pendingAdvancesResponse.Data is not null)
                    {
                        var pendingAdvance = pendingAdvancesResponse.Data.Any(x => x.StaffId == staffId && !x.DelFg && !x.IsSettled && x.RemainingAmount > 0);
                        if (pendingAdvance)
                        {
                            ErrorMessage = "ဤဝန်ထမ်းသည် ယခင် ကြိုတင်ထုတ်ယူငွေ မရှင်းရသေးပါ (ကျန်ငွေ ရှိနေပါသည်)";
                        }
                        else if (ErrorMessage == "ဤဝန်ထမ်းသည် ယခင် ကြိုတင်ထုတ်ယူငွေ မရှင်းရသေးပါ (ကျန်ငွေ ရှိနေပါသည်)")
                        {
                            ErrorMessage = string.Empty;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure from either request ends here and replaces ErrorMessage.
                ErrorMessage = $"ဝန်ထမ်း အချက်အလက် ဆွဲယူခြင်း မအောင်မြင်ပါ: {ex.Message}";
            }
        }

        /// <summary>
        /// Public so a view can reload the list. The collection is rebuilt inside the UI dispatcher
        /// because it is bound to the view, and SelectCurrentStaff then restores the selection when
        /// LoadAdvanceDataAsync finished before this list arrived.
        /// </summary>
        public async Task LoadActiveEmployeesAsync()
        {
            try
            {
                var response = await _apiService.GetStaffLookup();
                if (response is not null && response.IsSuccess && response.Data is not null)
                {
                    await Dispatcher.UIThread.InvokeAsync(() =>
                    {
                        ActiveEmployees.Clear();
                        foreach (var staff in response.Data)
                        {
                            ActiveEmployees.Add(staff);
                        }

                        SelectCurrentStaff();
                    });
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = $"ဝန်ထမ်းစာရင်း ဆွဲယူခြင်း မအောင်မြင်ပါ: {ex.Message}";
            }
        }

        /// <summary>
        /// Does nothing for a new record or an empty list. An id missing from the list sets
        /// SelectedStaff to null; if that changes the selection, OnSelectedStaffChanged resets
        /// Advance.StaffId to 0.
        /// </summary>
        private void SelectCurrentStaff()
        {
            if (Advance.StaffId > 0 && ActiveEmployees.Count > 0)
            {
                SelectedStaff = ActiveEmployees.FirstOrDefault(x => x.Id == Advance.StaffId);
            }
        }

        /// <summary>
        /// For an unsettled new record with no positive balance, fills the balance from the advance
        /// amount, e.g. advance 300 with remaining 0 becomes remaining 300. It runs before
        /// ValidateForm, so the balance check sees the filled value.
        /// </summary>
        private void NormalizeRemainingAmountForCreate()
        {
            if (Advance.Id == 0 && Advance.RemainingAmount <= 0 && !Advance.IsSettled)
            {
                RemainingAmount = Advance.AdvanceAmount;
                OnPropertyChanged(nameof(Advance));
            }
        }

        /// <summary>
        /// The order is normalize, validate, then save; IsSaving is reset in finally, so a failed
        /// or thrown call still ends the saving state.
        /// </summary>
        [RelayCommand]
        private async Task CreateAdvanceAsync()
        {
            NormalizeRemainingAmountForCreate();
            if (!ValidateForm()) return;

            IsSaving = true;
            ErrorMessage = string.Empty;
            try
            {
                var response = await _apiService.StaffSalaryAdvanceCreate(Advance);
                if (response is not null && response.IsSuccess)
                {
                    // Listeners on the default messenger reload their advance lists;
                    // CloseAction(true) tells the window owner a save succeeded.
                    WeakReferenceMessenger.Default.Send(new RefreshStaffSalaryAdvancesMessage());
                    CloseAction?.Invoke(true);
                }
                else
                {
                    ErrorMessage = response?.Message ?? "ကြိုတင်ထုတ်ငွေ သိမ်းဆည်းခြင်း မအောင်မြင်ပါ။";
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = $"ချိတ်ဆက်မှု မအောင်မြင်ပါ: {ex.Message}";
            }
            finally
            {
                IsSaving = false;
            }
        }

        /// <summary>
        /// Same flow as create without normalizing the balance, so an existing record keeps the
        /// remaining amount it was given.
        /// </summary>
        [RelayCommand]
        private async Task UpdateAdvanceAsync()
        {
            if (!ValidateForm()) return;

            IsSaving = true;
            ErrorMessage = string.Empty;
            try
            {
                var response = await _apiService.StaffSalaryAdvanceUpdate(Advance);
                if (response is not null && response.IsSuccess)
                {
                    WeakReferenceMessenger.Default.Send(new RefreshStaffSalaryAdvancesMessage());
                    CloseAction?.Invoke(true);
                }
                else
                {
                    ErrorMessage = response?.Message ?? "ကြိုတင်ထုတ်ငွေ ပြင်ဆင်ခြင်း မအောင်မြင်ပါ။";
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = $"ချိတ်ဆက်မှု မအောင်မြင်ပါ: {ex.Message}";
            }
            finally
            {
                IsSaving = false;
            }
        }

        /// <summary>
        /// An Id of 0 or below means the record was never saved, so it is rejected before any
        /// request.
        /// </summary>
        [RelayCommand]
        private async Task DeleteAdvanceAsync()
        {
            if (Advance.Id <= 0)
            {
                ErrorMessage = "ကြိုတင်ထုတ်ငွေ အမှတ်စဉ် မတွေ့ပါ။";
                return;
            }

            IsSaving = true;
            ErrorMessage = string.Empty;
            try
            {
                var response = await _apiService.StaffSalaryAdvanceDelete(Advance.Id);
                if (response is not null && response.IsSuccess)
                {
                    WeakReferenceMessenger.Default.Send(new RefreshStaffSalaryAdvancesMessage());
                    CloseAction?.Invoke(true);
                }
                else
                {
                    ErrorMessage = response?.Message ?? "ကြိုတင်ထုတ်ငွေ ဖျက်ခြင်း မအောင်မြင်ပါ။";
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = $"ချိတ်ဆက်မှု မအောင်မြင်ပါ: {ex.Message}";
            }
            finally
            {
                IsSaving = false;
            }
        }

        /// <summary>
        /// Used to open an existing record for editing. Copying the amounts back into the nullable
        /// fields runs their change hooks; because Id is now set, OnAdvanceAmountChanged keeps the
        /// loaded balance.
        /// </summary>
        public async Task LoadAdvanceDataAsync(int advanceId)
        {
            try
            {
                var response = await _apiService.GetStaffSalaryAdvanceById(advanceId);
                if (response is not null && response.IsSuccess && response.Data is not null)
                {
                    // Maps the loaded record onto the existing Advance instance, which keeps every
                    // reference to it valid.
                    response.Data.Adapt(Advance);
                    // Setting year and month runs SyncWithdrawalMonth, which rewrites AdvanceDate
                    // to the first day of that month. Any day part loaded from the service is
                    // replaced by day 1. The loaded date is read first, as the year's change
                    // already rewrites it with the form's old month.
                    var advanceDate = Advance.AdvanceDate;
                    WithdrawalYear = advanceDate.Year;
                    WithdrawalMonthNumber = advanceDate.Month;
                    // If the lookup list has already loaded, this restores the selection;
                    // otherwise LoadActiveEmployeesAsync does it when the list arrives.
                    SelectCurrentStaff();

                    // Update split amount fields from Advance
                    AdvanceAmount = Advance.AdvanceAmount;
                    MonthlyRepaymentAmount = Advance.MonthlyRepaymentAmount;
                    RemainingAmount = Advance.RemainingAmount;

                    // Mapping set Advance.IsSettled directly, bypassing the property setters, so
                    // these notifications are raised here.
                    OnPropertyChanged(nameof(IsCleared));
                    OnPropertyChanged(nameof(IsSettled));
                    OnPropertyChanged(nameof(CanEditDetails));
                }
                else
                {
                    ErrorMessage = response?.Message ?? "ကြိုတင်ထုတ်ငွေ အချက်အလက် မတွေ့ပါ။";
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = $"ဒေတာ ဆွဲယူခြင်း မအောင်မြင်ပါ: {ex.Message}";
            }
        }

        /// <summary>
        /// Copies the nullable amounts into Advance, with a blank balance defaulting to the advance
        /// amount, then runs data-annotation validation on all properties and requires a chosen
        /// staff member. Example: advance 1000 with remaining 1200 fails the second check, while
        /// remaining 1000 passes.
        /// </summary>
        private bool ValidateForm()
        {
            // Sync nullable fields back into API model
            Advance.AdvanceAmount = AdvanceAmount ?? 0;
            Advance.MonthlyRepaymentAmount = MonthlyRepaymentAmount ?? 0;
            Advance.RemainingAmount = RemainingAmount ?? Advance.AdvanceAmount;

            var context = new ValidationContext(Advance);
            if (!Validator.TryValidateObject(Advance, context, null, true) || Advance.StaffId <= 0)
            {
                ErrorMessage = "ဝန်ထမ်း ရွေးချယ်ပြီး လိုအပ်သော အချက်အလက်များကို ဖြည့်သွင်းပါ။";
                return false;
            }

            if (Advance.RemainingAmount > Advance.AdvanceAmount)
            {
                ErrorMessage = "ကျန်ငွေသည် ကြိုတင် ထုတ်ယူငွေထက် မများရပါ။";
                return false;
            }

            return true;
        }

        [RelayCommand]
        private void Cancel()
        {
            CloseAction?.Invoke(false);
        }

        /// <summary>
        /// Sets the balance to 0 and marks the advance settled; only a saved record (Id above 0) is
        /// sent at once through UpdateAdvanceAsync. A new record stays settled in memory until it
        /// is created, and NormalizeRemainingAmountForCreate keeps its zero balance because it is
        /// settled.
        /// </summary>
        [RelayCommand]
        private async Task SettleAdvanceAsync()
        {
            RemainingAmount = 0;
            IsSettled = true;
            OnPropertyChanged(nameof(Advance));

            if (Advance.Id > 0)
            {
                await UpdateAdvanceAsync();
            }
        }
    }
}
