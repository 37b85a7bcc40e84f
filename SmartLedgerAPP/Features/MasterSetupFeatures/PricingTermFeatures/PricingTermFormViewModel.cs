/*
 * Backs a form for creating, editing and deleting a pricing term, where a product and a unit are
 * picked from lookup lists. The constructor starts loading both lookups in the background, and an
 * edit screen calls LoadPricingTermDataAsync to fill PricingTerm. Whichever of the two finishes
 * last lines up the dropdown selections with the term's ids. The change hooks on the selections
 * then write the ids back into PricingTerm, so the request always carries the current picks. Each
 * command runs the API call, shows failures in ErrorMessage, and on success broadcasts a refresh
 * message and calls CloseAction.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Domain.Features.MasterSetupFeatures.PricingTermFeatures;
using Domain.Features.MasterSetupFeatures.ProductUnitFeatures;
using Domain.Features.MasterSetupFeatures.PurifiedWaterProductFeatures;
using Admin.App.Apis;
using Mapster;
using Microsoft.Extensions.DependencyInjection;
using SmartLedgerAPP.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.PricingTermFeatures
{
    public partial class PricingTermFormViewModel : ViewModelBase
    {
        /// <summary>
        /// Taken from the application's service provider in the constructor rather than injected,
        /// so the view model can be created with no arguments.
        /// </summary>
        private readonly ApiService _apiService;

        [ObservableProperty]
        private PricingTermRequestModel _pricingTerm = new();

        [ObservableProperty]
        private ObservableCollection<ProductLookupResponseModel> _productList = new();

        [ObservableProperty]
        private ObservableCollection<UnitLookupResponseModel> _unitList = new();

        [ObservableProperty]
        private ProductLookupResponseModel? _selectedProduct;

        [ObservableProperty]
        private UnitLookupResponseModel? _selectedUnit;

        [ObservableProperty]
        private string _errorMessage = string.Empty;

        [ObservableProperty]
        private bool _isSaving;

        /// <summary>
        /// Set by the hosting window. Every successful command and Cancel call it, and a null value
        /// makes closing a no-op.
        /// </summary>
        public Action? CloseAction { get; set; }

        public PricingTermFormViewModel()
        {
            _apiService = App.Current.Services.GetRequiredService<ApiService>();
            // Initialize with today's date default
            PricingTerm.EffectiveDate = DateOnly.FromDateTime(DateTime.Today);
            // Fire-and-forget: the constructor returns before the lookups arrive, and
            // LoadLookupsAsync catches its own errors into ErrorMessage.
            _ = LoadLookupsAsync();
        }

        /// <summary>
        /// Adapts the DateOnly on PricingTerm for a date picker. The getter builds midnight of that
        /// date; the DateTime is Unspecified, so the local offset applies.
        /// </summary>
        public DateTimeOffset? EffectiveDateOffset
        {
            get => new DateTimeOffset(PricingTerm.EffectiveDate.ToDateTime(TimeOnly.MinValue));
            set
            {
                // A cleared picker (null) leaves the stored date unchanged.
                if (value.HasValue)
                {
                    PricingTerm.EffectiveDate = DateOnly.FromDateTime(value.Value.Date);
                    OnPropertyChanged(nameof(EffectiveDateOffset));
                }
            }
        }

        private async Task LoadLookupsAsync()
        {
            try
            {
                var productTask = _apiService.GetPurifiedWaterProductLookup();
                var unitTask = _apiService.GetProductUnitLookup();

                // Both requests run at the same time. If either throws, the exception comes out
                // here, the catch runs and neither list is replaced.
                await Task.WhenAll(productTask, unitTask);

                var productResponse = await productTask;
                if (productResponse != null && productResponse.IsSuccess && productResponse.Data != null)
                {
                    // Assigning a new collection raises the change notification for the whole
                    // list. On a failed or empty response the previous list, empty at start,
                    // stays.
                    ProductList = new ObservableCollection<ProductLookupResponseModel>(productResponse.Data);
                }

                var unitResponse = await unitTask;
                if (unitResponse != null && unitResponse.IsSuccess && unitResponse.Data != null)
                {
                    UnitList = new ObservableCollection<UnitLookupResponseModel>(unitResponse.Data);
                }

                // After lookups are loaded, select matching items if editing
                SelectCurrentLookups();
            }
            catch (Exception ex)
            {
                ErrorMessage = $"Dropdown စာရင်း ဆွဲယူခြင်း မအောင်မြင်ပါ: {ex.Message}";
            }
        }

        /// <summary>
        /// Called after the lookups load and after a term loads, because either can finish first.
        /// It only selects once both the id and the list are present.
        /// </summary>
        private void SelectCurrentLookups()
        {
            if (PricingTerm.ProductId > 0 && ProductList.Count > 0)
            {
                // If no item matches, SelectedProduct becomes null and the change hook below
                // resets ProductId to 0, which ValidateForm then rejects.
                SelectedProduct = ProductList.FirstOrDefault(x => x.Id == PricingTerm.ProductId);
            }

            if (PricingTerm.UnitId > 0 && UnitList.Count > 0)
            {
                SelectedUnit = UnitList.FirstOrDefault(x => x.Id == PricingTerm.UnitId);
            }
        }

        partial void OnSelectedProductChanged(ProductLookupResponseModel? value)
        {
            // Clearing the selection stores 0, which marks the term as having no product.
            PricingTerm.ProductId = value?.Id ?? 0;
        }

        partial void OnSelectedUnitChanged(UnitLookupResponseModel? value)
        {
            PricingTerm.UnitId = value?.Id ?? 0;
        }

        [RelayCommand]
        private async Task CreatePricingTermAsync()
        {
            // Validation failure sets ErrorMessage itself, so the command just returns.
            if (!ValidateForm()) return;

            IsSaving = true;
            ErrorMessage = string.Empty;

            try
            {
                var response = await _apiService.PricingTermCreate(PricingTerm);

                if (response != null && response.IsSuccess)
                {
                    WeakReferenceMessenger.Default.Send(new RefreshPricingTermsMessage());
                    CloseAction?.Invoke();
                }
                else
                {
                    ErrorMessage = response?.Message ?? "ဈေးနှုန်းသတ်မှတ်ချက်အသစ် သိမ်းဆည်းခြင်း မအောင်မြင်ပါ။";
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = $"လိုင်းချိတ်ဆက်မှု ချို့ယွင်းချက်: {ex.Message}";
            }
            finally
            {
                // Runs on success, failure and exception, so the saving flag never stays set.
                IsSaving = false;
            }
        }

        [RelayCommand]
        private async Task UpdatePricingTermAsync()
        {
            if (!ValidateForm()) return;

            IsSaving = true;
            ErrorMessage = string.Empty;

            try
            {
                var response = await _apiService.PricingTermUpdate(PricingTerm);

                if (response != null && response.IsSuccess)
                {
                    WeakReferenceMessenger.Default.Send(new RefreshPricingTermsMessage());
                    CloseAction?.Invoke();
                }
                else
                {
                    ErrorMessage = response?.Message ?? "ဈေးနှုန်းသတ်မှတ်ချက် ပြင်ဆင်မှု သိမ်းဆည်းခြင်း မအောင်မြင်ပါ။";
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
        private async Task DeletePricingTermAsync()
        {
            // Delete skips ValidateForm and only requires a stored id, e.g. Id 0 on a new term
            // stops here.
            if (PricingTerm == null || PricingTerm.Id <= 0)
            {
                ErrorMessage = "ဖျက်သိမ်းရန် ဈေးနှုန်းသတ်မှတ်ချက် ID ရှာမတွေ့ပါ။";
                return;
            }

            IsSaving = true;
            ErrorMessage = string.Empty;

            try
            {
                var response = await _apiService.PricingTermDelete(PricingTerm.Id);

                if (response != null && response.IsSuccess)
                {
                    WeakReferenceMessenger.Default.Send(new RefreshPricingTermsMessage());
                    CloseAction?.Invoke();
                }
                else
                {
                    ErrorMessage = response?.Message ?? "ဈေးနှုန်းသတ်မှတ်ချက် ဖျက်သိမ်းခြင်း မအောင်မြင်ပါ။";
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

        public async Task LoadPricingTermDataAsync(int pricingTermId)
        {
            try
            {
                var response = await _apiService.GetPricingTermById(pricingTermId);
                if (response?.IsSuccess == true && response.Data != null)
                {
                    // Copies the loaded values onto the existing PricingTerm instance rather than
                    // replacing it, so bindings keep pointing at the same object.
                    response.Data.Adapt(PricingTerm);
                    // EffectiveDateOffset is computed, so its change has to be raised by hand
                    // after the date is overwritten.
                    OnPropertyChanged(nameof(EffectiveDateOffset));
                    SelectCurrentLookups();
                }
                else
                {
                    ErrorMessage = response?.Message ?? "အချက်အလက်များ ရှာမတွေ့ပါ။";
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = $"ဒေတာဆွဲယူခြင်း မအောင်မြင်ပါ: {ex.Message}";
            }
        }

        private bool ValidateForm()
        {
            var validationContext = new ValidationContext(PricingTerm);
            // Checks all data-annotation rules on the request (validateAllProperties true) and
            // also requires a picked product and unit, e.g. UnitId 0 fails even when every
            // annotation passes.
            if (!Validator.TryValidateObject(PricingTerm, validationContext, null, true) || PricingTerm.ProductId <= 0 || PricingTerm.UnitId <= 0)
            {
                ErrorMessage = "ဖောင်တွင်ဖြည့်စွက်ထားသော အချက်အလက်များကို ပြန်လည်စစ်ဆေးပါ။";
                return false;
            }

            return true;
        }

        [RelayCommand]
        private void Cancel()
        {
            CloseAction?.Invoke();
        }
    }
}
