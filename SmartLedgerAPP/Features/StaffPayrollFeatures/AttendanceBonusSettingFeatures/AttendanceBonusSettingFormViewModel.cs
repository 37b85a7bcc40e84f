/*
 * Backs the dialog that creates, edits and deletes one attendance bonus rule. The form edits one
 * request model in place, and a year and month pair keeps its effective month on the first day of
 * the chosen month. Save, create, update and delete each validate or check input, call the API
 * service and toggle the saving flag. On success they broadcast a refresh message and close the
 * dialog; on failure they put the server or exception text in the error message. A create rejected
 * as a duplicate records the existing rule's id so the user can jump to that rule.
 */
using Admin.App.Apis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures;
using Mapster;
using Microsoft.Extensions.DependencyInjection;
using SmartLedgerAPP.ViewModels;
using System.ComponentModel.DataAnnotations;
using System.Globalization;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures
{
    /// <summary>
    /// Sent with no payload after a rule is created, updated or deleted, so any receiver has to
    /// reload its whole list.
    /// </summary>
    public record RefreshAttendanceBonusSettingsMessage
    {
    }
    public partial class AttendanceBonusSettingFormViewModel : ViewModelBase
    {
        [ObservableProperty]
        private AttendanceBonusSettingRequestModel _setting = new();

        [ObservableProperty]
        private string _errorMessage = string.Empty;

        [ObservableProperty]
        private bool _isSaving;
        [ObservableProperty]
        private int? _duplicateExistingRuleId;
        [ObservableProperty]
        private int _effectiveYear;
        [ObservableProperty]
        private int _effectiveMonthNumber;

        private readonly ApiService _apiService;

        public AttendanceBonusSettingFormViewModel()
        {
            // The service is resolved from the application container, so building this view model
            // needs that container to be ready.
            _apiService = App.Current.Services.GetRequiredService<ApiService>();
            var today = DateOnly.FromDateTime(DateTime.Today);
            // Setting the year first triggers a sync while the month is still 0, which is skipped.
            // Setting the month then writes the first of the current month into the setting.
            EffectiveYear = today.Year;
            EffectiveMonthNumber = today.Month;
        }

        public Action? CloseAction { get; set; }

        // AllowedAbsentDays (int) ဖောင်ဖွင့်ရန် Decimal ပြောင်းပေးမည့် Bridge Property
        public decimal? AllowedAbsentDaysValue
        {
            get => Setting.AllowedAbsentDays;
            set
            {
                // A null value becomes 0, and the cast drops any fraction toward zero, so 2.7 is
                // stored as 2 days.
                Setting.AllowedAbsentDays = (int)(value ?? 0);
                OnPropertyChanged(nameof(AllowedAbsentDaysValue));
            }
        }

        /// <summary>
        /// Month 3 gives the English name in capitals followed by the four-digit year. An
        /// out-of-range month gives an empty label.
        /// </summary>
        public string EffectiveMonthLabel =>
            IsEffectiveMonthNumberValid
                ? new DateOnly(EffectiveYear, EffectiveMonthNumber, 1)
                    .ToString("MMMM yyyy", CultureInfo.InvariantCulture)
                    .ToUpperInvariant()
                : string.Empty;

        private bool IsEffectiveMonthNumberValid =>
            EffectiveMonthNumber is >= 1 and <= 12;

        partial void OnEffectiveYearChanged(int value) => SyncEffectiveMonth();

        partial void OnEffectiveMonthNumberChanged(int value) => SyncEffectiveMonth();

        private void SyncEffectiveMonth()
        {
            // The new year and month must be written into the setting only when they form a real
            // month. Otherwise the DateOnly constructor would throw.
            if (!IsEffectiveMonthNumberValid)
                return;

            Setting.EffectiveMonth = new DateOnly(EffectiveYear, EffectiveMonthNumber, 1);
            // The label is recomputed only here, so it stays unchanged while the month number is
            // invalid.
            OnPropertyChanged(nameof(EffectiveMonthLabel));
        }

        [RelayCommand]
        private void PreviousEffectiveMonth()
        {
            var currentMonth = new DateOnly(EffectiveYear, EffectiveMonthNumber, 1);
            var previousMonth = currentMonth.AddMonths(-1);
            // Year and month are assigned one after the other, and each assignment syncs. Stepping
            // back from month 1 first writes month 1 of the earlier year, then month 12 of that
            // year. The final value is correct.
            EffectiveYear = previousMonth.Year;
            EffectiveMonthNumber = previousMonth.Month;
        }

        [RelayCommand]
        private void NextEffectiveMonth()
        {
            var currentMonth = new DateOnly(EffectiveYear, EffectiveMonthNumber, 1);
            var nextMonth = currentMonth.AddMonths(1);
            EffectiveYear = nextMonth.Year;
            EffectiveMonthNumber = nextMonth.Month;
        }

        // id > 0 ဖြစ်မှ Update၊ ကျန်ရှိပါက Create ခွဲခြားလုပ်ဆောင်မည်
        [RelayCommand]
        private async Task SaveAsync()
        {
            // A positive id means the rule already exists; zero or a negative id is treated as
            // new.
            if (Setting.Id > 0)
            {
                await UpdateSettingAsync();
            }
            else
            {
                await CreateSettingAsync();
            }
        }

        [RelayCommand]
        private async Task CreateSettingAsync()
        {
            var validationContext = new ValidationContext(Setting);
            // Passing true checks every validation attribute on the model, not only the required
            // ones.
            if (!Validator.TryValidateObject(Setting, validationContext, null, true))
            {
                ErrorMessage = "ဖောင်တွင်ဖြည့်စွက်ထားသော အချက်အလက်များကို ပြန်လည်စစ်ဆေးပါ။";
                return;
            }

            IsSaving = true;
            ErrorMessage = string.Empty;
            DuplicateExistingRuleId = null;

            try
            {
                var result = await _apiService.AttendanceBonusSettingCreate(Setting);

                // A null result falls through to the last branch, which shows the generic failure
                // text.
                if (result != null && result.IsSuccess)
                {
                    // တည်တဲ့ listing ကို refresh လုပ်ရန် အချက်ပြသည်
                    WeakReferenceMessenger.Default.Send(new RefreshAttendanceBonusSettingsMessage());
                    // ဖောင်ပိတ်ရန် အချက်ပေးသည်
                    CloseAction?.Invoke();
                }
                else if (result != null && result.IsDuplicateRecord() && result.Data != null)
                {
                    ErrorMessage = result.Message;
                    // Kept so that the jump-to-existing-rule command can open the clashing rule.
                    DuplicateExistingRuleId = result.Data.Id;
                }
                else
                {
                    ErrorMessage = result?.Message ?? "စည်းမျဉ်းအသစ် သိမ်းဆည်းခြင်း မအောင်မြင်ပါ။";
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = $"လိုင်းချိတ်ဆက်မှု ချို့ယွင်းချက်: {ex.Message}";
            }
            finally
            {
                IsSaving = false;
            }
        }

        [RelayCommand]
        private async Task GoToExistingRuleAsync()
        {
            // Does nothing unless the last create attempt was rejected as a duplicate.
            if (DuplicateExistingRuleId is not int existingRuleId)
                return;

            // This form closes before the other rule is opened, and its data is loaded before it
            // is attached as the data context.
            CloseAction?.Invoke();
            var dialog = new AttendanceBonusSettingEditView();
            var dialogViewModel = new AttendanceBonusSettingFormViewModel();
            await dialogViewModel.LoadSettingDataAsync(existingRuleId);
            dialog.DataContext = dialogViewModel;

            // The dialog is shown modally only under the classic desktop lifetime.
            if (Avalonia.Application.Current?.ApplicationLifetime is Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime desktop)
            {
                await dialog.ShowDialog(desktop.MainWindow!);
            }
        }

        [RelayCommand]
        private async Task UpdateSettingAsync()
        {
            var validationContext = new ValidationContext(Setting);
            // Same validation as create. The duplicate id is left untouched here because update
            // has no duplicate branch.
            if (!Validator.TryValidateObject(Setting, validationContext, null, true))
            {
                ErrorMessage = "ဖောင်တွင်ဖြည့်စွက်ထားသော အချက်အလက်များကို ပြန်လည်စစ်ဆေးပါ။";
                return;
            }

            IsSaving = true;
            ErrorMessage = string.Empty;

            try
            {
                var result = await _apiService.AttendanceBonusSettingUpdate(Setting);

                if (result != null && result.IsSuccess)
                {
                    WeakReferenceMessenger.Default.Send(new RefreshAttendanceBonusSettingsMessage());
                    CloseAction?.Invoke();
                }
                else
                {
                    ErrorMessage = result?.Message ?? "စည်းမျဉ်းပြင်ဆင်မှု သိမ်းဆည်းခြင်း မအောင်မြင်ပါ။";
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = $"လိုင်းချိတ်ဆက်မှု ချို့ယွင်းချက်: {ex.Message}";
            }
            finally
            {
                IsSaving = false;
            }
        }

        [RelayCommand]
        private async Task DeleteSettingAsync()
        {
            // The id check stops a delete call for a rule that was never saved.
            if (Setting == null || Setting.Id <= 0)
            {
                ErrorMessage = "ဖျက်သိမ်းရန် စည်းမျဉ်း ID ရှာမတွေ့ပါ။";
                return;
            }

            IsSaving = true;
            ErrorMessage = string.Empty;

            try
            {
                // Delete API ခေါ်ဆိုခြင်း
                var result = await _apiService.AttendanceBonusSettingDelete(Setting.Id);

                if (result != null && result.IsSuccess)
                {
                    // ဖျက်လိုက်လျှင် ပင်မ listing ကို refresh လုပ်ခိုင်းရန်
                    WeakReferenceMessenger.Default.Send(new RefreshAttendanceBonusSettingsMessage());
                    CloseAction?.Invoke();
                }
                else
                {
                    ErrorMessage = result?.Message ?? "စည်းမျဉ်း ဖျက်သိမ်းခြင်း မအောင်မြင်ပါ။";
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = $"လိုင်းချိတ်ဆက်မှု ချို့ယွင်းချက်: {ex.Message}";
            }
            finally
            {
                IsSaving = false;
            }
        }

        /// <summary>
        /// Fills the form for an existing rule. It is awaited before the view model is bound, so
        /// the dialog opens already populated.
        /// </summary>
        public async Task LoadSettingDataAsync(int id)
        {
            try
            {
                var result = await _apiService.GetAttendanceBonusSettingById(id);
                // On any failure the setting keeps its defaults and only the error message
                // changes.
                if (result != null && result.IsSuccess && result.Data != null)
                {
                    // API Response Model ထဲမှ Data အတိုင်း RequestModel ထဲသို့ Mapping ပြန်ချရန်
                    result.Data.Adapt(Setting);
                    // Each assignment triggers SyncEffectiveMonth, which rewrites Setting.EffectiveMonth
                    // from the shown year and month, so both are read from the rule before either is set.
                    (EffectiveYear, EffectiveMonthNumber) = (Setting.EffectiveMonth.Year, Setting.EffectiveMonth.Month);

                    // ရှင်းလင်းစွာ ထုတ်ယူပြသရန် ကွဲပြားသော Property တစ်ခုဆီသို့ ပို့ပေးမည်
                    OnPropertyChanged(nameof(AllowedAbsentDaysValue));
                }
                else
                {
                    ErrorMessage = result?.Message ?? "အချက်အလက်များ ရှာမတွေ့ပါ။";
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = $"ဒေတာဆွဲယူခြင်း မအောင်မြင်ပါ: {ex.Message}";
            }
        }

        [RelayCommand]
        private void Cancel() => CloseAction?.Invoke();
    }
}
