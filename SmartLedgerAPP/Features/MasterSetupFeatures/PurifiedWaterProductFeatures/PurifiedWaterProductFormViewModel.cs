/*
 * View model for a form that creates, edits and deletes one purified-water product. The
 * constructor starts loading the unit lookup without awaiting it, while the hosting code may call
 * LoadProductDataAsync and GetNextProductCode at the same time. All three paths write into the
 * single Product instance. Both loaders call SelectCurrentUnit after they finish, so the dropdown
 * matches whichever data arrives last. Each save command validates Product, sets IsSaving while
 * the API call runs, and on success broadcasts RefreshPurifiedWaterProductsMessage and then runs
 * CloseAction.
 */
using Admin.App.Apis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Domain.Features.MasterSetupFeatures.PurifiedWaterProductFeatures;
using Domain.Features.MasterSetupFeatures.ProductUnitFeatures;
using Mapster;
using Microsoft.Extensions.DependencyInjection;
using Shared;
using SmartLedgerAPP.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.PurifiedWaterProductFeatures;

public partial class PurifiedWaterProductFormViewModel : ViewModelBase
{
    /// <summary>
    /// The single request object that the form binds to. Loading, code generation and unit
    /// selection all edit this same instance, so it is never replaced.
    /// </summary>
    [ObservableProperty]
    private PurifiedWaterProductRequestModel _product = new();

    [ObservableProperty]
    private ObservableCollection<UnitLookupResponseModel> _unitList = new();

    [ObservableProperty]
    private UnitLookupResponseModel? _selectedUnit;

    [ObservableProperty]
    private string _errorMessage = string.Empty;

    [ObservableProperty]
    private bool _isSaving;

    private readonly ApiService _apiService;

    public PurifiedWaterProductFormViewModel()
    {
        // The service is resolved from the app's container, so App.Current.Services must be built
        // before this view model is constructed.
        _apiService = App.Current.Services.GetRequiredService<ApiService>();
        
        // ယူနစ်စာရင်းကို အရင်ဆုံး ဆွဲယူပြီး ပုံစံလိုက်အောင် တွဲပေးရပါမယ်
        _ = LoadUnitListAsync();
    }

    /// <summary>
    /// Set by the hosting view; it runs after a successful save or delete and on Cancel, and
    /// nothing happens while it is null.
    /// </summary>
    public Action? CloseAction { get; set; }

    private async Task LoadUnitListAsync()
    {
        try
        {
            var result = await _apiService.GetProductUnitLookup();
            if (result is { IsSuccess: true, Data: not null })
            {
                UnitList = new ObservableCollection<UnitLookupResponseModel>(result.Data);
                // If product data loaded first, this match sets the dropdown; if the product loads
                // later, LoadProductDataAsync makes its own call.
                SelectCurrentUnit();
            }
        }
        catch (Exception ex)
        {
            ErrorMessage = "ယူနစ်စာရင်း ဆွဲယူခြင်း မအောင်မြင်ပါ: " + ex.Message;
        }
    }

    /// <summary>
    /// Returns without changing SelectedUnit when either input is missing. Otherwise a failed match
    /// sets SelectedUnit to null and leaves Product.Unit as it was.
    /// </summary>
    private void SelectCurrentUnit()
    {
        if (string.IsNullOrWhiteSpace(Product.Unit) || UnitList.Count == 0)
            return;

        // Product.Unit may hold a name, symbol or code, compared case-insensitively. For example,
        // "KG" matches a unit whose Symbol is "kg", and OnSelectedUnitChanged then rewrites
        // Product.Unit to that unit's UnitName.
        SelectedUnit = UnitList.FirstOrDefault(x => 
            string.Equals(x.UnitName, Product.Unit, StringComparison.OrdinalIgnoreCase) ||
            string.Equals(x.Symbol, Product.Unit, StringComparison.OrdinalIgnoreCase) ||
            string.Equals(x.UnitCode, Product.Unit, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// Generated hook for SelectedUnit. A null selection leaves Product.Unit untouched.
    /// </summary>
    partial void OnSelectedUnitChanged(UnitLookupResponseModel? value)
    {
        if (value != null)
        {
            // Dropdown မှာ UnitName ကိုရွေးရင် Product.Unit ထဲသို့ တိုက်ရိုက်ဖြည့်မည် 
            Product.Unit = value.UnitName;
        }
    }
    [RelayCommand]
    private async Task CreateProductAsync()
    {
        var context = new ValidationContext(Product);
        // The final true validates every property, not just the required ones. The individual
        // results are discarded and only one general message is shown.
        if (!Validator.TryValidateObject(Product, context, null, true))
        {
            ErrorMessage = "ဖောင်တွင်ဖြည့်စွက်ထားသော အချက်အလက်များကို ပြန်လည်စစ်ဆေးပါ။";
            return;
        }

        IsSaving = true;
        ErrorMessage = string.Empty;
        try
        {
            var result = await _apiService.PurifiedWaterProductCreate(Product);

            // A null result and an IsSuccess of false both land in the else branch, which uses the
            // server message when there is one.
            if (result?.IsSuccess == true)
            {
                // Lists registered for this message reload before the form closes.
                WeakReferenceMessenger.Default.Send(new RefreshPurifiedWaterProductsMessage());
                CloseAction?.Invoke();
            }
            else
            {
                ErrorMessage = result?.Message ?? "ထုတ်ကုန်အသစ် သိမ်းဆည်းခြင်း မအောင်မြင်ပါ။";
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
    private async Task UpdateProductAsync()
    {
        var context = new ValidationContext(Product);
        if (!Validator.TryValidateObject(Product, context, null, true))
        {
            ErrorMessage = "ဖောင်တွင်ဖြည့်စွက်ထားသော အချက်အလက်များကို ပြန်လည်စစ်ဆေးပါ။";
            return;
        }

        IsSaving = true;
        ErrorMessage = string.Empty;
        try
        {
            var result = await _apiService.PurifiedWaterProductUpdate(Product);

            if (result?.IsSuccess == true)
            {
                WeakReferenceMessenger.Default.Send(new RefreshPurifiedWaterProductsMessage());
                CloseAction?.Invoke();
            }
            else
            {
                ErrorMessage = result?.Message ?? "ထုတ်ကုန်ပြင်ဆင်မှု သိမ်းဆည်းခြင်း မအောင်မြင်ပါ။";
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
    private async Task DeleteProductAsync()
    {
        // Ids of zero or below count as unsaved, so no delete request is sent for them.
        if (Product == null || Product.Id <= 0)
        {
            ErrorMessage = "ဖျက်သိမ်းရန် ထုတ်ကုန် ID ရှာမတွေ့ပါ။";
            return;
        }

        IsSaving = true;
        ErrorMessage = string.Empty;
        try
        {
            var result = await _apiService.PurifiedWaterProductDelete(Product.Id);

            if (result?.IsSuccess == true)
            {
                WeakReferenceMessenger.Default.Send(new RefreshPurifiedWaterProductsMessage());
                CloseAction?.Invoke();
            }
            else
            {
                ErrorMessage = result?.Message ?? "ထုတ်ကုန် ဖျက်သိမ်းခြင်း မအောင်မြင်ပါ။";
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

    public async Task LoadProductDataAsync(int productId)
    {
        try
        {
            var result = await _apiService.GetPurifiedWaterProductById(productId);
            if (result is { IsSuccess: true, Data: not null })
            {
                // Mapster copies the fetched fields onto the existing Product instead of creating
                // a new one. SelectCurrentUnit can then match against the loaded Unit.
                result.Data.Adapt(Product);
                SelectCurrentUnit();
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
    /// Wrapper for binding directly to the code. It raises change events for both ProductCode and
    /// Product, and only when the value actually differs.
    /// </summary>
    public string ProductCode
    {
        get => Product.ProductCode;
        set
        {
            if (Product.ProductCode != value)
            {
                Product.ProductCode = value;
                OnPropertyChanged();
                OnPropertyChanged(nameof(Product));
            }
        }
    }
    public async Task GetNextProductCode()
    {
        try
        {
            // Asks the server for the next serial under the "WP" prefix.
            var result = await _apiService.GetNextSerialCode("WP");

            if (result is { IsSuccess: true, Data: not null })
            {
                // This writes the field directly instead of going through the ProductCode setter,
                // so both notifications are raised by hand below.
                Product.ProductCode = result.Data;
                OnPropertyChanged(nameof(ProductCode));
                OnPropertyChanged(nameof(Product));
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
    /// <summary>
    /// Closes the form without saving; edits stay only in this view model's Product.
    /// </summary>
    [RelayCommand]
    private void Cancel() => CloseAction?.Invoke();
}
