/*
 * Shows one staff member's paged job history and lets the user add a record through a modal
 * dialog. The grid calls ServerReloadAsync for each page. That method writes the page settings and
 * EmployeeId into the shared Request and queries the API. After a page loads, the first row's
 * position replaces CurrentPosition on the UI thread, and that value seeds the add dialog.
 * LoadEmployeeHistoryAsync switches to another employee before reloading, while LoadHistoryAsync
 * reloads for the current one.
 */
using System;
using System.Threading.Tasks;
using Admin.App.Apis;
using Avalonia.Controls.ApplicationLifetimes;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Domain.Features.StaffPayrollFeatures.StaffFeatures;
using Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;
using Microsoft.Extensions.DependencyInjection;
using SmartLedgerAPP.Features.Reusable.DataList;
using SmartLedgerAPP.ViewModels;
using Avalonia.Threading;
using Shared;
using Shared.Models;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;

public partial class EmployeeDetailHistoryViewModel : ViewModelBase
{
    private readonly ApiService _apiService;

    public DataListViewModel<StaffJobHistoryResponseModel> DataGrid { get; }
    
    /// <summary>
    /// Reused across reloads; ServerReloadAsync overwrites its page settings, deleted flag and
    /// staff id every time.
    /// </summary>
    private StaffJobHistoryListRequestModel Request { get; set; } = new();

    [ObservableProperty] private int _employeeId;
    [ObservableProperty] private string _staffCode = string.Empty;
    [ObservableProperty] private string _staffName = string.Empty;
    [ObservableProperty] private string _currentPosition = string.Empty;

    public EmployeeDetailHistoryViewModel()
    {
        _apiService = App.Current.Services.GetRequiredService<ApiService>();
        DataGrid = new DataListViewModel<StaffJobHistoryResponseModel>(ServerReloadAsync);
    }

    /// <summary>
    /// This constructor does not chain to the parameterless one, so it must resolve the service and
    /// build the grid itself before any reload.
    /// </summary>
    public EmployeeDetailHistoryViewModel(StaffResponseModel staff)
    {
        _apiService = App.Current.Services.GetRequiredService<ApiService>();
        EmployeeId = staff.Id;
        StaffCode = staff.StaffCode;
        StaffName = staff.Name;
        CurrentPosition = staff.Position ?? string.Empty;

        Request.StaffId = staff.Id;
        DataGrid = new DataListViewModel<StaffJobHistoryResponseModel>(ServerReloadAsync);
    }

    public Task LoadHistoryAsync()
    {
        // Runs the reload through the UI thread's dispatcher, so callers on other threads can
        // start it.
        return Dispatcher.UIThread.InvokeAsync(DataGrid.ReloadServerDataAsync);
    }

    public async Task LoadEmployeeHistoryAsync(int employeeId)
    {
        // EmployeeId must change because ServerReloadAsync reads it. The code, name and position
        // shown stay as they were.
        EmployeeId = employeeId;
        Request.StaffId = employeeId;
        await DataGrid.ReloadServerDataAsync();
    }

    /// <summary>
    /// Adds a record for this employee, starting from the current position; the list reloads after a
    /// save, so the new record shows at the top.
    /// </summary>
    [RelayCommand]
    private async Task OpenAddDialogAsync()
    {
        var dialog = new AddEmployeeRecordDialog
        {
            DataContext = new AddEmployeeRecordViewModel(EmployeeId, StaffCode, StaffName, CurrentPosition)
        };

        // This window is itself a dialog, so it owns the new one.
        if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime lifetime &&
            lifetime.Windows.FirstOrDefault(w => w.DataContext == this) is { } owner &&
            await dialog.ShowDialog<bool>(owner))
        {
            // Runs only when the dialog closes with true. If no open window has this view model as
            // its DataContext, the dialog is never shown.
            await DataGrid.ReloadServerDataAsync();
        }
    }

    private async Task<PagedResult<StaffJobHistoryResponseModel>> ServerReloadAsync(PageSettingModel pageSetting)
    {
        try
        {
            Request.PageSetting = pageSetting;
            // Deleted history records are left out of every page.
            Request.IncludeDeleted = false;
            Request.StaffId = EmployeeId;

            var paginated = await _apiService.StaffJobHistoryListPaginated(Request);
            
            if (paginated != null && paginated.IsSuccess && paginated.Data != null)
            {
                if (paginated.Data.DataList.Count > 0)
                {
                    // The first row is taken as the latest record, so this depends on the order
                    // the server returns. An empty Position leaves CurrentPosition as it was.
                    // Posting the update keeps the property change on the UI thread.
                    var latestRecord = paginated.Data.DataList[0];
                    Dispatcher.UIThread.Post(() =>
                    {
                        if (!string.IsNullOrEmpty(latestRecord.Position))
                        {
                            CurrentPosition = latestRecord.Position;
                        }
                    });
                }

                return new PagedResult<StaffJobHistoryResponseModel>
                {
                    Items = paginated.Data.DataList,
                    TotalCount = paginated.Data.TotalCount
                };
            }
        }
        catch (Exception)
        {
        }

        // A null response, an unsuccessful one, missing data or any exception all end here with an
        // empty result, so the grid shows no rows.
        return new PagedResult<StaffJobHistoryResponseModel>();
    }
}
