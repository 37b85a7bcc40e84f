/*
 * Shows a paged list of payouts for one payroll month. SetMonth holds the chosen year and month,
 * and the month buttons move it back or forward, stopping at the current month. Every change
 * reloads the grid. DataGrid calls ServerReloadAsync with its page settings on each reload, and
 * that method queries the server for the chosen month. Opening a row shows that staff member's
 * payout detail as a modal dialog and reloads the grid afterwards.
 */
using Admin.App.Apis;
using Avalonia.Controls.ApplicationLifetimes;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures;
using Microsoft.Extensions.DependencyInjection;
using Shared;
using SmartLedgerAPP.Features.Reusable.DataList;
using SmartLedgerAPP.ViewModels;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.SalaryPayoutFeatures;

/// <summary>
/// The payroll month's staff with their net pay and status; a row opens its payout.
/// </summary>
public partial class SalaryPayoutListViewModel : ViewModelBase, ITabRefreshable
{
    private readonly ApiService _apiService;

    /// <summary>
    /// Created after SetMonth has run, so the first server reload already has a year and month to
    /// send.
    /// </summary>
    public DataListViewModel<SalaryPayoutListResponseModel> DataGrid { get; }

    /// <summary>
    /// Changing the year or the month re-evaluates CanGoNext, so the Next button enables and
    /// disables as the month moves.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(NextMonthCommand))]
    private int _selectedYear;

    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(NextMonthCommand))]
    private int _selectedMonth;

    [ObservableProperty] private string _monthLabel = string.Empty;

    [ObservableProperty] private string _errorMessage = string.Empty;

    public SalaryPayoutListViewModel()
    {
        _apiService = App.Current.Services.GetRequiredService<ApiService>();
        SetMonth(DateOnly.FromDateTime(DateTime.Today));
        DataGrid = new DataListViewModel<SalaryPayoutListResponseModel>(ServerReloadAsync);
    }

    /// <summary>
    /// Lets the tab host refresh the list with the month and page settings it already has.
    /// </summary>
    public Task RefreshAsync() => DataGrid.ReloadServerDataAsync();

    private void SetMonth(DateOnly day)
    {
        SelectedYear = day.Year;
        SelectedMonth = day.Month;
        // For example, a day of 17 March 2025 gives "MARCH 2025". The day is dropped and the label
        // always uses the first of the month.
        MonthLabel = new DateOnly(day.Year, day.Month, 1).ToString("MMMM yyyy", System.Globalization.CultureInfo.InvariantCulture).ToUpperInvariant();
    }

    [RelayCommand]
    private Task PreviousMonthAsync()
    {
        // AddMonths handles the year boundary, so January 2025 goes back to December 2024. There
        // is no lower limit.
        SetMonth(new DateOnly(SelectedYear, SelectedMonth, 1).AddMonths(-1));
        return DataGrid.ReloadServerDataAsync();
    }

    [RelayCommand(CanExecute = nameof(CanGoNext))]
    private Task NextMonthAsync()
    {
        SetMonth(new DateOnly(SelectedYear, SelectedMonth, 1).AddMonths(1));
        return DataGrid.ReloadServerDataAsync();
    }

    // As in the attendance list, the month stops at the current month.
    private bool CanGoNext()
    {
        var today = DateTime.Today;
        return SelectedYear < today.Year || (SelectedYear == today.Year && SelectedMonth < today.Month);
    }

    private async Task<PagedResult<SalaryPayoutListResponseModel>> ServerReloadAsync(PageSettingModel pageSetting)
    {
        try
        {
            ErrorMessage = string.Empty;
            var result = await _apiService.GetSalaryPayoutListPaginated(new SalaryPayoutListRequestModel
            {
                PayrollYear = SelectedYear,
                PayrollMonth = SelectedMonth,
                PageSetting = pageSetting
            });

            if (result is { IsSuccess: true, Data: not null })
            {
                return new PagedResult<SalaryPayoutListResponseModel>
                {
                    Items = result.Data.DataList,
                    TotalCount = result.Data.TotalCount
                };
            }

            // The failure message is kept, and the empty result returned below clears the grid.
            ErrorMessage = result?.Message ?? "ဒေတာ ရယူ၍မရပါ။";
        }
        catch (Exception ex)
        {
            ErrorMessage = $"ဒေတာဆွဲယူခြင်း မအောင်မြင်ပါ: {ex.Message}";
        }

        return new PagedResult<SalaryPayoutListResponseModel>();
    }

    [RelayCommand]
    private async Task OpenDetailAsync(SalaryPayoutListResponseModel? row)
    {
        if (row == null) return;

        // The detail is loaded before the dialog opens, so the dialog starts with data or with an
        // error already set.
        var vm = new SalaryPayoutDetailViewModel(row.StaffId, SelectedYear, SelectedMonth);
        await vm.LoadAsync();
        var dialog = new SalaryPayoutDetailView { DataContext = vm };

        // Without a desktop main window to own it, no dialog is shown, but the grid is still
        // reloaded.
        if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime { MainWindow: { } owner })
            await dialog.ShowDialog(owner);

        // Calculate and pay out change the row's net pay and status.
        await DataGrid.ReloadServerDataAsync();
    }
}
