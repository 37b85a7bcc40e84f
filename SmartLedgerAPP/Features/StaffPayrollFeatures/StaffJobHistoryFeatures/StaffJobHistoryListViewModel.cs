using Admin.App.Apis;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Shared;
using SmartLedgerAPP.Features.Reusable.DataList;
using SmartLedgerAPP.ViewModels;
using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Threading;
using Microsoft.Extensions.Logging;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;

// Message record
public record RefreshStaffJobHistoriesMessage;

public partial class StaffJobHistoryListViewModel : ViewModelBase,
    IRecipient<RefreshStaffJobHistoriesMessage>, ITabRefreshable
{
    private readonly ApiService _apiService;
    public DataListViewModel<StaffJobHistoryResponseModel> DataGrid { get; }
    private StaffJobHistoryListRequestModel Request { get; set; } = new();

    public StaffJobHistoryListViewModel()
    {
        _apiService = App.Current.Services.GetRequiredService<ApiService>();
        // Register for refresh messages
        WeakReferenceMessenger.Default.Register(this);

        // The grid calls back into ServerReloadAsync for every page request.
        DataGrid =
            new
            DataListViewModel<StaffJobHistoryResponseModel>(ServerReloadAsync);
    }

    public Task LoadDataAsync() => DataGrid.ReloadServerDataAsync();

    // Implementation of ITabRefreshable
    public Task RefreshAsync() => DataGrid.ReloadServerDataAsync();

    // Handle refresh messages
    public void Receive(RefreshStaffJobHistoriesMessage message)
    {
        // Messages can arrive on any thread, so the reload is posted to the UI thread; Post does
        // not wait for it to finish.
        Dispatcher.UIThread.Post(async () => await DataGrid.ReloadServerDataAsync());
    }

    private async Task<PagedResult<StaffJobHistoryResponseModel>> ServerReloadAsync
    (
        PageSettingModel pageSetting
    )
    {
        try
        {
            // Request is one shared instance, so each reload overwrites its PageSetting; the
            // grid's current page and size are what get sent.
            Request.PageSetting = pageSetting;
            var res = await _apiService
                .StaffJobHistoryListPaginated(Request);

            // Only a successful response carrying data fills the grid; a failed call or null Data
            // falls through to an empty result.
            if (res is { IsSuccess: true, Data: not null })
            {
                return new PagedResult<StaffJobHistoryResponseModel>
                {
                    Items = res.Data.DataList,
                    TotalCount = res.Data.TotalCount
                };
            }
        }
        catch (Exception)
        {
        }

        // Any exception or unsuccessful response ends here, so the grid shows an empty page rather
        // than surfacing the error.
        return new PagedResult<StaffJobHistoryResponseModel>();
    }

    [RelayCommand]
    private async Task OpenAddDialogAsync()
    {
        // 1. Initialize the Dialog and its VM
        var dialog = new StaffJobHistoryCreateView();
        // A fresh form view model per dialog keeps no state between adds.
        dialog.DataContext = new StaffJobHistoryFormViewModel();

        // 2. Get the MainWindow (required for ShowDialog in Avalonia)
        if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime
                desktop &&
            desktop.MainWindow is {} mainWindow)
        {
            // 3. Show as a Modal Dialog
            // The awaited ShowDialog completes when the window closes
            bool dialogResult = await dialog.ShowDialog<bool>(mainWindow);

            // 4. React after the dialog has closed
            if (dialogResult)
                // Refresh data here after successful save
                await Dispatcher.UIThread.InvokeAsync(DataGrid.ReloadServerDataAsync);
        }
        
    }

     [RelayCommand]
    private async Task OpenEditDialogAsync(StaffJobHistoryResponseModel? clickedRecord)
    {
        // A null row means nothing was clicked, so no dialog opens.
        if (clickedRecord == null) return;

        // 1. Initialize the Dialog and its VM
        var dialog = new StaffJobHistoryEditView();
        var vm = new StaffJobHistoryFormViewModel();
        // The record is loaded before the dialog opens, so the edit form starts already populated.
        await vm.LoadRecordDataAsync(clickedRecord.Id);
        dialog.DataContext = vm;


        // 2. Get the MainWindow (required for ShowDialog in Avalonia)
        if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime
                desktop &&
            desktop.MainWindow is {} mainWindow)
        {
            // 3. Show as a Modal Dialog
            // The awaited ShowDialog completes when the window closes
            bool dialogResult = await dialog.ShowDialog<bool>(mainWindow);

            // 4. React after the dialog has closed
            if (dialogResult)
                // Refresh data here after successful save
                await Dispatcher.UIThread.InvokeAsync(DataGrid.ReloadServerDataAsync);
        }
    }
}
