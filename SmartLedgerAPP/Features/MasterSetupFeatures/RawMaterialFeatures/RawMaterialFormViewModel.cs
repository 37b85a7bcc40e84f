/*
 * Backs a raw-material create and edit form. It holds one RawMaterialRequestModel that the view
 * binds to, fills it from the API when editing, and sends it back through the create, update or
 * delete commands. The constructor starts loading unit lookups without waiting for them, and a
 * caller may also run LoadRawMaterialDataAsync. Both loads end in SyncSelectedUnit, so whichever
 * finishes last decides the selected unit. On success each command broadcasts
 * RefreshRawMaterialsMessage and runs CloseAction; on failure it writes to ErrorMessage and does
 * not throw.
 */
using Admin.App.Apis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Domain.Features.MasterSetupFeatures.ProductUnitFeatures;
using Domain.Features.MasterSetupFeatures.RawMaterialFeatures;
using Mapster;
using Microsoft.Extensions.DependencyInjection;
using SmartLedgerAPP.ViewModels;
using Shared.Enums;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.RawMaterialFeatures
{
    public partial class RawMaterialFormViewModel : ViewModelBase
    {
        private readonly ApiService _apiService;

        [ObservableProperty]
        private RawMaterialRequestModel _rawMaterial = new RawMaterialRequestModel();

        [ObservableProperty]
        private ObservableCollection<UnitLookupResponseModel> _unitList = new();

        [ObservableProperty]
        private string _errorMessage = string.Empty;

        [ObservableProperty]
        private bool _isSaving;

        [ObservableProperty]
        private UnitLookupResponseModel? _selectedUnit;
        /// <summary>
        /// Holds the names of the EnumRawMaterialType members, in declaration order, as the choices
        /// for the type field.
        /// </summary>
        public List<string> RawMaterialTypes { get; } = Enum.GetNames<EnumRawMaterialType>().ToList();

        public RawMaterialFormViewModel()
        {
            // Resolves the API client from the application's service provider, so
            // App.Current.Services must be built before this form is created.
            _apiService = App.Current.Services.GetRequiredService<ApiService>();
            // The constructor returns before the units arrive. Any exception is caught inside
            // LoadUnitListAsync and shown through ErrorMessage.
            _ = LoadUnitListAsync();
        }

        public Action? CloseAction { get; set; }

        [RelayCommand]
        private async Task CreateRawMaterialAsync()
        {
            // Validation
            var validationContext = new ValidationContext(RawMaterial);
            // Passing true checks every validation attribute, not only Required. The individual
            // errors are discarded (null list) and replaced by one fixed message.
            var isValid = Validator.TryValidateObject(RawMaterial, validationContext, null, true);

            if (!isValid)
            {
                ErrorMessage = "ဖောင်တွင်ဖြည့်စွက်ထားသော အချက်အလက်များကို ပြန်လည်စစ်ဆေးပါ။";
                return;
            }

            IsSaving = true;
            ErrorMessage = string.Empty;

            try
            {
                var result = await _apiService.RawMaterialCreate(RawMaterial);

                // A null result or IsSuccess false keeps the form open. The server's message is
                // shown, or a fixed text when there is none.
                if (result != null && result.IsSuccess)
                {
                    // Tells any list registered with the weak messenger to reload before this form
                    // closes.
                    CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Send(new RefreshRawMaterialsMessage());
                    CloseAction?.Invoke();
                }
                else
                {
                    ErrorMessage = result?.Message ?? "ကုန်ကြမ်းအသစ် သိမ်းဆည်းခြင်း မအောင်မြင်ပါ။";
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
        private async Task UpdateRawMaterialAsync()
        {
            // Validation
            var validationContext = new ValidationContext(RawMaterial);
            var isValid = Validator.TryValidateObject(RawMaterial, validationContext, null, true);

            if (!isValid)
            {
                ErrorMessage = "ဖောင်တွင်ဖြည့်စွက်ထားသော အချက်အလက်များကို ပြန်လည်စစ်ဆေးပါ။";
                return;
            }

            IsSaving = true;
            ErrorMessage = string.Empty;

            try
            {
                var result = await _apiService.RawMaterialUpdate(RawMaterial);

                if (result != null && result.IsSuccess)
                {
                    CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Send(new RefreshRawMaterialsMessage());
                    CloseAction?.Invoke();
                }
                else
                {
                    ErrorMessage = result?.Message ?? "ကုန်ကြမ်းပြင်ဆင်မှု သိမ်းဆည်းခြင်း မအောင်မြင်ပါ။";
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
        private async Task DeleteRawMaterialAsync()
        {
            // Delete skips attribute validation but needs a stored record. An Id of zero or less
            // means there is nothing to delete, so no request is sent.
            if (RawMaterial == null || RawMaterial.Id <= 0)
            {
                ErrorMessage = "ဖျက်သိမ်းရန် ကုန်ကြမ်း ID ရှာမတွေ့ပါ။";
                return;
            }

            IsSaving = true;
            ErrorMessage = string.Empty;

            try
            {
                var result = await _apiService.RawMaterialDelete(RawMaterial.Id);

                if (result != null && result.IsSuccess)
                {
                    CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Send(new RefreshRawMaterialsMessage());
                    CloseAction?.Invoke();
                }
                else
                {
                    ErrorMessage = result?.Message ?? "ကုန်ကြမ်း ဖျက်သိမ်းခြင်း မအောင်မြင်ပါ။";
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
        /// <summary>
        /// Asks the API for the next serial code under the "RM" prefix and writes it into RmCode.
        /// On failure RmCode is left unchanged and only ErrorMessage is set.
        /// </summary>
        public async Task GetNextRawMaterialCode()
        {
            try
            {
                var result = await _apiService.GetNextSerialCode("RM");
                if (result != null && result.IsSuccess && result.Data != null)
                {
                    RawMaterial.RmCode = result.Data;
                }
                else
                {
                    ErrorMessage = result?.Message ?? "ကုဒ်အသစ်ရယူခြင်း မအောင်မြင်ပါ။";
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = $"ဒေတာဆွဲယူခြင်း မအောင်မြင်ပါ: {ex.Message}";
            }
        }

        public async Task LoadRawMaterialDataAsync(int rawMaterialId)
        {
            try
            {
                var result = await _apiService.GetRawMaterialById(rawMaterialId);
                if (result != null && result.IsSuccess && result.Data != null)
                {
                    // Copies the response fields into the existing RawMaterial. The unit is then
                    // reselected because UnitId may have changed.
                    result.Data.Adapt(RawMaterial);
                    SyncSelectedUnit();
                }
                else
                {
                    ErrorMessage = result?.Message ?? "အချက်အလက်များ ရှာမတွေ့ပါ။";
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = $"ဒေတာဆွဲယူခြင်း မအောင်မြင်ပါ: {ex.Message}";
            }
        }

        private async Task LoadUnitListAsync()
        {
            try
            {
                var result = await _apiService.GetProductUnitLookup();
                if (result != null && result.IsSuccess && result.Data != null)
                {
                    // Replaces the whole collection instead of adding items, so the view sees one
                    // UnitList change.
                    UnitList = new ObservableCollection<UnitLookupResponseModel>(result.Data);
                    SyncSelectedUnit();
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = $"ယူနစ်စာရင်း ဆွဲယူခြင်း မအောင်မြင်ပါ: {ex.Message}";
            }
        }

        [RelayCommand]
        private void Cancel()
        {
            // Closes without sending the refresh message, so lists stay as they were.
            CloseAction?.Invoke();
        }

        partial void OnSelectedUnitChanged(UnitLookupResponseModel? value)
        {
            // Writes the picked unit back into the model. Clearing the selection sets UnitId to
            // null.
            RawMaterial.UnitId = value?.Id;
        }

        private void SyncSelectedUnit()
        {
            // Does nothing until both the units and a UnitId exist; the later of the two loads
            // repeats the sync. For example, with UnitId 3 and a unit with Id 3 in the list, that
            // unit is selected. If there is no match, SelectedUnit becomes null, which also clears
            // UnitId, unless SelectedUnit was already null.
            if (UnitList.Any() && RawMaterial.UnitId.HasValue)
            {
                SelectedUnit = UnitList.FirstOrDefault(x => x.Id == RawMaterial.UnitId);
            }
        }
    }
}
