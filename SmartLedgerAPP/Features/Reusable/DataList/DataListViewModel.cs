using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Shared;

namespace SmartLedgerAPP.Features.Reusable.DataList;

/// <summary>
/// The search, paging and rows behind DataListView (its GridContext). The owner supplies the page
/// loader; the first page loads when this is made.
/// </summary>
public partial class DataListViewModel<T> : ObservableObject
{
    private readonly Func<PageSettingModel, Task<PagedResult<T>>> _loadPage;
    private int _loadedPageSize;
    private int _reloadCount;

    public ObservableCollection<T> Items { get; } = new();
    public List<int> PageSizeOptions { get; } = [10, 20, 50, 100];

    [ObservableProperty] private string? _searchText;
    [ObservableProperty] private int _pageSize = 10;
    [ObservableProperty] private int _totalItems;
    [ObservableProperty] private bool _isLoading;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(PreviousPageCommand), nameof(NextPageCommand))]
    private int _currentPage = 1;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(NextPageCommand))]
    private int _totalPages = 1;

    public DataListViewModel(Func<PageSettingModel, Task<PagedResult<T>>> loadPage)
    {
        _loadPage = loadPage;
        _ = ReloadServerDataAsync();
    }

    /// <summary>
    /// Loads the current page with the current search text and page size; a page past the last one
    /// (its rows deleted) goes to the last page. When a later reload has started meanwhile, its rows
    /// win and this one's are dropped.
    /// </summary>
    public async Task ReloadServerDataAsync()
    {
        var reload = ++_reloadCount;
        IsLoading = true;
        try
        {
            var page = await _loadPage(new PageSettingModel { PageNo = CurrentPage, PageSize = PageSize, SearchValue = SearchText });
            if (reload != _reloadCount) return;
            _loadedPageSize = PageSize;
            Items.Clear();
            foreach (var item in page.Items)
                Items.Add(item);
            TotalItems = page.TotalCount;
            TotalPages = Math.Max(1, (page.TotalCount + PageSize - 1) / PageSize);
            if (CurrentPage > TotalPages)
            {
                CurrentPage = TotalPages;
                await ReloadServerDataAsync();
            }
        }
        finally
        {
            if (reload == _reloadCount) IsLoading = false;
        }
    }

    [RelayCommand]
    private Task Search()
    {
        CurrentPage = 1;
        return ReloadServerDataAsync();
    }

    /// <summary>
    /// The page-size picker runs this on every selection change, also when its binding first sets
    /// the current size, so only a size other than the loaded one reloads.
    /// </summary>
    [RelayCommand]
    private Task ChangePageSize(int pageSize)
    {
        if (pageSize == _loadedPageSize) return Task.CompletedTask;
        PageSize = pageSize;
        CurrentPage = 1;
        return ReloadServerDataAsync();
    }

    [RelayCommand(CanExecute = nameof(CanGoPrevious))]
    private Task PreviousPage()
    {
        CurrentPage--;
        return ReloadServerDataAsync();
    }

    private bool CanGoPrevious() => CurrentPage > 1;

    [RelayCommand(CanExecute = nameof(CanGoNext))]
    private Task NextPage()
    {
        CurrentPage++;
        return ReloadServerDataAsync();
    }

    private bool CanGoNext() => CurrentPage < TotalPages;
}
