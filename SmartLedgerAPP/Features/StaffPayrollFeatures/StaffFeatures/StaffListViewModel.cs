/*
 * Shows a paged staff list and opens add, edit and job-history dialogs over it. The grid calls
 * ServerReloadAsync for each page. That method fills the shared StaffRequest, calls the API and
 * turns the reply into a PagedResult. A RefreshStaffMessage from anywhere in the app, or a dialog
 * closing, starts the same grid reload.
 */
using Admin.App.Apis;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Domain.Features.StaffPayrollFeatures.StaffFeatures;
using Microsoft.Extensions.DependencyInjection;
using Shared;
using SmartLedgerAPP.Features.Reusable.DataList;
using SmartLedgerAPP.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;
using SmartLedgerAPP.ViewModels;
using System;
using System.Threading.Tasks;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.StaffFeatures;

/// <summary>
/// Carries no data; sending it through WeakReferenceMessenger.Default makes every registered list
/// reload.
/// </summary>
public record RefreshStaffMessage;

public partial class StaffListViewModel : ViewModelBase, IRecipient<RefreshStaffMessage>, ITabRefreshable
{
    private readonly ApiService _apiService;
    public DataListViewModel<StaffResponseModel> DataGrid { get; }
    /// <summary>
    /// Reused across reloads; only PageSetting and IncludeDeleted are overwritten each time, so any
    /// other request fields keep their values between pages.
    /// </summary>
    private StaffListRequestModel StaffRequest { get; set; } = new();

    public StaffListViewModel()
    {
        // 在建構子中安全取得服務
        _apiService = App.Current.Services.GetRequiredService<ApiService>();

        // The messenger holds only a weak reference, so this registration does not keep the view
        // model alive.
        WeakReferenceMessenger.Default.Register<RefreshStaffMessage>(this);

        // 在建構函式中將方法賦值進去
        DataGrid = new DataListViewModel<StaffResponseModel>(ServerReloadAsync);
    }

    public void Receive(RefreshStaffMessage message)
    {
        // 1. 儲存人員或雙擊後，將刷新邏輯推入 UI 執行緒的任務佇列
        Dispatcher.UIThread.Post(async () =>
        {
            // 2. 執行重新抓取
            // 這裡會去抓取 ServerReloadAsync 裡面最新的資料
            await DataGrid.ReloadServerDataAsync();
        });
    }

    public Task LoadDataAsync()
    {
        // InvokeAsync runs the reload on the UI thread even when called from a background thread,
        // whereas RefreshAsync reloads on the caller's thread.
        return Dispatcher.UIThread.InvokeAsync(DataGrid.ReloadServerDataAsync);
    }

    public Task RefreshAsync()
    {
        return DataGrid.ReloadServerDataAsync();
    }

    // 在 ViewModel 中實作一個方法，接收來自元件的分頁參數並打 API
    private async Task<PagedResult<StaffResponseModel>> ServerReloadAsync(PageSettingModel pageSetting)
    {
        try
        {
            // The page settings come from the grid for the page it is asking for.
            StaffRequest.PageSetting = pageSetting;
            StaffRequest.IncludeDeleted = false;

            var result = await _apiService.StaffListPaginated(StaffRequest);
            // A null reply, a failed call or missing Data all fall through to the empty result
            // below.
            if (result?.IsSuccess == true && result.Data != null)
            {
                return new PagedResult<StaffResponseModel>
                {
                    Items = result.Data.DataList,
                    TotalCount = result.Data.TotalCount
                };
            }
        }
        catch (Exception)
        {
        }

        // Exceptions are swallowed above, so a failed load hands the grid a default PagedResult
        // rather than throwing.
        return new PagedResult<StaffResponseModel>();
    }

    //Dialog 逻辑
    [RelayCommand]
    private async Task OpenAddDialogAsync()
    {
        var dialog = new StaffCreateView();

        var viewModel = new StaffFormViewModel();
        // Awaited before the DataContext is set, so the next staff code is already loaded when the
        // dialog opens.
        await viewModel.GetNextStaffCode();

        dialog.DataContext = viewModel;

        // Outside a classic desktop lifetime, or with no main window, the dialog is never shown
        // and nothing reloads.
        if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime lifetime &&
            lifetime.MainWindow is { } mainWindow)
        {
            // Closing the dialog without a result yields false, so only a dialog that closes with
            // true triggers a reload.
            var result = await dialog.ShowDialog<bool>(mainWindow);

            if (result == true)
            {
                await Dispatcher.UIThread.InvokeAsync(DataGrid.ReloadServerDataAsync);
            }
        }
    }

    [RelayCommand]
    private async Task OpenEditDialogAsync(StaffResponseModel? clickedStaff)
    {
        if (clickedStaff is null)
        {
            return;
        }

        var dialog = new StaffEditView();

        var viewModel = new StaffFormViewModel();
        // Loads the full record by Id rather than copying fields from the clicked row.
        await viewModel.LoadStaffDataAsync(clickedStaff.Id);

        dialog.DataContext = viewModel;

        if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime lifetime &&
            lifetime.MainWindow is { } mainWindow)
        {
            var result = await dialog.ShowDialog<bool>(mainWindow);

            if (result == true)
            {
                await Dispatcher.UIThread.InvokeAsync(DataGrid.ReloadServerDataAsync);
            }
        }
    }

    /// <summary>
    /// Job History Detail Dialog
    /// </summary>
    [RelayCommand]
    private async Task OpenDetailHistoryAsync(StaffResponseModel? clickedStaff)
    {
        if (clickedStaff is null) return;

        var dialog = new EmployeeDetailHistoryWindow();
        var viewModel = new EmployeeDetailHistoryViewModel(clickedStaff);
        dialog.DataContext = viewModel;

        if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime lifetime &&
            lifetime.MainWindow is { } mainWindow)
        {
            await dialog.ShowDialog(mainWindow);
            // This dialog returns no result, so the list reloads every time it closes.
            await Dispatcher.UIThread.InvokeAsync(DataGrid.ReloadServerDataAsync);
        }
    }
}
