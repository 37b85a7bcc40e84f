/*
 * Drives a paged township grid in an Avalonia desktop app. The grid pulls each page through
 * ServerReloadAsync, which puts the page setting on a shared request, calls the API and turns any
 * failure into an empty page. A RefreshTownshipListMessage or a tab refresh starts a server reload
 * of the grid. Commands open modal add and edit dialogs whose form view model is loaded before
 * display.
 */
using System;
using System.Threading.Tasks;
using SmartLedgerAPP.Features.Reusable.DataList;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.Input;
using Domain.Features.MasterSetupFeatures.TownshipListFeatures;
using Shared;
using Shared.Models;
using CommunityToolkit.Mvvm.Messaging;
using Admin.App.Apis;
using Microsoft.Extensions.DependencyInjection;
using SmartLedgerAPP.ViewModels;
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace SmartLedgerAPP.Features.TownshipListFeatures;

/// <summary>
/// Carries no data; receiving it only triggers a reload.
/// </summary>
public record RefreshTownshipListMessage;

public partial class TownshipListListViewModel : ViewModelBase, IRecipient<RefreshTownshipListMessage>, ITabRefreshable
{
    /// <summary>
    /// The same request object is reused on every reload; only PageSetting is replaced each time.
    /// </summary>
    private TownshipListListRequestModel TownshipListRequest { get; set; } = new();
    private readonly ApiService _apiService;
    public DataListViewModel<TownshipListResponseModel> DataGrid { get; }

    public TownshipListListViewModel()
    {
        _apiService = App.Current.Services.GetRequiredService<ApiService>();
        // The default weak-reference messenger does not keep this view model alive through this
        // registration.
        WeakReferenceMessenger.Default.Register(this);
        DataGrid = new DataListViewModel<TownshipListResponseModel>((pageSetting => ServerReloadAsync(pageSetting)));
    }
    
    public void Receive(RefreshTownshipListMessage message)
    {
        // Not awaited, so the handler returns before the reload completes.
        DataGrid.ReloadServerDataAsync();
    }

    public Task RefreshAsync()
    {
        return DataGrid.ReloadServerDataAsync();
    }
    
    private async Task<PagedResult<TownshipListResponseModel>> ServerReloadAsync(PageSettingModel pageSetting)
    {
        try
        {
            TownshipListRequest.PageSetting = pageSetting;
            Result<PagingResponse<TownshipListResponseModel>>? result = await _apiService.TownshipListListPaginated(TownshipListRequest);

            if (result is { IsSuccess: true, Data: not null })
            {
                return new PagedResult<TownshipListResponseModel>
                {
                    Items = result.Data.DataList ?? [],
                    TotalCount = result.Data.TotalCount
                };
            }
        }
        catch (Exception)
        {
            // ignored
        }

        // Reached on failure, null Data or an exception, giving the grid an empty page instead of
        // an error.
        return new PagedResult<TownshipListResponseModel>();
    }
    
    [RelayCommand]
    private async Task OpenAddDialogAsync()
    {
        var dialog = new TownshipListCreateView();
        var dialogViewModel = new TownshipListFormViewModel();
        // Awaited before DataContext is set, so the dialog binds to a view model that already
        // holds the code.
        await dialogViewModel.GetNextVillageCodeAsync();
        dialog.DataContext = dialogViewModel;
        
        if (Avalonia.Application.Current?.ApplicationLifetime is Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime desktop)
        {
            // Awaiting keeps the command running until the dialog closes; without a classic
            // desktop lifetime no dialog appears.
            await dialog.ShowDialog(desktop.MainWindow!);
        }
    }
    
    [RelayCommand]
    private async Task OpenEditDialogAsync(TownshipListResponseModel? clickedItem)
    {
        if(clickedItem == null)
        {
            return;
        }
        
        var dialog = new TownshipListEditView();
        var dialogViewModel = new TownshipListFormViewModel();
        
        // Load data first (async), then pass to dialog
        await dialogViewModel.LoadTownshipListDataAsync(clickedItem.Id);
        
        // Set DataContext - data is already loaded
        dialog.DataContext = dialogViewModel;
        
        if (Avalonia.Application.Current?.ApplicationLifetime is Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime desktop)
        {
            await dialog.ShowDialog(desktop.MainWindow!);
        }
    }
}
