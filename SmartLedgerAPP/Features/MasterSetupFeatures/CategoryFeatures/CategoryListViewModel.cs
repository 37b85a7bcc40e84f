/*
 * Drives a server-paged category grid. The DataListViewModel calls ServerReloadAsync with page
 * settings, which are stored in a reused request before a page is fetched through ApiService.
 * Reloads come from tab refreshes or from RefreshCategoriesMessage broadcasts. The commands open
 * create and edit dialogs over the main window, each with a fresh form view model prepared before
 * the dialog is shown.
 */
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Domain.Features.MasterSetupFeatures.CategoryFeatures;
using SmartLedgerAPP.Features.Reusable.DataList;
using SmartLedgerAPP.ViewModels;
using Admin.App.Apis;
using Microsoft.Extensions.DependencyInjection;
using Shared;
using System;
using System.Linq;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.CategoryFeatures;

public partial class CategoryListViewModel : ViewModelBase, IRecipient<RefreshCategoriesMessage>, ITabRefreshable
{
    private readonly ApiService _apiService;
    public DataListViewModel<CategoryResponseModel> DataGrid { get; }
    /// <summary>
    /// This request is reused across reloads, so only PageSetting is replaced on each call and any
    /// other fields keep their values.
    /// </summary>
    private CategoryListRequestModel CategoryRequest { get; set; } = new CategoryListRequestModel();
    
    public CategoryListViewModel()
    {
        // Taken from the app's service container; GetRequiredService throws if ApiService is not
        // registered.
        _apiService = App.Current.Services.GetRequiredService<ApiService>();

        // Register for refresh messages from Form ViewModels
        WeakReferenceMessenger.Default.Register<RefreshCategoriesMessage>(this);

        // Initialize server-side paging
        DataGrid = new DataListViewModel<CategoryResponseModel>(ServerReloadAsync);
    }

    /// <summary>
    /// Handles refresh messages from Form ViewModels (after create/update/delete).
    /// </summary>
    public void Receive(RefreshCategoriesMessage message)
    {
        // Receive is synchronous, so the reload task is discarded and any exception it raises is
        // not observed here.
        _ = DataGrid.ReloadServerDataAsync();
    }

    /// <summary>
    /// Refreshes the category list from the server.
    /// </summary>
    public Task RefreshAsync()
    {
        return DataGrid.ReloadServerDataAsync();
    }

    private async Task<PagedResult<CategoryResponseModel>> ServerReloadAsync(PageSettingModel pageSetting)
    {
        // Any exception is swallowed, so the grid gets an empty page instead of an error.
        try
        {
            CategoryRequest.PageSetting = pageSetting;
            
            // Call API to fetch paginated data
            var result = await _apiService.CategoryListPaginated(CategoryRequest);
            
            // A null response, a failed flag or missing data all fall through to the empty result
            // below.
            if (result != null && result.IsSuccess && result.Data != null)
            {
                // Transform response into a paged result for the grid
                return new PagedResult<CategoryResponseModel>
                {
                    Items = result.Data.DataList,
                    TotalCount = result.Data.TotalCount
                };
            }
        }
        catch (Exception)
        {
        }
        
        // Return empty result on failure or cancellation
        return new PagedResult<CategoryResponseModel>();
    }

    /// <summary>
    /// The toolkit generates OpenAddDialogCommand from this method, dropping the Async suffix.
    /// </summary>
    [RelayCommand]
    private async Task OpenAddDialogAsync()
    {
        var dialog = new CategoryCreateView();
        var dialogViewModel = new CategoryFormViewModel();
        // The next code is fetched before the dialog appears so the form opens already filled in.
        await dialogViewModel.GetNextCategoryCode();
        dialog.DataContext = dialogViewModel;

        // ShowDialog needs an owner window, which exists only under a classic desktop lifetime;
        // under any other lifetime the dialog is never shown.
        if (Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
             await dialog.ShowDialog(desktop.MainWindow!);
        }
    }

    [RelayCommand]
    private async Task OpenEditDialogAsync(CategoryResponseModel? clickedCategory)
    {
        // The command can fire without a row, and then there is nothing to edit.
        if (clickedCategory == null) return;
        
        var dialog = new CategoryEditView();
        var dialogViewModel = new CategoryFormViewModel();
        // The record is loaded by Id before binding, so the form opens with its current values.
        await dialogViewModel.LoadCategoryDataAsync(clickedCategory.Id);
        dialog.DataContext = dialogViewModel;

        if (Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
             // Awaiting keeps the generated async command running until the dialog closes.
             await dialog.ShowDialog(desktop.MainWindow!);
        }
    }
}
