/*
 * Supplies the paged list of positions. The data list calls ServerReloadAsync with page settings,
 * which fetches a page through the API service and maps it into a PagedResult. A
 * RefreshPositionsMessage on the default messenger makes the grid reload from the server. Two
 * commands open modal add and edit dialogs over the desktop main window, each bound to a new form
 * view model.
 */
using Admin.App.Apis;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Domain.Features.MasterSetupFeatures.PositionFeatures;
using Microsoft.Extensions.DependencyInjection;
using SmartLedgerAPP.Features.Reusable.DataList;
using SmartLedgerAPP.ViewModels;
using Shared;
using Shared.Models;
using System;
using System.Threading.Tasks;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.PositionFeatures;

public partial class PositionMasterViewModel : ViewModelBase, IRecipient<RefreshPositionsMessage>
{
    private readonly ApiService _apiService;

    public DataListViewModel<PositionResponseModel> DataGrid { get; }

    private PositionListRequestModel PositionRequest { get; set; } = new PositionListRequestModel();

    public PositionMasterViewModel()
    {
        _apiService = App.Current.Services.GetRequiredService<ApiService>();

        // Registration is weak, so the messenger does not keep this view model alive.
        WeakReferenceMessenger.Default.Register(this);

        DataGrid = new DataListViewModel<PositionResponseModel>(ServerReloadAsync);
    }

    public void Receive(RefreshPositionsMessage message)
    {
        DataGrid.ReloadServerDataAsync();
    }

    private async Task<PagedResult<PositionResponseModel>> ServerReloadAsync(PageSettingModel pageSetting)
    {
        try
        {
            // The same request object is reused on every reload, and only its page settings are
            // replaced, so any other request fields persist between pages.
            PositionRequest.PageSetting = pageSetting;
            var response = await _apiService.PositionListPaginated(PositionRequest);
            if (response != null && response.IsSuccess && response.Data != null)
            {
                return new PagedResult<PositionResponseModel>()
                {
                    Items = response.Data.DataList,
                    TotalCount = response.Data.TotalCount
                };
            }
        }
        catch (Exception)
        {
        }

        // A null or unsuccessful response, a missing payload, or a caught exception all end here,
        // giving the grid an empty result instead of an error.
        return new PagedResult<PositionResponseModel>();
    }

    [RelayCommand]
    private async Task OpenAddDialogAsync()
    {
        var dialog = new PositionCreateView();
        var viewModel = new PositionFormViewModel();

        dialog.DataContext = viewModel;

        // The dialogs only appear under a classic desktop lifetime. Otherwise the command finishes
        // without showing anything.
        var lifetime = Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;

        if (lifetime is not null)
        {
            await dialog.ShowDialog(lifetime.MainWindow);
        }
    }
    [RelayCommand]
    private async Task OpenEditDialogAsync(PositionResponseModel clickedPosition)
    {
        if (clickedPosition == null)
           return;

        var dialog = new PositionEditView();
        var dialogViewModel = new PositionFormViewModel(); 

        // The position's data is loaded by Id and awaited before binding, so the edit view opens
        // already filled in.
        await dialogViewModel.LoadPositionDataAsync(clickedPosition.Id);

        dialog.DataContext = dialogViewModel;

        var lifetime = Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime;
        if (lifetime is not null)
            await dialog.ShowDialog(lifetime.MainWindow);

    }
}
