/*
 * Backs a form that creates, edits or deletes one product unit held in the Unit request model.
 * Each save command validates Unit against its data annotations and sets IsSaving around an
 * ApiService call. On success it broadcasts RefreshProductUnitsMessage through the weak messenger
 * and invokes CloseAction; failures and exceptions are shown through ErrorMessage instead. For
 * editing, LoadUnitDataAsync must run first so the fetched record is copied into Unit, which
 * UpdateUnitAsync and DeleteUnitAsync then send. GetNextUnitCode fills UnitCode from the server
 * for new units.
 */
using Admin.App.Apis;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Domain.Features.MasterSetupFeatures.ProductUnitFeatures;
using System.ComponentModel.DataAnnotations;
using CommunityToolkit.Mvvm.ComponentModel;
using Mapster;
using Microsoft.Extensions.DependencyInjection;
using SmartLedgerAPP.ViewModels;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.ProductUnitFeatures;

public partial class ProductUnitFormViewModel : ViewModelBase
{
    private readonly ApiService _apiService;

    /// <summary>
    /// LoadUnitDataAsync copies into this existing instance instead of replacing it, so bindings to
    /// Unit stay attached to the same object.
    /// </summary>
    [ObservableProperty]
    private ProductUnitRequestModel _unit = new ProductUnitRequestModel();

    [ObservableProperty]
    private string _errorMessage = string.Empty;

    [ObservableProperty]
    private bool _isSaving;

    /// <summary>
    /// Resolves ApiService from the application's service container, so App.Current.Services must
    /// be built with ApiService registered before this view model is constructed, or
    /// GetRequiredService throws.
    /// </summary>
    public ProductUnitFormViewModel()
    {
        _apiService = App.Current.Services.GetRequiredService<ApiService>();
    }

    /// <summary>
    /// Set by the hosting view; if it is left null, successful commands and Cancel close nothing.
    /// </summary>
    public Action? CloseAction { get; set; }

    [RelayCommand]
    private async Task CreateUnitAsync()
    {
        var validationContext = new ValidationContext(Unit);
        // Passing true checks every annotated property, not only Required ones; the null results
        // list keeps no per-field messages, so only the generic text below is shown.
        if (!Validator.TryValidateObject(Unit, validationContext, null, true))
        {
            ErrorMessage = "ဖောင်တွင်ဖြည့်စွက်ထားသော အချက်အလက်များကို ပြန်လည်စစ်ဆေးပါ။";
            return;
        }

        IsSaving = true;
        ErrorMessage = string.Empty;

        try
        {
            var result = await _apiService.ProductUnitCreate(Unit);

            // A null result and a non-success result both take the else branch, where the server's
            // message is preferred over the fixed fallback text.
            if (result is not null && result.IsSuccess)
            {
                // Sent before closing so views subscribed to the message can reload their unit
                // lists.
                WeakReferenceMessenger.Default.Send(new RefreshProductUnitsMessage());
                CloseAction?.Invoke();
            }
            else
            {
                ErrorMessage = result?.Message ?? "ယူနစ်အသစ် သိမ်းဆည်းခြင်း မအောင်မြင်ပါ။";
            }
        }
        catch (Exception ex)
        {
            ErrorMessage = "လိုင်းချိတ်ဆက်မှု ချို့ယွင်းချက်: " + ex.Message;
        }
        finally
        {
            // Runs on every exit path, exceptions included, so the saving flag is always cleared.
            IsSaving = false;
        }
    }

    [RelayCommand]
    private async Task UpdateUnitAsync()
    {
        var validationContext = new ValidationContext(Unit);
        if (!Validator.TryValidateObject(Unit, validationContext, null, true))
        {
            ErrorMessage = "ဖောင်တွင်ဖြည့်စွက်ထားသော အချက်အလက်များကို ပြန်လည်စစ်ဆေးပါ။";
            return;
        }

        IsSaving = true;
        ErrorMessage = string.Empty;

        try
        {
            var result = await _apiService.ProductUnitUpdate(Unit);

            if (result is not null && result.IsSuccess)
            {
                WeakReferenceMessenger.Default.Send(new RefreshProductUnitsMessage());
                CloseAction?.Invoke();
            }
            else
            {
                ErrorMessage = result?.Message ?? "ယူနစ်ပြင်ဆင်မှု သိမ်းဆည်းခြင်း မအောင်မြင်ပါ။";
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
    private async Task DeleteUnitAsync()
    {
        // Delete skips annotation validation and only needs a positive Id; for example, Id 0 on a
        // form that was never loaded is refused before any API call.
        if (Unit is null || Unit.Id <= 0)
        {
            ErrorMessage = "ဖျက်သိမ်းရန် ယူနစ် ID ရှာမတွေ့ပါ။";
            return;
        }

        IsSaving = true;
        ErrorMessage = string.Empty;

        try
        {
            var result = await _apiService.ProductUnitDelete(Unit.Id);

            if (result is not null && result.IsSuccess)
            {
                WeakReferenceMessenger.Default.Send(new RefreshProductUnitsMessage());
                CloseAction?.Invoke();
            }
            else
            {
                ErrorMessage = result?.Message ?? "ယူနစ် ဖျက်သိမ်းခြင်း မအောင်မြင်ပါ။";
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

    public async Task LoadUnitDataAsync(int unitId)
    {
        try
        {
            var result = await _apiService.GetProductUnitById(unitId);

            if (result is not null && result.IsSuccess && result.Data is not null)
            {
                // Maps onto the existing Unit rather than assigning a new one, so the generated
                // Unit setter is not called and no Unit change notification is raised here.
                result.Data.Adapt(Unit);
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

    /// <summary>
    /// Wraps Unit.UnitCode so the code field can notify on its own; raising Unit as well makes
    /// bindings that go through Unit read it again.
    /// </summary>
    public string UnitCode
    {
        get => Unit.UnitCode;
        set
        {
            if (Unit.UnitCode != value)
            {
                Unit.UnitCode = value;
                OnPropertyChanged(nameof(UnitCode));
                OnPropertyChanged(nameof(Unit));
            }
        }
    }

    public async Task GetNextUnitCode()
    {
        try
        {
            // Asks the server for the next code under the "PU" key; a successful result overwrites
            // any code already typed.
            var result = await _apiService.GetNextSerialCode("PU");
            if (result is not null && result.IsSuccess && result.Data is not null)
            {
                Unit.UnitCode = result.Data;
                OnPropertyChanged(nameof(UnitCode));
                OnPropertyChanged(nameof(Unit));
            }
            else
            {
                ErrorMessage = result?.Message ?? "ကုဒ်အသစ်ရယူခြင်း မအောင်မြင်ပါ။";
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
        CloseAction?.Invoke();
    }
}
