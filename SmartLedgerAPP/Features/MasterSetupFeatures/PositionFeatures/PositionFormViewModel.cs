/*
 * Backs a form that creates, updates or deletes one position record bound through Position. Each
 * command calls the matching ApiService method while IsSaving is true. On success it broadcasts
 * RefreshPositionsMessage on the default weak-reference messenger and then invokes CloseAction. On
 * failure it writes ErrorMessage and leaves the form open. To edit a record, call
 * LoadPositionDataAsync first so the fetched values are copied into Position. CloseAction may stay
 * null, in which case the commands finish without closing anything.
 */
using Admin.App.Apis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Domain.Features.MasterSetupFeatures.PositionFeatures;
using Mapster;
using Microsoft.Extensions.DependencyInjection;
using SmartLedgerAPP.ViewModels;
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.PositionFeatures;

public partial class PositionFormViewModel : ViewModelBase
{
    /// <summary>
    /// Resolved in the constructor from App.Current.Services; GetRequiredService throws if
    /// ApiService is not registered.
    /// </summary>
    private readonly ApiService _apiService;

    [ObservableProperty]
    private PositionRequestModel _position = new PositionRequestModel();

    [ObservableProperty]
    private string _errorMessage = string.Empty;

    [ObservableProperty]
    private bool _isSaving;

    public Action? CloseAction { get; set; }

    public PositionFormViewModel()
    {
        _apiService = App.Current.Services.GetRequiredService<ApiService>();
    }

    [RelayCommand]
    private async Task CreatePositionAsync()
    {
        var validationContext = new ValidationContext(Position);
        // Passing true checks every validation attribute on the model. Any failure shows the same
        // fixed message, whichever rule failed.
        if (!Validator.TryValidateObject(Position, validationContext, null, true))
        {
            ErrorMessage = "ရာထူးအမည် ထည့်သွင်းရန် လိုအပ်ပါသည်";
            return;
        }

        // Set before the call and reset in finally, so it returns to false even when the call
        // throws.
        IsSaving = true;
        ErrorMessage = string.Empty;

        try
        {
            var response = await _apiService.PositionCreate(Position);
            // A null response and one with IsSuccess false both go to the else branch.
            if (response != null && response.IsSuccess)
            {
                // The refresh is sent before closing, so listeners hear about the change even if
                // CloseAction is null.
                WeakReferenceMessenger.Default.Send(new RefreshPositionsMessage());
                CloseAction?.Invoke();
            }
            else
            {
                // The server's Message is preferred; the fixed text is used only when the response
                // or its Message is null.
                ErrorMessage = response?.Message ?? "ရာထူးအသစ် သိမ်းဆည်းခြင်း မအောင်မြင်ပါ။";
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
    private async Task UpdatePositionAsync()
    {
        var validationContext = new ValidationContext(Position);
        if (!Validator.TryValidateObject(Position, validationContext, null, true))
        {
            ErrorMessage = "ရာထူးအမည် ထည့်သွင်းရန် လိုအပ်ပါသည်";
            return;
        }

        IsSaving = true;
        ErrorMessage = string.Empty;

        try
        {
            var response = await _apiService.PositionUpdate(Position);
            if (response != null && response.IsSuccess)
            {
                WeakReferenceMessenger.Default.Send(new RefreshPositionsMessage());
                CloseAction?.Invoke();
            }
            else
            {
                ErrorMessage = response?.Message ?? "ရာထူးပြင်ဆင်မှု သိမ်းဆည်းခြင်း မအောင်မြင်ပါ။";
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
    private async Task DeletePositionAsync()
    {
        // An Id of zero or less, as on a fresh PositionRequestModel, means there is no stored
        // record, so no delete request is sent.
        if (Position == null || Position.Id <= 0)
        {
            ErrorMessage = "ဖျက်သိမ်းရန် ရာထူး ID ရှာမတွေ့ပါ။";
            return;
        }

        IsSaving = true;
        ErrorMessage = string.Empty;

        try
        {
            var response = await _apiService.PositionDelete(Position.Id);
            if (response != null && response.IsSuccess)
            {
                WeakReferenceMessenger.Default.Send(new RefreshPositionsMessage());
                CloseAction?.Invoke();
            }
            else
            {
                ErrorMessage = response?.Message ?? "ရာထူး ဖျက်သိမ်းခြင်း မအောင်မြင်ပါ။";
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

    /// <summary>
    /// Unlike the commands, this does not toggle IsSaving and sends no refresh message.
    /// </summary>
    public async Task LoadPositionDataAsync(int positionId)
    {
        try
        {
            var response = await _apiService.GetPositionById(positionId);
            if (response != null && response.IsSuccess && response.Data != null)
            {
                // Adapt copies the values into the existing Position instance rather than
                // replacing it, so the Position setter is not called here.
                response.Data.Adapt(Position);
            }
            else
            {
                ErrorMessage = response?.Message ?? "အချက်အလက်များ ရှာမတွေ့ပါ။";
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
        // Closes without saving and without sending a refresh message.
        CloseAction?.Invoke();
    }
}
