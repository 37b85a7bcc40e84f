/*
 * Drives a form for creating, editing and deleting one exchange rate. It holds an
 * `ExchangeRateRequestModel` and exposes wrappers that convert its rate and its `DateOnly` start
 * and end dates into shapes a view can bind to. `LoadExchangeRateDataAsync` fills the model when
 * an existing record is edited. Each write command sends the model or its Id to `ApiService`. On
 * success it broadcasts `RefreshExchangeRateMessage` and calls `CloseAction`; on failure it sets
 * `ErrorMessage`, and `IsSaving` is true while a call is in flight.
 */
using Admin.App.Apis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Domain.Features.MasterSetupFeatures.ExchangeRateFeatures;
using Mapster;
using Microsoft.Extensions.DependencyInjection;
using Shared;
using SmartLedgerAPP.ViewModels;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.ExchangeRateFeatures;

public partial class ExchangeRateFormViewModel : ViewModelBase
{
    [ObservableProperty] private ExchangeRateRequestModel _exchangeRate = new();

    /// <summary>
    /// Reads and writes `Rate` on the backing model directly. A cleared input (null) is stored as
    /// 0, not as null.
    /// </summary>
    public decimal? RateInput
    {
        get => _exchangeRate.Rate;
        set => _exchangeRate.Rate = value ?? 0;
    }

    [ObservableProperty] private string _errorMessage = string.Empty;
    [ObservableProperty] private bool _isSaving = false;

    private readonly ApiService _apiService;

    public ExchangeRateFormViewModel()
    {
        // Resolves the API client from the application's service provider, so the app's services
        // must be built before this view model is created.
        _apiService = App.Current.Services.GetRequiredService<ApiService>();
        // A new form starts today; loading an existing record overwrites this.
        ExchangeRate.StartDate = DateOnly.FromDateTime(DateTime.Today);
    }

    public Action? CloseAction { get; set; }

    public DateTimeOffset? StartDateOffset
    {
        // Turns the start date into midnight of that day. The `DateTimeOffset(DateTime)`
        // constructor gives it the local offset.
        get => new DateTimeOffset(ExchangeRate.StartDate.ToDateTime(TimeOnly.MinValue));
        set
        {
            // A null from the picker is ignored, so the start date can never be cleared.
            if (value.HasValue)
            {
                // Keeps only the offset's own clock date and drops its time and offset.
                ExchangeRate.StartDate = DateOnly.FromDateTime(value.Value.Date);
                OnPropertyChanged();
            }
        }
    }

    public DateTimeOffset? EndDateOffset
    {
        // A missing end date reads as null, which leaves the picker blank.
        get => ExchangeRate.EndDate?.ToDateTime(TimeOnly.MinValue) is DateTime dt
            ? new DateTimeOffset(dt)
            : null;
        set
        {
            // Unlike the start date, null is accepted here and clears the end date.
            ExchangeRate.EndDate = value.HasValue
                ? DateOnly.FromDateTime(value.Value.Date)
                : null;
            OnPropertyChanged();
        }
    }

    [RelayCommand]
    private async Task SaveAsync()
    {
        // An Id above zero marks a record that is already stored. For example, Id 0 goes to create
        // and Id 5 goes to update.
        if (ExchangeRate.Id > 0)
            await UpdateExchangeRateAsync();
        else
            await CreateExchangeRateAsync();
    }

    [RelayCommand]
    private async Task CreateExchangeRateAsync()
    {
        var validationContext = new ValidationContext(ExchangeRate);
        // Checks every data-annotation rule on the model. If any fails, the method returns before
        // `IsSaving` changes or the API is called.
        if (!Validator.TryValidateObject(ExchangeRate, validationContext, null, validateAllProperties: true))
        {
            ErrorMessage = "ဖောင်တွင်ဖြည့်စွက်ထားသော အချက်အလက်များကို ပြန်လည်စစ်ဆေးပါ။";
            return;
        }

        IsSaving = true;
        ErrorMessage = string.Empty;

        try
        {
            Result<ExchangeRateResponseModel> result = await _apiService.ExchangeRateCreate(ExchangeRate);
            if (result != null && result.IsSuccess)
            {
                // Listeners such as a list view can reload on this message. The weak messenger
                // does not keep them alive.
                WeakReferenceMessenger.Default.Send(new RefreshExchangeRateMessage());
                CloseAction?.Invoke();
            }
            else
            {
                // Uses the server's message when there is one, and falls back to a fixed text when
                // the result or its message is null.
                ErrorMessage = result?.Message ?? "ငွေလဲနှုန်းအသစ် သိမ်းဆည်းခြင်း မအောင်မြင်ပါ။";
            }
        }
        catch (Exception ex)
        {
            // Network or serialization exceptions are shown to the user instead of being thrown.
            ErrorMessage = $"လိုင်းချိတ်ဆက်မှု ချို့ယွင်းချက်: {ex.Message}";
        }
        finally
        {
            // Runs on every path after the call, so the saving state is always reset.
            IsSaving = false;
        }
    }

    [RelayCommand]
    private async Task UpdateExchangeRateAsync()
    {
        var validationContext = new ValidationContext(ExchangeRate);
        // Uses the same validation gate as create.
        if (!Validator.TryValidateObject(ExchangeRate, validationContext, null, validateAllProperties: true))
        {
            ErrorMessage = "ဖောင်တွင်ဖြည့်စွက်ထားသော အချက်အလက်များကို ပြန်လည်စစ်ဆေးပါ။";
            return;
        }

        IsSaving = true;
        ErrorMessage = string.Empty;

        try
        {
            Result<ExchangeRateResponseModel> result = await _apiService.ExchangeRateUpdate(ExchangeRate);
            if (result != null && result.IsSuccess)
            {
                WeakReferenceMessenger.Default.Send(new RefreshExchangeRateMessage());
                CloseAction?.Invoke();
            }
            else
            {
                ErrorMessage = result?.Message ?? "ငွေလဲနှုန်းပြင်ဆင်မှု သိမ်းဆည်းခြင်း မအောင်မြင်ပါ။";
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
    private async Task DeleteExchangeRateAsync()
    {
        // Deleting needs a stored Id, and no field validation is done.
        if (ExchangeRate == null || ExchangeRate.Id <= 0)
        {
            ErrorMessage = "ဖျက်သိမ်းရန် ငွေလဲနှုန်း ID ရှာမတွေ့ပါ။";
            return;
        }

        IsSaving = true;
        ErrorMessage = string.Empty;

        try
        {
            Result<ExchangeRateResponseModel> result = await _apiService.ExchangeRateDelete(ExchangeRate.Id);
            if (result != null && result.IsSuccess)
            {
                WeakReferenceMessenger.Default.Send(new RefreshExchangeRateMessage());
                CloseAction?.Invoke();
            }
            else
            {
                ErrorMessage = result?.Message ?? "ငွေလဲနှုန်း ဖျက်သိမ်းခြင်း မအောင်မြင်ပါ။";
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

    public async Task LoadExchangeRateDataAsync(int exchangeRateId)
    {
        try
        {
            Result<ExchangeRateResponseModel> result = await _apiService.GetExchangeRateById(exchangeRateId);
            if (result != null && result.IsSuccess && result.Data != null)
            {
                // Mapster copies the fields into the existing model instance, so the
                // `ExchangeRate` reference stays the same.
                result.Data.Adapt(ExchangeRate);
                // The date wrappers do not refresh on their own when the model changes underneath
                // them, so they are notified here.
                OnPropertyChanged(nameof(StartDateOffset));
                OnPropertyChanged(nameof(EndDateOffset));
            }
            else
            {
                ErrorMessage = result?.Message ?? "အချက်အလက်များ ရှာမတွေ့ပါ။";
            }
        }
        catch (Exception ex)
        {
            // `IsSaving` is not set during loading, so loading does not block the save controls.
            ErrorMessage = $"ဒေတာဆွဲယူခြင်း မအောင်မြင်ပါ: {ex.Message}";
        }
    }

    [RelayCommand]
    private void Cancel()
    {
        // Closes without saving. If no close action is set, nothing happens.
        CloseAction?.Invoke();
    }
}
