/*
 * Backs a form that records a salary entry for a staff member. On construction it loads a staff
 * lookup list, and picking a staff member copies their id and position into Request while their
 * name, NRC, birth date and gender are shown for display only. Typed salary text and the picked
 * effective date are converted into Request as they change, so SubmitAsync only validates Request
 * and sends it through ApiService. On a successful submit it sets Saved and runs CloseAction,
 * which the hosting view supplies.
 */
using Admin.App.Apis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Domain.Features.StaffPayrollFeatures.StaffFeatures;
using Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;
using Microsoft.Extensions.DependencyInjection;
using SmartLedgerAPP.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Threading.Tasks;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.SalaryManagementFeatures
{
    public partial class SalaryManagementFormViewModel : ViewModelBase
    {
        private readonly ApiService _apiService;

        [ObservableProperty]
        private StaffJobHistoryRequestModel _request = new();

        [ObservableProperty]
        private ObservableCollection<StaffLookupResponseModel> _staffList = new();

        [ObservableProperty]
        private StaffLookupResponseModel? _selectedStaff;

        [ObservableProperty]
        private string _staffName = string.Empty;

        [ObservableProperty]
        private string _position = string.Empty;

        [ObservableProperty]
        private string _nrc = string.Empty;

        [ObservableProperty]
        private string _dobDisplay = string.Empty;

        [ObservableProperty]
        private bool _isMale;

        [ObservableProperty]
        private bool _isFemale;

        [ObservableProperty]
        private string _salaryText = string.Empty;

        [ObservableProperty]
        private DateTime? _effectiveDate = DateTime.Today;

        [ObservableProperty]
        private string _errorMessage = string.Empty;

        [ObservableProperty]
        private bool _isSaving;

        /// <summary>
        /// Set to true only after a successful create, so the opener can read it once CloseAction
        /// has run. Cancel leaves it false.
        /// </summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// Null is allowed: both commands use ?.Invoke, so without a host nothing closes.
        /// </summary>
        public Action? CloseAction { get; set; }

        public SalaryManagementFormViewModel()
        {
            _apiService = App.Current.Services.GetRequiredService<ApiService>();
            // The field initializer for EffectiveDate bypasses OnEffectiveDateChanged, so Request
            // is given the same default date here.
            Request.EffectiveStartDate = DateOnly.FromDateTime(DateTime.Today);
            // Fire-and-forget: the constructor cannot await. LoadStaffLookupAsync catches its own
            // exceptions and reports them through ErrorMessage.
            _ = LoadStaffLookupAsync();
        }

        [RelayCommand]
        private async Task SubmitAsync()
        {
            // All properties are checked, not only required ones. The extra checks then reject
            // cases the attributes may let through: no staff picked (0), salary text that failed
            // to parse (0) or was negative, and an unset date (DateOnly default, 0001-01-01).
            var context = new ValidationContext(Request);
            if (!Validator.TryValidateObject(Request, context, null, true) ||
                Request.StaffId <= 0 ||
                Request.BaseSalary <= 0 ||
                Request.EffectiveStartDate == default)
            {
                ErrorMessage = "ဖောင်တွင်ဖြည့်စွက်ထားသော အချက်အလက်များကို ပြန်လည်စစ်ဆေးပါ။";
                return;
            }

            // IsSaving stays true across the await and is reset in finally, even when the call
            // throws.
            IsSaving = true;
            ErrorMessage = string.Empty;

            try
            {
                var result = await _apiService.StaffJobHistoryCreate(Request);

                if (result is not null && result.IsSuccess)
                {
                    Saved = true;
                    CloseAction?.Invoke();
                }
                else
                {
                    // A failed result with no message, or a null result, falls back to a fixed
                    // message.
                    ErrorMessage = result?.Message ?? "လစာ စာရင်းသွင်းခြင်း မအောင်မြင်ပါ။";
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = "လိုင်းချိတ်ဆက်မှု ချို့ယွင်းချက်: " + ex.Message;
            }
            finally
            {
                IsSaving = false;
            }
        }

        [RelayCommand]
        private void Cancel() => CloseAction?.Invoke();

        private async Task LoadStaffLookupAsync()
        {
            try
            {
                var result = await _apiService.GetStaffLookup();
                if (result is not null && result.IsSuccess && result.Data is not null)
                {
                    // The collection is replaced rather than filled in place, so the generated
                    // StaffList setter raises a change notification. A failed or empty result
                    // leaves the list as it was.
                    StaffList = new ObservableCollection<StaffLookupResponseModel>(result.Data);
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = "ဝန်ထမ်းစာရင်း ရယူခြင်း မအောင်မြင်ပါ: " + ex.Message;
            }
        }

        partial void OnSelectedStaffChanged(StaffLookupResponseModel? value)
        {
            if (value is null)
            {
                ClearStaffDetails();
                return;
            }

            // StaffId and the current position go into the request. Name, NRC and birth date are
            // just for display on the form.
            Request.StaffId = value.Id;
            Request.Position = value.Position;
            StaffName = value.Name;
            Position = value.Position;
            Nrc = value.Nrc;
            // A default Dob shows as blank rather than 01-01-0001.
            DobDisplay = value.Dob != default
                ? value.Dob.ToString("dd-MM-yyyy", CultureInfo.InvariantCulture)
                : string.Empty;

            ApplyGender(value.Gender);
        }

        private void ClearStaffDetails()
        {
            Request.StaffId = 0;
            StaffName = string.Empty;
            Position = string.Empty;
            Nrc = string.Empty;
            DobDisplay = string.Empty;
            IsMale = false;
            IsFemale = false;
        }

        /// <summary>
        /// The female check runs first. A value matching neither check, including null or
        /// whitespace, clears both flags.
        /// </summary>
        private void ApplyGender(string gender)
        {
            if (IsFemaleGender(gender))
            {
                IsFemale = true;
                IsMale = false;
                return;
            }

            if (IsMaleGender(gender))
            {
                IsMale = true;
                IsFemale = false;
                return;
            }

            IsMale = false;
            IsFemale = false;
        }

        private static bool IsFemaleGender(string? gender)
        {
            if (string.IsNullOrWhiteSpace(gender))
                return false;
            var g = gender.Trim();
            // The check trims the value and ignores case, so " female " and "f" both match, along
            // with the Burmese token.
            return g.Equals("မ", StringComparison.OrdinalIgnoreCase) ||
                   g.Equals("F", StringComparison.OrdinalIgnoreCase) ||
                   g.Equals("Female", StringComparison.OrdinalIgnoreCase);
        }

        private static bool IsMaleGender(string? gender)
        {
            if (string.IsNullOrWhiteSpace(gender))
                return false;
            var g = gender.Trim();
            return g.Equals("ကျား", StringComparison.OrdinalIgnoreCase) ||
                   g.Equals("M", StringComparison.OrdinalIgnoreCase) ||
                   g.Equals("Male", StringComparison.OrdinalIgnoreCase);
        }

        partial void OnSalaryTextChanged(string value)
        {
            // The current culture is tried first and the invariant culture second. For example,
            // "1,500.50" under en-US gives 1500.50. Text that neither culture accepts, such as
            // "abc" or an empty string, gives 0, which SubmitAsync rejects.
            if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.CurrentCulture, out var decimalValue) ||
                decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimalValue))
            {
                Request.BaseSalary = decimalValue;
            }
            else
            {
                Request.BaseSalary = 0;
            }
        }

        partial void OnEffectiveDateChanged(DateTime? value)
        {
            // Clearing the picker leaves the previously chosen date in Request.
            if (value.HasValue)
            {
                Request.EffectiveStartDate = DateOnly.FromDateTime(value.Value.Date);
            }
        }
    }
}
