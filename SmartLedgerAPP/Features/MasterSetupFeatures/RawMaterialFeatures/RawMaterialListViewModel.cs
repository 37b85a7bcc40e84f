/*
 * Shows a paged grid of raw materials, fetching each page from the API through a callback the grid
 * calls with its page settings. The grid reloads when a RefreshRawMaterialsMessage arrives on the
 * default weak-reference messenger, or when the tab calls RefreshAsync. Two commands open modal
 * create and edit dialogs over the main window. Each dialog's form view model is prepared before
 * it becomes the dialog's data context.
 */
using Admin.App.Apis;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Domain.Features.MasterSetupFeatures.RawMaterialFeatures;
using SmartLedgerAPP.Features.Reusable.DataList;
using SmartLedgerAPP.ViewModels;
using Shared;
using Shared.Models;
using System;
using System.Threading.Tasks;
using Avalonia.Controls.ApplicationLifetimes;
using Microsoft.Extensions.DependencyInjection;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.RawMaterialFeatures;

public partial class RawMaterialListViewModel : ViewModelBase, IRecipient<RefreshRawMaterialsMessage>, ITabRefreshable
{

    public DataListViewModel<RawMaterialResponseModel> DataGrid { get; }
    private readonly ApiService _apiService;
    /// <summary>
    /// One request object is reused for every page; only PageSetting is overwritten per call, so
    /// any other criteria set on it carry over between reloads.
    /// </summary>
    private RawMaterialListRequestModel RawMaterialRequest { get; set; } = new();

    public RawMaterialListViewModel()
    {
        _apiService = App.Current.Services.GetRequiredService<ApiService>();

        // فعال سازی جهت مصرف ، مشخص شدن گیرنده پیام یا ایجاد رفرش روی مواد اولیه
        WeakReferenceMessenger.Default.Register(this);

        // ServerReloadAsync is handed to the grid as its loader: it receives page settings and
        // returns the items with a total count.
        DataGrid = new DataListViewModel<RawMaterialResponseModel>(
            ServerReloadAsync);
    }

    /// <summary>
    /// ریفرش کردن لیست مواد اولیه
    /// </summary>
    /// <param name="message"></param>
    public void Receive(RefreshRawMaterialsMessage message)
    {
        // Receive returns void, so the reload is started without being awaited.
        _ = DataGrid.ReloadServerDataAsync();
    }

    /// <summary>
    /// بازنشانی و بارگذاری مجدد داده‌های گرید
    /// </summary>
    public Task RefreshAsync()
    {
        return DataGrid.ReloadServerDataAsync();
    }

    #region Load Data
    private async Task<PagedResult<RawMaterialResponseModel>> ServerReloadAsync(PageSettingModel pageSetting)
    {
        try
        {
            RawMaterialRequest.PageSetting = pageSetting;

            var result = await _apiService.RawMaterialListPaginated(RawMaterialRequest);

            // A null, failed or data-less response falls through to an empty result, as does any
            // exception below, so the grid always receives a page object.
            if (result is not null && result.IsSuccess && result.Data is not null)
            {
                return new PagedResult<RawMaterialResponseModel>
                {
                    Items = result.Data.DataList,
                    TotalCount = result.Data.TotalCount
                };
            }

            return new PagedResult<RawMaterialResponseModel>();
        }
        catch (Exception)
        {
            return new PagedResult<RawMaterialResponseModel>();
        }

    }
    #endregion

    #region Dialog Actions
    /// <summary>
    /// باز کردن دیالوگ ایجاد
    /// </summary>
    [RelayCommand]
    private async Task OpenAddDialogAsync()
    {
        var dialog = new RawMaterialCreateView();

        var dialogViewModel = new RawMaterialFormViewModel();
         // The next code is awaited before the data context is set, so the form is filled in when
         // the dialog appears.
         await dialogViewModel.GetNextRawMaterialCode();
        dialog.DataContext = dialogViewModel;

        // باز کردن دیالوگ
        if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            await dialog.ShowDialog(desktop.MainWindow!);
        }
    }

    /// <summary>
    /// باز کردن دیالوگ ویرایش
    /// </summary>
    [RelayCommand]
    private async Task OpenEditDialogAsync(RawMaterialResponseModel? clickedRawMaterial)
    {
        // Invoking the command with no row selected does nothing.
        if (clickedRawMaterial == null)
        {
            return;
        }

        var dialog = new RawMaterialEditView();

        var dialogViewModel = new RawMaterialFormViewModel();
        // As with the create dialog, the record is loaded by its Id before binding.
        await dialogViewModel.LoadRawMaterialDataAsync(clickedRawMaterial.Id);
        dialog.DataContext = dialogViewModel;

        if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            await dialog.ShowDialog(desktop.MainWindow!);
        }
    }
    #endregion
}
