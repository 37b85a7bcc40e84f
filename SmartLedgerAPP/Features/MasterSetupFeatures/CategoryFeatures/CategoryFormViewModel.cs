/*
 * Backs a category add/edit/delete form: the view binds to Category, ErrorMessage and IsSaving,
 * and sets CloseAction so the model can close it. Create and update validate the model's data
 * annotations first, while delete only checks that an Id is present. Each of the three then calls
 * ApiService and, on success, broadcasts RefreshCategoriesMessage before closing.
 * LoadCategoryDataAsync or GetNextCategoryCode is called from outside to fill the form before the
 * user edits it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Threading.Tasks;
using Admin.App.Apis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Domain.Features.MasterSetupFeatures.CategoryFeatures;
using Mapster;
using Microsoft.Extensions.DependencyInjection;
using SmartLedgerAPP.Services;
using SmartLedgerAPP.ViewModels;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.CategoryFeatures;

public partial class CategoryFormViewModel : ViewModelBase
{
    /// <summary>
    /// Resolved from App.Current.Services in the constructor, so the container must already be
    /// built before this model is created.
    /// </summary>
    private readonly ApiService _apiService;

    [ObservableProperty] private CategoryRequestModel _category = new();

    [ObservableProperty]
    private string _errorMessage = string.Empty;

    [ObservableProperty]
    private bool _isSaving;

    /// <summary>
    /// Set by the owning view; left null, the success paths and Cancel simply do nothing.
    /// </summary>
    public Action? CloseAction { get; set; }

    public CategoryFormViewModel()
    {
        _apiService = App.Current.Services.GetRequiredService<ApiService>();
    }

    [RelayCommand]
    private async Task CreateCategoryAsync()
    {
        var validationContext = new ValidationContext(Category);
        // With validateAllProperties true every annotation is checked, not just Required, but no
        // result list is passed, so only one fixed message can be shown.
        if (!Validator.TryValidateObject(Category, validationContext, null, validateAllProperties: true))
        {
            ErrorMessage = "ဖောင်တွင်ဖြည့်စွက်ထားသော အချက်အလက်များကို ပြန်လည်စစ်ဆေးပါ။";
            return;
        }

        // IsSaving is reset in finally, so the form is re-enabled on success, failure and
        // exception alike.
        IsSaving = true;
        // Clears a message left by an earlier attempt so it does not linger after a successful
        // retry.
        ErrorMessage = string.Empty;

        try
        {
            var response = await _apiService.CategoryCreate(Category);
            if (response != null && response.IsSuccess)
            {
                // Sent before closing so that list views registered for the message reload and
                // show the change.
                WeakReferenceMessenger.Default.Send(new RefreshCategoriesMessage());
                CloseAction?.Invoke();
            }
            else
            {
                // A null response or a null Message both fall back to the fixed text.
                ErrorMessage = response?.Message ?? "အမျိုးအစားအသစ် သိမ်းဆည်းခြင်း မအောင်မြင်ပါ။";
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
    private async Task UpdateCategoryAsync()
    {
        var validationContext = new ValidationContext(Category);
        if (!Validator.TryValidateObject(Category, validationContext, null, validateAllProperties: true))
        {
            ErrorMessage = "ဖောင်တွင်ဖြည့်စွက်ထားသော အချက်အလက်များကို ပြန်လည်စစ်ဆေးပါ။";
            return;
        }

        IsSaving = true;
        ErrorMessage = string.Empty;

        try
        {
            var response = await _apiService.CategoryUpdate(Category);
            if (response != null && response.IsSuccess)
            {
                WeakReferenceMessenger.Default.Send(new RefreshCategoriesMessage());
                CloseAction?.Invoke();
            }
            else
            {
                ErrorMessage = response?.Message ?? "အမျိုးအစားပြင်ဆင်မှု သိမ်းဆည်းခြင်း မအောင်မြင်ပါ။";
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
    private async Task DeleteCategoryAsync()
    {
        // A record whose Id is 0 or negative has no server row to delete, so no request is sent.
        if (Category == null || Category.Id <= 0)
        {
            ErrorMessage = "ဖျက်သိမ်းရန် ကုန်ပစ္စည်းအမျိုးအစား ID ရှာမတွေ့ပါ။";
            return;
        }

        IsSaving = true;
        ErrorMessage = string.Empty;

        try
        {
            var response = await _apiService.CategoryDelete(Category.Id);
            if (response != null && response.IsSuccess)
            {
                WeakReferenceMessenger.Default.Send(new RefreshCategoriesMessage());
                CloseAction?.Invoke();
            }
            else
            {
                ErrorMessage = response?.Message ?? "ကုန်ပစ္စည်းအမျိုးအစား ဖျက်သိမ်းခြင်း မအောင်မြင်ပါ။";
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

    public async Task LoadCategoryDataAsync(int categoryId)
    {
        try
        {
            var response = await _apiService.GetCategoryById(categoryId);
            if (response != null && response.IsSuccess && response.Data != null)
            {
                // Mapster copies the values into the existing Category instance, so the property's
                // reference and setter are left unchanged.
                response.Data.Adapt(Category);
            }
            else
            {
                // Unlike the commands, this neither clears ErrorMessage first nor toggles
                // IsSaving.
                ErrorMessage = response?.Message ?? "အချက်အလက်များ ရှာမတွေ့ပါ။";
            }
        }
        catch (Exception ex)
        {
            ErrorMessage = "ဒေတာဆွဲယူခြင်း မအောင်မြင်ပါ: " + ex.Message;
        }
    }

    public async Task GetNextCategoryCode()
    {
        try
        {
            var response = await _apiService.GetNextSerialCode("CAT");
            if (response != null && response.IsSuccess && response.Data != null)
            {
                // The "CAT" key asks the server for the next code in that series, written straight
                // onto the model.
                Category.CateCode = response.Data;
            }
            else
            {
                ErrorMessage = response?.Message ?? "ကုဒ်အသစ်ရယူခြင်း မအောင်မြင်ပါ။";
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
        // Closes without sending the refresh message, since nothing was saved.
        CloseAction?.Invoke();
    }
}
