/*
 * Drives a form that creates, edits or deletes one staff job-history record through ApiService,
 * holding the form state in Record. The constructor defaults the start date to today and starts
 * loading the staff lookup without waiting for it. LoadRecordDataAsync may fill Record while that
 * lookup is still running, so both paths call SelectCurrentStaff and whichever finishes second
 * makes the match. Choosing a staff member writes StaffId and may fill Position. On success, each
 * command broadcasts RefreshStaffJobHistoriesMessage and closes with true; failures only set
 * ErrorMessage.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Admin.App.Apis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Domain.Features.StaffPayrollFeatures.StaffFeatures;
using Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;
using Mapster;
using Microsoft.Extensions.DependencyInjection;
using Shared;
using SmartLedgerAPP.ViewModels;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.StaffJobHistoryFeatures
{
    public partial class StaffJobHistoryFormViewModel : ViewModelBase
    {
        [ObservableProperty]
        private StaffJobHistoryRequestModel _record = new StaffJobHistoryRequestModel();

        /// <summary>
        /// Filled only by LoadStaffLookupAsync, on the UI thread.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<StaffLookupResponseModel> _staffList = new ObservableCollection<StaffLookupResponseModel>();

        /// <summary>
        /// Each change runs OnSelectedStaffChanged, which rewrites Record.StaffId.
        /// </summary>
        [ObservableProperty]
        private StaffLookupResponseModel? _selectedStaff;

        [ObservableProperty]
        private string _errorMessage = string.Empty;

        /// <summary>
        /// True while a create, update or delete call is in flight; the finally blocks reset it
        /// even when the call throws.
        /// </summary>
        [ObservableProperty]
        private bool _isSaving = false;

        private readonly ApiService _apiService;

        /// <summary>
        /// Set by the host window: true after a successful save or delete, false on cancel; if it
        /// is null, nothing closes.
        /// </summary>
        public Action<bool>? CloseAction { get; set; }

        public DateTimeOffset? EffectiveStartDateOffset
        {
            // DateOnly becomes midnight of that day, and the DateTimeOffset constructor applies
            // the local offset to the unspecified-kind DateTime; the getter is never null.
            get => new DateTimeOffset(Record.EffectiveStartDate.ToDateTime(TimeOnly.MinValue));
            set
            {
                // A null from the picker is ignored, so the start date keeps its previous value.
                if (value.HasValue)
                {
                    // Taking .Date drops the time, so a pick at 18:30 still stores that same
                    // calendar day.
                    Record.EffectiveStartDate = DateOnly.FromDateTime(value.Value.Date);
                    OnPropertyChanged(nameof(EffectiveStartDateOffset));
                }
            }
        }

        public DateTimeOffset? EffectiveEndDateOffset
        {
            get => Record.EffectiveEndDate.HasValue ? new DateTimeOffset(Record.EffectiveEndDate.Value.ToDateTime(TimeOnly.MinValue)) : null;
            set
            {
                // Unlike the start date, clearing the end date stores null, which leaves the
                // record open-ended.
                Record.EffectiveEndDate = value.HasValue ? DateOnly.FromDateTime(value.Value.Date) : null;
                OnPropertyChanged(nameof(EffectiveEndDateOffset));
            }
        }

        public StaffJobHistoryFormViewModel()
        {
            // App.Current.Services must already be built, or GetRequiredService throws here.
            _apiService = App.Current.Services.GetRequiredService<ApiService>();

            // Default start date is today
            Record.EffectiveStartDate = DateOnly.FromDateTime(DateTime.Today);

            // The constructor returns before the list arrives; exceptions are caught inside, so
            // none escape this discarded task.
            _ = LoadStaffLookupAsync();
        }

        private async Task LoadStaffLookupAsync()
        {
            try
            {
                var response = await _apiService.GetStaffLookup();
                // A failed or empty response leaves the list empty and shows no message.
                if (response != null && response.IsSuccess && response.Data != null)
                {
                    // Collection changes raise events that bound controls handle, so they are made
                    // on the UI thread.
                    await Avalonia.Threading.Dispatcher.UIThread.InvokeAsync(() =>
                    {
                        StaffList.Clear();
                        foreach (var item in response.Data)
                        {
                            StaffList.Add(item);
                        }

                        // Matches the staff member when LoadRecordDataAsync finished before the
                        // lookup did.
                        SelectCurrentStaff();
                    });
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = "ဝန်ထမ်းစာရင်း ဆွဲယူခြင်း မအောင်မြင်ပါ: " + ex.Message;
            }
        }

        private void SelectCurrentStaff()
        {
            // With StaffId 0 nothing is selected; an id that is not in the list yields null, which
            // OnSelectedStaffChanged turns back into StaffId 0.
            if (Record.StaffId > 0 && StaffList.Count > 0)
            {
                SelectedStaff = StaffList.FirstOrDefault(x => x.Id == Record.StaffId);
            }
        }

        partial void OnSelectedStaffChanged(StaffLookupResponseModel? value)
        {
            // Clearing the selection gives 0, which ValidateForm rejects.
            Record.StaffId = value?.Id ?? 0;
            // Auto-populate position as an initial default value
            if (value != null && string.IsNullOrWhiteSpace(Record.Position))
            {
                Record.Position = value.Position;
                // Bindings re-read nested fields only when Record is another object, so a copy
                // replaces it.
                Record = Record.Adapt<StaffJobHistoryRequestModel>();
            }
        }

        [RelayCommand]
        private async Task CreateRecordAsync()
        {
            // On failure, ValidateForm has already set ErrorMessage, and IsSaving is never raised.
            if (!ValidateForm()) return;

            IsSaving = true;
            ErrorMessage = string.Empty;

            try
            {
                var response = await _apiService.StaffJobHistoryCreate(Record);
                if (response != null && response.IsSuccess)
                {
                    // Sent before closing, so listeners can reload the list.
                    WeakReferenceMessenger.Default.Send(new RefreshStaffJobHistoriesMessage());
                    CloseAction?.Invoke(true);
                }
                else
                {
                    // The server's message takes priority; the fixed text covers a null response
                    // or a null message.
                    ErrorMessage = response?.Message ?? "ဝန်ထမ်းမှတ်တမ်း သိမ်းဆည်းခြင်း မအောင်မြင်ပါ။";
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = "ချိတ်ဆက်မှု မအောင်မြင်ပါ: " + ex.Message;
            }
            finally
            {
                IsSaving = false;
            }
        }

        [RelayCommand]
        private async Task UpdateRecordAsync()
        {
            // Same flow as create; only the API call and the fallback text differ.
            if (!ValidateForm()) return;

            IsSaving = true;
            ErrorMessage = string.Empty;

            try
            {
                var response = await _apiService.StaffJobHistoryUpdate(Record);
                if (response != null && response.IsSuccess)
                {
                    WeakReferenceMessenger.Default.Send(new RefreshStaffJobHistoriesMessage());
                    CloseAction?.Invoke(true);
                }
                else
                {
                    ErrorMessage = response?.Message ?? "ဝန်ထမ်းမှတ်တမ်း ပြင်ဆင်ခြင်း မအောင်မြင်ပါ။";
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = "ချိတ်ဆက်မှု မအောင်မြင်ပါ: " + ex.Message;
            }
            finally
            {
                IsSaving = false;
            }
        }

        [RelayCommand]
        private async Task DeleteRecordAsync()
        {
            // An Id of 0 or less means no record was loaded, so the API is never called.
            if (Record.Id <= 0)
            {
                ErrorMessage = "မှတ်တမ်း အမှတ်စဉ် မတွေ့ပါ။";
                return;
            }

            IsSaving = true;
            ErrorMessage = string.Empty;

            try
            {
                var response = await _apiService.StaffJobHistoryDelete(Record.Id);
                if (response != null && response.IsSuccess)
                {
                    WeakReferenceMessenger.Default.Send(new RefreshStaffJobHistoriesMessage());
                    CloseAction?.Invoke(true);
                }
                else
                {
                    ErrorMessage = response?.Message ?? "ဝန်ထမ်းမှတ်တမ်း ဖျက်ခြင်း မအောင်မြင်ပါ။";
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = "ချိတ်ဆက်မှု မအောင်မြင်ပါ: " + ex.Message;
            }
            finally
            {
                IsSaving = false;
            }
        }

        public async Task LoadRecordDataAsync(int recordId)
        {
            try
            {
                var response = await _apiService.GetStaffJobHistoryById(recordId);
                if (response != null && response.IsSuccess && response.Data != null)
                {
                    // Copies the fields into the existing Record object without replacing it, so
                    // the computed date wrappers need the explicit notifications that follow.
                    response.Data.Adapt(Record);
                    OnPropertyChanged(nameof(EffectiveStartDateOffset));
                    OnPropertyChanged(nameof(EffectiveEndDateOffset));
                    // Selects the staff member now if the lookup has already loaded; otherwise
                    // LoadStaffLookupAsync does it later.
                    SelectCurrentStaff();
                }
                else
                {
                    ErrorMessage = response?.Message ?? "ဝန်ထမ်းမှတ်တမ်း အချက်အလက် မတွေ့ပါ။";
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = "ဒေတာ ဆွဲယူခြင်း မအောင်မြင်ပါ: " + ex.Message;
            }
        }

        private bool ValidateForm()
        {
            var validationContext = new ValidationContext(Record);

            // Checks every validation attribute on Record, not just Required ones. StaffId is
            // tested separately because 0 can pass the attributes.
            bool isRequestValid = Validator.TryValidateObject(Record, validationContext, null, validateAllProperties: true);

            if (!isRequestValid || Record.StaffId <= 0)
            {
                ErrorMessage = "ဝန်ထမ်း ရွေးချယ်ပြီး လိုအပ်သော အချက်အလက်များကို ဖြည့်သွင်းပါ။";
                return false;
            }

            return true;
        }

        [RelayCommand]
        private void Cancel()
        {
            // Closes with false, and no refresh message is sent.
            CloseAction?.Invoke(false);
        }
    }
}
