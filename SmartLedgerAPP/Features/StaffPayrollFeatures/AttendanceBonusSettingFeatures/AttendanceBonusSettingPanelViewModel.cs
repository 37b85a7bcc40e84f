/*
 * Loads attendance bonus rules from the API service into a bound list and offers commands to add,
 * edit and delete them. The constructor resolves the service, registers with the weak-reference
 * messenger and starts a first load. Each refresh message triggers another load. Add and edit open
 * modal form dialogs over the desktop main window. Delete calls the API and reloads the list on
 * success.
 */
using Avalonia.Controls.ApplicationLifetimes;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures;
using Microsoft.Extensions.DependencyInjection;
using SmartLedgerAPP.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures;

public partial class AttendanceBonusSettingPanelViewModel : ViewModelBase, IRecipient<RefreshAttendanceBonusSettingsMessage>
{
    /// <summary>
    /// Resolved from the app's service container; shared by the load and delete paths.
    /// </summary>
    private readonly Admin.App.Apis.ApiService _apiService;

    /// <summary>
    /// The same instance is kept and only cleared and refilled, so UI bindings stay attached.
    /// </summary>
    public ObservableCollection<AttendanceBonusSettingResponseModel> Rules { get; } = new();

    [ObservableProperty]
    private bool _isLoading;

    [ObservableProperty]
    private string _errorMessage = string.Empty;

    public AttendanceBonusSettingPanelViewModel()
    {
        _apiService = App.Current.Services.GetRequiredService<Admin.App.Apis.ApiService>();

        // စာရင်းသွင်းခြင်း
        WeakReferenceMessenger.Default.Register<RefreshAttendanceBonusSettingsMessage>(this);

        // Not awaited, so construction does not wait; LoadAsync catches its own exceptions into
        // ErrorMessage.
        LoadAsync();
    }

    public void Receive(RefreshAttendanceBonusSettingsMessage message)
    {
        // Form ဖွင့်ပြီး သိမ်းဆည်းပြီးတဲ့အခါ ဒီအလုပ်ဖြစ်မှာ (စာရင်းအသစ် ဒေတာဆွဲယူပါမယ်)
        LoadAsync();
    }

    private async Task LoadAsync()
    {
        try
        {
            IsLoading = true;
            ErrorMessage = string.Empty;

            var result = await _apiService.AttendanceBonusSettingList();

            // Cleared before the success check, so a failed response leaves an empty list rather
            // than stale rows.
            Rules.Clear();

            if (result != null && result.IsSuccess && result.Data != null)
            {
                foreach (var item in result.Data)
                {
                    Rules.Add(item);
                }
            }
            else
            {
                // The fixed fallback text covers a null result or a null message.
                ErrorMessage = result?.Message ?? "စာရင်း ရယူ၍မရပါ။";
            }
        }
        catch (Exception ex)
        {
            ErrorMessage = $"ဒေတာဆွဲယူခြင်း မအောင်မြင်ပါ: {ex.Message}";
        }
        finally
        {
            // Runs even after an exception, so the loading flag never stays set.
            IsLoading = false;
        }
    }

    [RelayCommand]
    private async Task OpenAddDialogAsync()
    {
        var dialog = new AttendanceBonusSettingCreateView();
        dialog.DataContext = new AttendanceBonusSettingFormViewModel();

        // Outside a classic desktop lifetime no dialog is shown and the command just completes.
        if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
        {
            await dialog.ShowDialog(desktop.MainWindow);
        }
    }

    [RelayCommand]
    private async Task OpenEditDialogAsync(AttendanceBonusSettingResponseModel clickedRule)
    {
        if (clickedRule != null)
        {
            var dialog = new AttendanceBonusSettingEditView();
            var dialogViewModel = new AttendanceBonusSettingFormViewModel();

            // 🔑 Edit လုပ်ရန် Data တင်ခြင်း
            await dialogViewModel.LoadSettingDataAsync(clickedRule.Id);

            // Assigned only after the data has loaded, so the view binds to an already populated
            // form.
            dialog.DataContext = dialogViewModel;

            if (Avalonia.Application.Current?.ApplicationLifetime is IClassicDesktopStyleApplicationLifetime desktop)
            {
                await dialog.ShowDialog(desktop.MainWindow);
            }
        }
    }

    [RelayCommand]
    private async Task DeleteAsync(AttendanceBonusSettingResponseModel rule)
    {
        if (rule == null) return;

        try
        {
            // 🔑 API ခေါ်ဆိုခြင်း (Result<AttendanceBonusSettingResponseModel>)
            var result = await _apiService.AttendanceBonusSettingDelete(rule.Id);

            if (result != null && result.IsSuccess)
            {
                // Awaited so the list shows the deletion before the command finishes.
                await LoadAsync();
            }
            else
            {
                ErrorMessage = result?.Message ?? "ဖျက်၍မရပါ။";
            }
        }
        catch (Exception ex)
        {
            ErrorMessage = $"လိုင်းချိတ်ဆက်မှု ချို့ယွင်းချက်: {ex.Message}";
        }
    }
}
