/*
 * Supplies a paged grid of purified water products loaded from the API and opens the add and edit
 * dialogs. The grid calls ServerReloadAsync with its page settings whenever it reloads. A reload
 * is triggered either by a RefreshPurifiedWaterProductsMessage from the messenger or by a tab
 * refresh. Each dialog's view model loads its data before the dialog is shown modally over the
 * main window.
 */
using Admin.App.Apis;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Domain.Features.MasterSetupFeatures.PurifiedWaterProductFeatures;
using Microsoft.Extensions.DependencyInjection;
using Shared;
using Shared.Models;
using SmartLedgerAPP.Features.Reusable.DataList;
using SmartLedgerAPP.ViewModels;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.PurifiedWaterProductFeatures;

/// <summary>
/// The message carries no data; receiving it only causes a grid reload.
/// </summary>
public record RefreshPurifiedWaterProductsMessage;

public partial class PurifiedWaterProductListViewModel : ViewModelBase, IRecipient<RefreshPurifiedWaterProductsMessage>, ITabRefreshable
{
    private readonly ApiService _apiService;

    public DataListViewModel<PurifiedWaterProductResponseModel> DataGrid { get; }
    /// <summary>
    /// The same request object is reused for every reload, and only PageSetting is overwritten, so
    /// any other fields stay unchanged between pages.
    /// </summary>
    private PurifiedWaterProductListRequestModel ProductRequest { get; set; } = new PurifiedWaterProductListRequestModel();
    public PurifiedWaterProductListViewModel()
    {
        _apiService = App.Current.Services.GetRequiredService<ApiService>();
        // Registration goes through the IRecipient implementation, so Receive is the handler.
        WeakReferenceMessenger.Default.Register(this);

        DataGrid = new(ServerReloadAsync);
    }

    /// <summary>
    /// The reload task is not awaited, so its completion and any error are not observed here.
    /// </summary>
    public void Receive(RefreshPurifiedWaterProductsMessage message) => DataGrid.ReloadServerDataAsync();

    public Task RefreshAsync() => DataGrid.ReloadServerDataAsync();

    /// <summary>
    /// Any exception, null response, failure flag or missing data yields an empty PagedResult, so
    /// the grid shows no rows instead of an error.
    /// </summary>
    private async Task<PagedResult<PurifiedWaterProductResponseModel>> ServerReloadAsync(PageSettingModel pageSetting)
    {
        try
        {
            ProductRequest.PageSetting = pageSetting;

            var response = await _apiService.PurifiedWaterProductListPaginated(ProductRequest);

            if (response != null && response.IsSuccess && response.Data is not null)
            {
                return new PagedResult<PurifiedWaterProductResponseModel>
                { Items = response.Data.DataList, TotalCount = response.Data.TotalCount };
            }
        }
        catch (Exception)

        { }

        return new PagedResult<PurifiedWaterProductResponseModel>();
    }


    [RelayCommand]
    private async Task OpenAddDialogAsync()
    {

        var dialog = new PurifiedWaterProductCreateView();

        var dialogViewModel = new PurifiedWaterProductFormViewModel();

        //load the next product code
        await dialogViewModel.GetNextProductCode();

        dialog.DataContext = dialogViewModel;

        // Outside a classic desktop lifetime the view model is prepared but no dialog appears.
        if (Avalonia.Application.Current?.ApplicationLifetime is Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime desktop)
        {
            await dialog.ShowDialog(desktop.MainWindow);
        }
    }


    [RelayCommand]
    private async Task OpenEditDialogAsync(PurifiedWaterProductResponseModel? clickedProduct)
    {
        // A null clicked row opens nothing.
        if (clickedProduct is null) { return; }

        var dialog = new PurifiedWaterProductEditView();

        var dialogViewModel = new PurifiedWaterProductFormViewModel();

        //load the product details
        await dialogViewModel.LoadProductDataAsync(clickedProduct.Id);

        dialog.DataContext = dialogViewModel;

        if (Avalonia.Application.Current?.ApplicationLifetime is Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime desktop)
        {
            await dialog.ShowDialog(desktop.MainWindow);
        }
    }

}
