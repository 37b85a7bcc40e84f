/*
 * Drives a staff create, edit and delete form: it holds one StaffRequestModel that the view binds
 * to, fills it with defaults or with a record fetched by id, and sends it to ApiService. Positions
 * load in the background from the constructor while LoadStaffDataAsync may run at the same time,
 * so both paths try to select the position whose name matches Staff.Position and whichever
 * finishes second sets it. Wrapper properties turn the model's gender string and DateOnly fields
 * into radio-button and date-picker values. After any successful save or delete, a
 * RefreshStaffMessage is broadcast and CloseAction is called with true.
 */
using Admin.App.Apis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Domain.Features.MasterSetupFeatures.PositionFeatures;
using Domain.Features.StaffPayrollFeatures.StaffFeatures;
using Mapster;
using Microsoft.Extensions.DependencyInjection;
using SmartLedgerAPP.ViewModels;
using System;
using CommunityToolkit.Mvvm.Messaging;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Threading;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.StaffFeatures;

public partial class StaffFormViewModel : ViewModelBase
{
    [ObservableProperty]
    private StaffRequestModel _staff = new();

    [ObservableProperty]
    private string _errorMessage = string.Empty;

    [ObservableProperty]
    private bool _isSaving;

    [ObservableProperty]
    private PositionResponseModel? _selectedPosition;

    public ObservableCollection<PositionResponseModel> Positions { get; } = new();

    private readonly ApiService _apiService;

    public StaffFormViewModel()
    {
        // The service comes from the application container, so App.Current.Services must be built
        // before this view model is created.
        _apiService = App.Current.Services.GetRequiredService<ApiService>();
        Staff.Gender = "ကျား";
        // A new form starts with a birth date 18 years before today and a join date of today, both
        // at day precision.
        Staff.Dob = DateOnly.FromDateTime(DateTime.Today.AddYears(-18));
        Staff.JoinDate = DateOnly.FromDateTime(DateTime.Today);
        // Fire-and-forget from the constructor; a failure is shown through ErrorMessage.
        _ = LoadPositionsAsync();
    }

    private async Task LoadPositionsAsync()
    {
        try
        {
            var response = await _apiService.PositionList();
            // A null or unsuccessful response leaves the list empty and shows no error; only a
            // thrown exception reaches ErrorMessage.
            if (response != null && response.IsSuccess && response.Data != null)
            {
                // The collection is bound to the view, so it is filled on the UI thread because
                // the awaited call may resume elsewhere.
                Dispatcher.UIThread.Post(() =>
                {
                    Positions.Clear();
                    foreach (var position in response.Data)
                    {
                        Positions.Add(position);
                    }

                    // If we are editing, select the matching position
                    if (!string.IsNullOrEmpty(Staff.Position))
                    {
                        // Matching is by PositionName only, so a renamed or missing position
                        // leaves SelectedPosition null.
                        SelectedPosition = Positions.FirstOrDefault(p => p.PositionName == Staff.Position);
                    }
                });
            }
        }
        catch (Exception ex)
        {
            ErrorMessage = "ရာထူးစာရင်း ဆွဲယူခြင်း မအောင်မြင်ပါ: " + ex.Message;
        }
    }

    public Action<bool>? CloseAction { get; set; }

    public bool IsMale
    {
        get => Staff.Gender == "ကျား";
        set
        {
            // A false value is ignored: unchecking one radio button happens only when the other is
            // checked, and that setter does the work.
            if (value)
            {
                Staff.Gender = "ကျား";
                // Staff.Gender is changed directly, so this wrapper raises change notices for both
                // radio-button properties itself.
                OnPropertyChanged(nameof(IsMale));
                OnPropertyChanged(nameof(IsFemale));
            }
        }
    }

    public bool IsFemale
    {
        get => Staff.Gender == "မ";
        set
        {
            if (value)
            {
                Staff.Gender = "မ";
                OnPropertyChanged(nameof(IsFemale));
                OnPropertyChanged(nameof(IsMale));
            }
        }
    }

    public DateTimeOffset? DobOffset
    {
        // The DateOnly becomes midnight with the local offset, because the DateTime passed in has
        // an unspecified kind.
        get => new DateTimeOffset(Staff.Dob.ToDateTime(TimeOnly.MinValue));
        set
        {
            // A cleared picker (null) keeps the previous date instead of blanking it.
            if (value.HasValue)
            {
                // Only the calendar date of the picked value is kept; any time of day is dropped.
                Staff.Dob = DateOnly.FromDateTime(value.Value.Date);
                OnPropertyChanged(nameof(DobOffset));
            }
        }
    }

    public DateTimeOffset? JoinDateOffset
    {
        get => new DateTimeOffset(Staff.JoinDate.ToDateTime(TimeOnly.MinValue));
        set
        {
            if (value.HasValue)
            {
                Staff.JoinDate = DateOnly.FromDateTime(value.Value.Date);
                OnPropertyChanged(nameof(JoinDateOffset));
            }
        }
    }

    partial void OnSelectedPositionChanged(PositionResponseModel? value)
    {
        // Clearing the selection writes an empty string, which form validation can then reject.
        Staff.Position = value?.PositionName ?? string.Empty;
    }

    [RelayCommand]
    private async Task CreateStaffAsync()
    {
        // Validation runs before IsSaving is set, so an invalid form never shows the busy state.
        if (!ValidateForm())
        {
            return;
        }

        IsSaving = true;
        ErrorMessage = string.Empty;

        try
        {
            var result = await _apiService.StaffCreate(Staff);
            if (result != null && result.IsSuccess)
            {
                // The refresh message goes out before the form closes, so list views reload even
                // if CloseAction is not set.
                WeakReferenceMessenger.Default.Send(new RefreshStaffMessage());
                CloseAction?.Invoke(true);
            }
            else
            {
                // A server message is preferred; the fixed text is used only when the result or
                // its message is null.
                ErrorMessage = result?.Message ?? "ဝန်ထမ်း စာရင်းသွင်းခြင်း မအောင်မြင်ပါ။";
            }
        }
        catch (Exception ex)
        {
            ErrorMessage = "ချိတ်ဆက်မှု မအောင်မြင်ပါ: " + ex.Message;
        }
        finally
        {
            // Runs on success, failure and exception alike, so the busy flag is always cleared.
            IsSaving = false;
        }
    }

    [RelayCommand]
    private async Task UpdateStaffAsync()
    {
        if (!ValidateForm())
        {
            return;
        }

        IsSaving = true;
        ErrorMessage = string.Empty;

        try
        {
            var result = await _apiService.StaffUpdate(Staff);
            if (result != null && result.IsSuccess)
            {
                WeakReferenceMessenger.Default.Send(new RefreshStaffMessage());
                CloseAction?.Invoke(true);
            }
            else
            {
                ErrorMessage = result?.Message ?? "ဝန်ထမ်း ပြင်ဆင်ခြင်း မအောင်မြင်ပါ။";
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
    private async Task DeleteStaffAsync()
    {
        // Delete skips form validation and only checks for a stored id, since an id of zero or
        // less has not been saved yet.
        if (Staff.Id <= 0)
        {
            ErrorMessage = "ဝန်ထမ်း အမှတ်စဉ် မတွေ့ပါ။";
            return;
        }

        IsSaving = true;
        ErrorMessage = string.Empty;

        try
        {
            var result = await _apiService.StaffDelete(Staff.Id);
            if (result != null && result.IsSuccess)
            {
                WeakReferenceMessenger.Default.Send(new RefreshStaffMessage());
                CloseAction?.Invoke(true); // true because we want to refresh the list
            }
            else
            {
                ErrorMessage = result?.Message ?? "ဝန်ထမ်း ဖျက်ခြင်း မအောင်မြင်ပါ။";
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

    public async Task LoadStaffDataAsync(int staffId)
    {
        try
        {
            var result = await _apiService.GetStaffById(staffId);
            if (result != null && result.IsSuccess && result.Data != null)
            {
                // Values are copied onto the existing Staff instance, so bindings that already
                // hold that object stay valid; the calculated wrappers below are raised by hand
                // because they do not notice the copy.
                result.Data.Adapt(Staff);
                OnPropertyChanged(nameof(DobOffset));
                OnPropertyChanged(nameof(JoinDateOffset));
                OnPropertyChanged(nameof(IsMale));
                OnPropertyChanged(nameof(IsFemale));
                
                // Select the matching position if positions are already loaded
                if (Positions.Any())
                {
                    SelectedPosition = Positions.FirstOrDefault(p => p.PositionName == Staff.Position);
                }
            }
            else
            {
                ErrorMessage = result?.Message ?? "ဝန်ထမ်း အချက်အလက် မတွေ့ပါ။";
            }
        }
        catch (Exception ex)
        {
            ErrorMessage = "ဒေတာ ဆွဲယူခြင်း မအောင်မြင်ပါ: " + ex.Message;
        }
    }

    private bool ValidateForm()
    {
        var context = new ValidationContext(Staff);
        // The final true checks every validation attribute, not only Required ones, but any
        // failure gives the same generic message.
        if (!Validator.TryValidateObject(Staff, context, null, true))
        {
            ErrorMessage = "လိုအပ်သော အချက်အလက်များကို ပြည့်စုံစွာ ဖြည့်သွင်းပါ။";
            return false;
        }

        return true;
    }

    public async Task GetNextStaffCode()
    {
        try
        {
            // The "ST" prefix is sent to the server, which returns the next code in that series.
            var result = await _apiService.GetNextSerialCode("ST");
            if (result != null && result.IsSuccess && result.Data != null)
            {
                // Staff.StaffCode is set directly, so the view model itself raises no change
                // notice for it.
                Staff.StaffCode = result.Data;
            }
            else
            {
                ErrorMessage = result?.Message ?? "ဝန်ထမ်း အမှတ် ရယူခြင်း မအောင်မြင်ပါ။";
            }
        }
        catch (Exception ex)
        {
            ErrorMessage = "ဒေတာဆွဲယူခြင်း မအောင်မြင်ပါ: " + ex.Message;
        }
    }

    [RelayCommand]
    private void Cancel()
    {
        // False tells the caller nothing changed, so no list refresh is needed.
        CloseAction?.Invoke(false);
    }
}
