/*
 * Feeds a paged staff summary grid and opens a modal add dialog. Data is fetched as the full
 * summary list from the API for the current search keyword, and the requested page is then sliced
 * out in memory. DataGrid calls ServerReloadAsync whenever it needs rows. RefreshAsync and the
 * dialog command both go through DataGrid's reload. Failures are written to ErrorMessage and yield
 * an empty page.
 */
using Admin.App.Apis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;
using Microsoft.Extensions.DependencyInjection;
using Shared;
using SmartLedgerAPP.Features.Reusable.DataList;
using SmartLedgerAPP.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.SalaryManagementFeatures
{
    /// <summary>
    /// Staff rows for salary screen + add dialog.
    /// </summary>
    public partial class SalaryManagementListViewModel
        : ViewModelBase,
          ITabRefreshable
    {
        [ObservableProperty]
        private string _errorMessage = string.Empty;

        [ObservableProperty]
        private string _successMessage = string.Empty;

        private readonly ApiService _apiService;

        public DataListViewModel<StaffJobHistoryStaffSummaryResponseModel> DataGrid { get; }

        public SalaryManagementListViewModel()
        {
            // App.Current.Services must be built before this view model is constructed, and
            // GetRequiredService throws if ApiService is not registered.
            _apiService = App.Current.Services.GetRequiredService<ApiService>();
            DataGrid = new(ServerReloadAsync);
        }

        public Task RefreshAsync()
        {
            return DataGrid.ReloadServerDataAsync();
        }

        private async Task<PagedResult<StaffJobHistoryStaffSummaryResponseModel>> ServerReloadAsync(
            PageSettingModel pageSetting)
        {
            try
            {
                // A non-positive page size or page number falls back to 10 or 1, so the offset
                // below is never negative.
                var limit = pageSetting.PageSize <= 0 ? 10 : pageSetting.PageSize;
                var pageNo = pageSetting.PageNo <= 0 ? 1 : pageSetting.PageNo;

                var apiRequest = new StaffJobHistoryStaffSummaryListRequestModel
                {
                    SearchKeyword = pageSetting.SearchValue,
                };

                var result = await _apiService.StaffJobHistoryGetStaffSummaries(apiRequest);

                if (result != null && result.IsSuccess && result.Data != null)
                {
                    var all = result.Data;
                    // For example, page 3 with limit 10 gives offset 20, so items 21 to 30 are
                    // returned while TotalCount reports the whole list.
                    var offset = (pageNo - 1) * limit;
                    return new PagedResult<StaffJobHistoryStaffSummaryResponseModel>
                    {
                        Items = all.Skip(offset).Take(limit).ToList(),
                        TotalCount = all.Count,
                    };
                }

                // Reached when the result is null, unsuccessful or has no data; a null result uses
                // the fixed fallback text.
                ErrorMessage = result?.Message ?? "လစာ စာရင်း ရယူခြင်း မအောင်မြင်ပါ။";
            }
            catch (Exception ex)
            {
                ErrorMessage = ex.Message;
            }

            // Both failure paths end here with an empty page, so the grid shows no rows rather
            // than stale ones.
            return new PagedResult<StaffJobHistoryStaffSummaryResponseModel>
            {
                Items = new List<StaffJobHistoryStaffSummaryResponseModel>(),
                TotalCount = 0,
            };
        }

        [RelayCommand]
        private async Task OpenAddDialogAsync()
        {
            // Clearing both messages first keeps an earlier outcome from showing after this dialog
            // closes.
            ErrorMessage = string.Empty;
            SuccessMessage = string.Empty;

            var dialog = new SalaryManagementFormView();
            var dialogVm = new SalaryManagementFormViewModel();
            dialog.DataContext = dialogVm;

            // Without a classic desktop lifetime and a main window, the dialog is skipped but the
            // grid still reloads.
            if (Avalonia.Application.Current?.ApplicationLifetime is Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime desktop
                && desktop.MainWindow != null)
            {
                await dialog.ShowDialog(desktop.MainWindow);
            }

            if (dialogVm.Saved)
            {
                SuccessMessage = "စာရင်းသွင်းပြီးပါပြီ။";
            }

            // Reloads whether or not the dialog saved anything.
            await DataGrid.ReloadServerDataAsync();
        }
    }
}
