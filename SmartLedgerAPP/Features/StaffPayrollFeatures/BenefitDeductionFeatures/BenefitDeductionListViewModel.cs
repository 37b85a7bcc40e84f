/*
 * Lists staff benefit-deduction summaries in a paged grid and lets the user open a per-staff
 * workspace dialog or settle a staff member. The grid calls ServerReloadAsync whenever it reloads.
 * That method fetches every matching summary from the API and slices out the requested page
 * locally. Failures set ErrorMessage and leave the grid empty.
 */
using Admin.App.Apis;
using Avalonia.Controls.ApplicationLifetimes;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures;
using Microsoft.Extensions.DependencyInjection;
using Shared;
using SmartLedgerAPP.Features.Reusable.DataList;
using SmartLedgerAPP.Features.StaffPayrollFeatures.BenefitDeductionFeatures;
using SmartLedgerAPP.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.BenefitDeductionFeatures
{
    public partial class BenefitDeductionListViewModel : ViewModelBase, ITabRefreshable
    {
        private readonly ApiService _apiService;

        public DataListViewModel<StaffBenefitDeductionStaffSummaryResponseModel> DataGrid { get; }

        [ObservableProperty]
        private string _errorMessage = string.Empty;

        public BenefitDeductionListViewModel()
        {
            // Resolves the API client from the application's service provider, so that provider
            // must already be built when this view model is created.
            _apiService = App.Current.Services.GetRequiredService<ApiService>();
            // Passes ServerReloadAsync as the grid's loader, so every grid reload, including
            // RefreshAsync, fetches data through it.
            DataGrid = new DataListViewModel<StaffBenefitDeductionStaffSummaryResponseModel>(ServerReloadAsync);
        }

        public Task RefreshAsync()
        {
            return DataGrid.ReloadServerDataAsync();
        }

        private async Task<PagedResult<StaffBenefitDeductionStaffSummaryResponseModel>> ServerReloadAsync(PageSettingModel pageSetting)
        {
            try
            {
                // Only the search keyword goes to the server. Paging is applied afterwards to the
                // full returned list.
                var response = await _apiService.StaffBenefitDeductionGetStaffSummaries(new StaffBenefitDeductionStaffSummaryListRequestModel
                {
                    SearchKeyword = pageSetting.SearchValue
                });

                if (response is not null && response.IsSuccess && response.Data is not null)
                {
                    var all = response.Data;
                    // Invalid values fall back to defaults. For example, PageSize 0 and PageNo 3
                    // give pageSize 10 and skip 20. A page past the end yields no Items, but
                    // TotalCount still reports the full count.
                    var pageSize = pageSetting.PageSize <= 0 ? 10 : pageSetting.PageSize;
                    var pageNo = pageSetting.PageNo <= 0 ? 1 : pageSetting.PageNo;
                    var skip = (pageNo - 1) * pageSize;
                    return new PagedResult<StaffBenefitDeductionStaffSummaryResponseModel>
                    {
                        Items = all.Skip(skip).Take(pageSize).ToList(),
                        TotalCount = all.Count
                    };
                }

                // A localized fallback message is used when the response is null or carries no
                // message.
                ErrorMessage = response?.Message ?? "ဒေတာ ရယူ၍မရပါ။";
            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
            }

            // Both failure paths reach this point and return an empty page with a count of zero.
            return new PagedResult<StaffBenefitDeductionStaffSummaryResponseModel>
            {
                Items = new List<StaffBenefitDeductionStaffSummaryResponseModel>(),
                TotalCount = 0
            };
        }

        [RelayCommand]
        private async Task OpenWorkspaceAsync(StaffBenefitDeductionStaffSummaryResponseModel staff)
        {
            if (staff is null)
            {
                return;
            }

            var workspace = new BenefitDeductionWorkspaceView
            {
                DataContext = new BenefitDeductionWorkspaceViewModel(staff)
            };

            // The dialog opens only under a classic desktop lifetime with a main window. Otherwise
            // nothing is shown and the grid is not reloaded.
            if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime lifetime
                && lifetime.MainWindow is not null)
            {
                await workspace.ShowDialog(lifetime.MainWindow);
                // Reloads after the dialog closes so the summaries reflect whatever the workspace
                // changed.
                await DataGrid.ReloadServerDataAsync();
            }
        }

        [RelayCommand]
        private async Task SettleStaffAsync(StaffBenefitDeductionStaffSummaryResponseModel staff)
        {
            if (staff is null)
            {
                return;
            }

            try
            {
                // Clears any earlier error so a successful settle leaves no stale message.
                ErrorMessage = string.Empty;
                var result = await _apiService.StaffBenefitDeductionSettleStaff(new StaffBenefitDeductionSettleRequestModel
                {
                    StaffId = staff.StaffId
                });
                // On failure it returns before reloading, so the grid keeps its current rows.
                if (!result.IsSuccess)
                {
                    ErrorMessage = result.Message ?? "ရှင်းလင်းရန် မအောင်မြင်ပါ။";
                    return;
                }

                await DataGrid.ReloadServerDataAsync();
            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
            }
        }
    }
}
