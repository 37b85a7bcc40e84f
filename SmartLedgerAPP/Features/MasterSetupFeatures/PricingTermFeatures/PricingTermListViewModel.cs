/*
 * Drives a paged list of pricing terms whose data grid pulls each page through a server-reload
 * callback. That callback copies the grid's page settings into one reused request, calls the API
 * and turns the reply into a paged result. Reloads come from the grid itself, from tab refresh and
 * from a RefreshPricingTermsMessage on the default weak-reference messenger. Two commands open
 * modal create and edit dialogs over the main desktop window, each with a fresh form view model.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Admin.App.Apis;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

using Domain.Features.MasterSetupFeatures.PricingTermFeatures;

using Microsoft.Extensions.DependencyInjection;

using Shared;

using SmartLedgerAPP.Features.Reusable.DataList;
using SmartLedgerAPP.ViewModels;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.PricingTermFeatures;

/// <summary>
/// Carries no data; publishing it on the default messenger reloads registered lists.
/// </summary>
public record RefreshPricingTermsMessage;

public partial class PricingTermListViewModel : ViewModelBase, IRecipient<RefreshPricingTermsMessage>, ITabRefreshable
{
    private readonly ApiService _apiService;

    public DataListViewModel<PricingTermResponseModel> DataGrid { get; }
    /// <summary>
    /// One request is kept across reloads and only its PageSetting is overwritten per call, so its
    /// other fields persist.
    /// </summary>
    private PricingTermListRequestModel PricingTermRequest { get; set; } = new();

    public PricingTermListViewModel()
    {
        _apiService = App.Current.Services.GetRequiredService<ApiService>();
        WeakReferenceMessenger.Default.Register<RefreshPricingTermsMessage>(this);
        DataGrid = new DataListViewModel<PricingTermResponseModel>(ServerReloadAsync);
    }

    public void Receive(RefreshPricingTermsMessage message)
    {
        // Receive is synchronous, so the reload task is discarded rather than awaited.
        _ = DataGrid.ReloadServerDataAsync();
    }

    public Task RefreshAsync() => DataGrid.ReloadServerDataAsync();

    private async Task<PagedResult<PricingTermResponseModel>> ServerReloadAsync(PageSettingModel pageSetting)
    {
        try
        {
            PricingTermRequest.PageSetting = pageSetting;

            var response = await _apiService.PricingTermListPaginated(PricingTermRequest);

            if (response != null && response.IsSuccess && response.Data != null)
            {
                var paging = response.Data;
                return new PagedResult<PricingTermResponseModel>
                {
                    Items = paging.DataList ?? new List<PricingTermResponseModel>(),
                    TotalCount = paging.TotalCount
                };
            }
        }
        catch (Exception) { }

        // Reached on an exception, a null or unsuccessful response, or null Data.
        return new PagedResult<PricingTermResponseModel>();
    }

    [RelayCommand]
    private async Task OpenAddDialogAsync()
    {
        var dialog = new PricingTermCreateView();
        var dialogViewModel = new PricingTermFormViewModel();
        dialog.DataContext = dialogViewModel;

        // Without a classic desktop lifetime the dialog is not shown and the command just
        // completes.
        if (Avalonia.Application.Current?.ApplicationLifetime is Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime desktop)
        {
            await dialog.ShowDialog(desktop.MainWindow!);
        }
    }

    [RelayCommand]
    private async Task OpenEditDialogAsync(PricingTermResponseModel clickedItem)
    {
        // A null clicked row is ignored.
        if (clickedItem == null) return;

        var dialog = new PricingTermEditView();
        var dialogViewModel = new PricingTermFormViewModel();

        // The item's data is loaded before the form becomes the dialog's DataContext and before
        // the dialog opens.
        await dialogViewModel.LoadPricingTermDataAsync(clickedItem.Id);
        dialog.DataContext = dialogViewModel;

        if (Avalonia.Application.Current?.ApplicationLifetime is Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime desktop)
        {
            await dialog.ShowDialog(desktop.MainWindow!);
        }
    }
}
