/*
 * Shows a paged list of exchange rates and opens the dialogs that add or edit one. The data list
 * view model asks for each page through ServerReloadAsync, which fills a shared request object and
 * queries the API service. A reload can come from a RefreshExchangeRateMessage sent on the default
 * weak messenger or from a tab refresh through RefreshAsync.
 */
using Admin.App.Apis;
using Avalonia.Controls;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Domain.Features.MasterSetupFeatures.ExchangeRateFeatures;
using Microsoft.Extensions.DependencyInjection;
using Shared;
using Shared.Models;
using SmartLedgerAPP.Features.Reusable.DataList;
using SmartLedgerAPP.ViewModels;
using System;
using System.Threading.Tasks;

namespace SmartLedgerAPP.Features.MasterSetupFeatures.ExchangeRateFeatures
{
    public record RefreshExchangeRateMessage;

    public partial class ExchangeRateListViewModel : ViewModelBase, IRecipient<RefreshExchangeRateMessage>, ITabRefreshable
    {
        public DataListViewModel<ExchangeRateResponseModel> DataGrid { get; }
        private readonly ApiService _apiService;
        /// <summary>
        /// This one request instance is reused on every load, and only PageSetting is overwritten,
        /// so any other request fields keep their values between pages.
        /// </summary>
        private ExchangeRateListRequestModel ExchangeRateRequest { get; set; }
            = new ExchangeRateListRequestModel();
        public ExchangeRateListViewModel()
        {
            _apiService = App.Current.Services.GetRequiredService<ApiService>();

            // The default messenger holds this view model weakly, so registering here does not by
            // itself keep it alive.
            WeakReferenceMessenger.Default.Register(this);
            // The grid calls ServerReloadAsync with its current page settings whenever it needs
            // data.
            DataGrid = new DataListViewModel<ExchangeRateResponseModel>(ServerReloadAsync);
        }

        public void Receive(RefreshExchangeRateMessage message)
        {
            // The reload task is not awaited here because Receive returns void.
            DataGrid.ReloadServerDataAsync();
        }

        public Task RefreshAsync()
        {
            return DataGrid.ReloadServerDataAsync();
        }

        private async Task<PagedResult<ExchangeRateResponseModel>> ServerReloadAsync(PageSettingModel pageSetting)
        {
            try
            {
                ExchangeRateRequest.PageSetting = pageSetting;
                var result = await _apiService.ExchangeRateListPaginated(ExchangeRateRequest);

                // An API failure, a null Data or a thrown exception all fall through to a
                // default-constructed PagedResult.
                if (result is { IsSuccess: true, Data: not null })
                {
                    return new PagedResult<ExchangeRateResponseModel>
                    {
                        Items = result.Data.DataList,
                        TotalCount = result.Data.TotalCount
                    };
                }
            }
            catch (Exception)
            {
            }
            return new PagedResult<ExchangeRateResponseModel>();
        }

        [RelayCommand]
        private async Task OpenAddDialogAsync()
        {
            var dialog = new ExchangeRateCreateView();
            var dialogViewModel = new ExchangeRateFormViewModel();
            dialog.DataContext = dialogViewModel;
            // Dialogs are shown only under a classic desktop lifetime, where they are modal to the
            // main window; otherwise nothing is shown.
            var desktop = Avalonia.Application.Current?.ApplicationLifetime 
                              as Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime;

            if (desktop is not null)
                await dialog.ShowDialog(desktop.MainWindow);
        }

        [RelayCommand]
        private async Task OpenEditDialogAsync(ExchangeRateResponseModel? clickedExchangeRate)
        {
            if (clickedExchangeRate is null)
                return;
            var dialog = new ExchangeRateEditView();
            var dialogViewModel = new ExchangeRateFormViewModel();
            // The record is loaded before the DataContext is set, so the view binds to an already
            // filled form.
            await dialogViewModel.LoadExchangeRateDataAsync(clickedExchangeRate.Id);
            dialog.DataContext = dialogViewModel;
            var desktop = Avalonia.Application.Current?.ApplicationLifetime
                              as Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime;


            if (desktop is not null)
                await dialog.ShowDialog(desktop.MainWindow);
        }
    }
}
