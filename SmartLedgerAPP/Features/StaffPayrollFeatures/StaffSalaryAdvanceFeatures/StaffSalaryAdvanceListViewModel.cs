/*
 * Backs a paged list of staff salary advances: the grid calls ServerReloadAsync with its page
 * settings, which sends them to the API and turns the reply into one page of rows. The list
 * reloads when the tab loads or refreshes, when a refresh message arrives, and after an add or
 * edit dialog closes with true.
 */
using Admin.App.Apis;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures;
using SmartLedgerAPP.Features.Reusable.DataList;
using SmartLedgerAPP.ViewModels;
using Microsoft.Extensions.DependencyInjection;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Threading;
using Shared;
using Shared.Models;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures; 

/// <summary>
/// Empty message: sending it through the default messenger makes every registered list reload.
/// </summary>
public record RefreshStaffSalaryAdvancesMessage;

public partial class StaffSalaryAdvanceListViewModel : ViewModelBase, IRecipient<RefreshStaffSalaryAdvancesMessage>, ITabRefreshable
{
    private readonly ApiService _apiService;
    public DataListViewModel<StaffSalaryAdvanceResponseModel> DataGrid { get; }
    private StaffSalaryAdvanceListRequestModel Request { get; set; } = new();

    public StaffSalaryAdvanceListViewModel()
    {
        _apiService = App.Current.Services.GetRequiredService<ApiService>();

        // Weak registration, so the messenger does not keep this view model alive.
        WeakReferenceMessenger.Default.Register<RefreshStaffSalaryAdvancesMessage>(this);

        DataGrid = new DataListViewModel<StaffSalaryAdvanceResponseModel>(ServerReloadAsync);
    }

    public Task LoadDataAsync() => DataGrid.ReloadServerDataAsync();
    public Task RefreshAsync() => DataGrid.ReloadServerDataAsync();
    /// <summary>
    /// Posting the reload to the UI thread makes it run there, whichever thread sent the message.
    /// </summary>
    public void Receive(RefreshStaffSalaryAdvancesMessage message) =>
        Dispatcher.UIThread.Post(async void () => await DataGrid.ReloadServerDataAsync());

    private async Task<PagedResult<StaffSalaryAdvanceResponseModel>> ServerReloadAsync(PageSettingModel pageSetting)
    {
        try
        {
            // Only the page settings change on each reload; the rest of the request stays the same
            // between calls.
            Request.PageSetting = pageSetting;
            var response = await _apiService.StaffSalaryAdvanceListPaginated(Request);

            // A failed reply, a reply with no data, or an exception gives an empty page instead of
            // an error.
            if (response is { IsSuccess: true, Data: not null })
            {
                return new PagedResult<StaffSalaryAdvanceResponseModel>
                {
                    Items = response.Data.DataList,
                    TotalCount = response.Data.TotalCount
                };
            }
        }
        catch (Exception)
        {
        }

        return new PagedResult<StaffSalaryAdvanceResponseModel>();
    }

    [RelayCommand]
    private async Task OpenAddDialogAsync()
    {
        var dialog = new StaffSalaryAdvanceCreateView
        {
            DataContext = new StaffSalaryAdvanceFormViewModel()
        };

        // The dialog opens only in a desktop lifetime that has a main window; otherwise the
        // command does nothing.
        if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime { MainWindow: { } owner })
        {
            var result = await dialog.ShowDialog<bool>(owner);
            if (result)
            {
                // The list reloads only when the dialog returns true.
                await Dispatcher.UIThread.InvokeAsync(DataGrid.ReloadServerDataAsync);
            }
        }
    }

    [RelayCommand]
    private async Task OpenEditDialogAsync(StaffSalaryAdvanceResponseModel? clickedAdvance)
    {
        if (clickedAdvance == null) return;

        var dialog = new StaffSalaryAdvanceEditView();
        var vm = new StaffSalaryAdvanceFormViewModel();
        // The advance is loaded by Id before the dialog opens, so the form shows it already filled
        // in.
        await vm.LoadAdvanceDataAsync(clickedAdvance.Id);
        dialog.DataContext = vm;

        if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime { MainWindow: { } owner })
        {
            var result = await dialog.ShowDialog<bool>(owner);
            if (result)
            {
                await Dispatcher.UIThread.InvokeAsync(DataGrid.ReloadServerDataAsync);
            }
        }
    }
}
