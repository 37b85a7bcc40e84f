using Admin.App.Apis;
using Avalonia.Controls.ApplicationLifetimes;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Domain.Features.MasterSetupFeatures.ProductUnitFeatures;
using Microsoft.Extensions.DependencyInjection;
using Shared;
using SmartLedgerAPP.Features.Reusable.DataList;
using SmartLedgerAPP.ViewModels;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.ProductUnitFeatures
{
    // This record acts as a simple signal to tell the ListView to refresh
    public record RefreshProductUnitsMessage;
    public partial class ProductUnitListViewModel : ViewModelBase, IRecipient<RefreshProductUnitsMessage>, ITabRefreshable
    {
        private readonly ApiService _apiService;
        public DataListViewModel<ProductUnitResponseModel> DataGrid { get; }
        private ProductUnitListRequestModel UnitRequest { get; set; } = new ProductUnitListRequestModel();
        public ProductUnitListViewModel()
        {
            _apiService = App.Current.Services.GetRequiredService<ApiService>();
            // Tell the messenger that this ViewModel wants to listen for the signal
            WeakReferenceMessenger.Default.Register<RefreshProductUnitsMessage>(this);
            DataGrid = new(ServerReloadAsync);
        }
        // This method runs automatically when the refresh signal is sent
        public void Receive(RefreshProductUnitsMessage message)
        {
            // Reload the data
            DataGrid.ReloadServerDataAsync();
        }
        /// <summary>
        /// Tab refreshes reuse the grid's reload, which calls ServerReloadAsync with the grid's
        /// current page settings.
        /// </summary>
        public Task RefreshAsync()
        {
            // Return the existing reload method!
            return DataGrid.ReloadServerDataAsync();
        }

        #region Data Load

        private async Task<PagedResult<ProductUnitResponseModel>> ServerReloadAsync(
            PageSettingModel pageSetting)
        {
            try
            {
                // The same request object is reused, so only the page settings change between
                // loads and any other fields carried on it persist.
                UnitRequest.PageSetting = pageSetting;
                var apiResult = await _apiService.ProductUnitListPaginated(UnitRequest);
                if (apiResult is not null && apiResult.IsSuccess && apiResult.Data is not null)
                {
                    return new PagedResult<ProductUnitResponseModel>
                    {
                        Items = apiResult.Data.DataList,
                        TotalCount = apiResult.Data.TotalCount
                    };
                }
            }
            catch (Exception)
            {
            }

            // Any thrown error or unsuccessful or empty API result ends here, so the grid shows an
            // empty default page instead of an error.
            return new PagedResult<ProductUnitResponseModel>();
        }
        #endregion Data Load

        #region Command
        [RelayCommand]
        private async Task OpenAddDialogAsync()
        {
            // 1. Create the visual dialog
            var dialog = new ProductUnitCreateView();
            // 2. Create a fresh ViewModel specifically for this new dialog
            var dialogViewModel = new ProductUnitFormViewModel();
            // The next code is fetched before the dialog appears, so the form opens already filled
            // in.
            await dialogViewModel.GetNextUnitCode();
            dialog.DataContext = dialogViewModel;
            // 3. Show it as a floating window
            if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                // ShowDialog is awaited, so this command stays running until the dialog closes;
                // outside a classic desktop lifetime no dialog is shown at all.
                await dialog.ShowDialog(desktop.MainWindow);
            }
        }
        [RelayCommand]
        private async Task OpenEditDialogAsync(ProductUnitResponseModel clickedUnit)
        {
            // A null selection opens no dialog.
            if (clickedUnit == null) return;

            // 1. Create the visual dialog
            var dialog = new ProductUnitEditView();
            // 2. Create a fresh ViewModel specifically for this new dialog
            var dialogViewModel = new ProductUnitFormViewModel();
            // Load the unit data
            // The unit is loaded by id before the DataContext is set, so the dialog never shows a
            // blank form first.
            await dialogViewModel.LoadUnitDataAsync(clickedUnit.Id);
            dialog.DataContext = dialogViewModel;
            // 3. Show it as a floating window
            if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                await dialog.ShowDialog(desktop.MainWindow);
            }
        }
        #endregion Command
    }
}
