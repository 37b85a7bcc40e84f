/*
 * Backs a form that creates, edits and deletes one township list record, held in a single request
 * model that the view binds to. Create and update validate that model first. Each of create,
 * update and delete sets IsSaving around an awaited ApiService call. On success it broadcasts
 * RefreshTownshipListMessage and invokes CloseAction. Unsuccessful results and thrown exceptions
 * become text in ErrorMessage instead of propagating. To edit, LoadTownshipListDataAsync runs
 * first so the model carries the stored Id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Domain.Features.MasterSetupFeatures.TownshipListFeatures;
using Shared;
using Admin.App.Apis;
using Microsoft.Extensions.DependencyInjection;
using Mapster;

namespace SmartLedgerAPP.Features.TownshipListFeatures;

public partial class TownshipListFormViewModel : SmartLedgerAPP.ViewModels.ViewModelBase
{
    /// <summary>
    /// Resolved from the app's service container in the constructor, so App.Current.Services must
    /// be built before this view model is created.
    /// </summary>
    private readonly ApiService _apiService;

    [ObservableProperty]
    private TownshipListRequestModel _townshipList = new TownshipListRequestModel();

    [ObservableProperty]
    private string _errorMessage = string.Empty;

    [ObservableProperty]
    private bool _isSaving;

    public TownshipListFormViewModel()
    {
        _apiService = App.Current.Services.GetRequiredService<ApiService>();
    }

    /// <summary>
    /// Set by the host view; if left null, a successful save or Cancel leaves the form open.
    /// </summary>
    public Action? CloseAction { get; set; }

    /// <summary>
    /// ValidateModel comes from the base class; on failure a fixed message is shown, and on success
    /// any earlier message is cleared.
    /// </summary>
    private bool TryValidateForm()
    {
        bool isValid = ValidateModel(TownshipList, nameof(TownshipList));
        
        if (!isValid)
        {
            ErrorMessage = "ဖောင်တွင်ဖြည့်စွက်ထားသော အချက်အလက်များကို ပြန်လည်စစ်ဆေးပါ။";
            return false;
        }
        
        ErrorMessage = string.Empty;
        return true;
    }

    /// <summary>
    /// Requests the next serial code with the "V" argument and writes it into VillageCode; a null
    /// result, a failure flag or null data leaves the code unchanged and shows the server message
    /// or a fixed fallback.
    /// </summary>
    public async Task GetNextVillageCodeAsync()
    {
        try
        {
            var result = await _apiService.GetNextSerialCode("V");
            if (result != null && result.IsSuccess && result.Data != null)
            {
                TownshipList.VillageCode = result.Data;
            }
            else
            {
                ErrorMessage = result?.Message ?? "ကျေးရွာ နံပါတ်အသစ် ရယူခြင်း မအောင်မြင်ပါ။";
            }
        }
        catch (Exception ex)
        {
            ErrorMessage = "ဒေတာဆွဲယူခြင်း မအောင်မြင်ပါ: " + ex.Message;
        }
    }

    [RelayCommand]
    private async Task CreateTownshipListAsync()
    {
        if (!TryValidateForm())
        {
            return;
        }

        IsSaving = true;
        // Clears a message left over from an earlier attempt before the new call.
        ErrorMessage = string.Empty;

        try
        {
            var result = await _apiService.TownshipListCreate(TownshipList);
            if (result != null && result.IsSuccess)
            {
                // Sent before CloseAction, so listeners for this message can reload the list as
                // the form closes.
                WeakReferenceMessenger.Default.Send(new RefreshTownshipListMessage());
                CloseAction?.Invoke();
            }
            else
            {
                ErrorMessage = result?.Message ?? "ကျေးရွာစာရင်းအသစ် သိမ်းဆည်းခြင်း မအောင်မြင်ပါ။";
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
    private async Task UpdateTownshipListAsync()
    {
        if (!TryValidateForm())
        {
            return;
        }

        IsSaving = true;
        ErrorMessage = string.Empty;

        try
        {
            var result = await _apiService.TownshipListUpdate(TownshipList);
            if (result != null && result.IsSuccess)
            {
                WeakReferenceMessenger.Default.Send(new RefreshTownshipListMessage());
                CloseAction?.Invoke();
            }
            else
            {
                ErrorMessage = result?.Message ?? "ကျေးရွာစာရင်းပြင်ဆင်မှု သိမ်းဆည်းခြင်း မအောင်မြင်ပါ။";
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
    private async Task DeleteTownshipListAsync()
    {
        // Deleting needs a stored record, so an Id of zero or less, as on a new unsaved model,
        // stops here without calling the API.
        if (TownshipList is null || TownshipList.Id <= 0)
        {
            ErrorMessage = "ဖျက်သိမ်းရန် ကျေးရွာစာရင်း ID ရှာမတွေ့ပါ။";
            return;
        }

        IsSaving = true;
        ErrorMessage = string.Empty;

        try
        {
            var result = await _apiService.TownshipListDelete(TownshipList.Id);
            if (result != null && result.IsSuccess)
            {
                WeakReferenceMessenger.Default.Send(new RefreshTownshipListMessage());
                CloseAction?.Invoke();
            }
            else
            {
                ErrorMessage = result?.Message ?? "ကျေးရွာစာရင်း ဖျက်သိမ်းခြင်း မအောင်မြင်ပါ။";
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

    public async Task LoadTownshipListDataAsync(int townshipListId)
    {
        try
        {
            var result = await _apiService.GetTownshipListById(townshipListId);
            if (result != null && result.IsSuccess && result.Data != null)
            {
                // Mapster's Adapt onto an existing object copies matching members into
                // TownshipList in place, keeping the instance the view is bound to.
                result.Data.Adapt(TownshipList);
            }
            else
            {
                ErrorMessage = result?.Message ?? "အချက်အလက်များ ရှာမတွေ့ပါ။";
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
        // Closes without saving; edits already made to TownshipList remain in that object.
        CloseAction?.Invoke();
    }
}
