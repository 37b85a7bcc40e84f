/*
 * Loads one staff member's attendance summary for a payroll month and exposes it as bindable
 * properties plus a collection of per-day cells. LoadAsync builds a request, awaits ApiService,
 * and on success copies the response into the observable properties and rebuilds Days. On failure
 * or an exception it sets ErrorMessage instead, and IsLoading is true only while the call runs.
 * The Close command hands control back through CloseAction, which the host sets.
 */
using Admin.App.Apis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures;
using Microsoft.Extensions.DependencyInjection;
using Shared;
using SmartLedgerAPP.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceFeatures
{
    public partial class StaffAttendanceDetailViewModel : ViewModelBase
    {
        private readonly ApiService _apiService;

        [ObservableProperty]
        private string _staffCode = string.Empty;
        
        [ObservableProperty]
        private string _staffName = string.Empty;
        
        [ObservableProperty]
        private string _periodLabel = string.Empty;
        
        [ObservableProperty]
        private int _totalPresentDays;
        
        [ObservableProperty]
        private int _totalAbsentDays;
        
        [ObservableProperty]
        private int? _allowedAbsentDays;
        
        [ObservableProperty]
        private decimal _bonusAmount;
        
        [ObservableProperty]
        private bool _bonusEarned;
        
        [ObservableProperty]
        private string _appliedRuleLabel = string.Empty;
        
        [ObservableProperty]
        private bool _isLoading;
        
        [ObservableProperty]
        private string _errorMessage = string.Empty;

        public ObservableCollection<AttendanceCellViewModel> Days { get; } = new();

        public StaffAttendanceDetailViewModel()
        {
            // The service comes from the application's service provider, and GetRequiredService
            // throws if ApiService is not registered, so construction fails in that case.
            _apiService = App.Current.Services.GetRequiredService<ApiService>();
        }

        /// <summary>
        /// The host that shows this view assigns this; if it stays null, the Close command does
        /// nothing.
        /// </summary>
        public Action? CloseAction { get; set; }

        public async Task LoadAsync(int staffId, int payrollYear, int payrollMonth)
        {
            try
            {
                IsLoading = true;
                // Clearing first keeps an earlier failure's message from showing after a
                // successful reload.
                ErrorMessage = string.Empty;

                var request = new StaffAttendanceDetailRequestModel
                {
                    StaffId = staffId,
                    PayrollYear = payrollYear,
                    PayrollMonth = payrollMonth
                };

                var result = await _apiService.GetStaffAttendanceDetail(request);
                
                // A null result, a failed result or missing data all fall to the else branch; a
                // null result gets the fixed fallback text because result?.Message is then null.
                if (result != null && result.IsSuccess && result.Data != null)
                {
                    var data = result.Data;
                    StaffCode = data.StaffCode;
                    StaffName = data.StaffName;
                    // Only the month name and four-digit year of PeriodStart are kept, formatted
                    // with the current culture.
                    PeriodLabel = $"{data.PeriodStart:MMMM yyyy}";
                    TotalPresentDays = data.TotalPresentDays;
                    TotalAbsentDays = data.TotalAbsentDays;
                    AllowedAbsentDays = data.AllowedAbsentDays;
                    BonusAmount = data.BonusAmount;
                    BonusEarned = data.BonusEarned;
                    AppliedRuleLabel = data.AppliedRuleEffectiveMonth.HasValue 
                        ? $"{data.AppliedRuleEffectiveMonth.Value:MMMM yyyy} မှစတင်သော စည်းမျဉ်း" 
                        : "အသုံးချနိုင်သော စည်းမျဉ်း မရှိသေးပါ";

                    // Clearing before refilling stops repeated loads from appending duplicate
                    // days; on a failed load Days keeps whatever the last successful load put
                    // there.
                    Days.Clear();
                    foreach (var d in data.Days)
                    {
                        Days.Add(new AttendanceCellViewModel(d.AttendanceDate, d.Status, true));
                    }
                }
                else
                {
                    ErrorMessage = result?.Message ?? "အချက်အလက်များ ရှာမတွေ့ပါ။";
                }
            }
            catch (Exception ex)
            {
                ErrorMessage = "ဒေတာဆွဲယူခြင်း မအောင်မြင်ပါ: " + ex.Message;
            }
            finally
            {
                // Runs after success, failure or an exception, so the loading flag never stays
                // set.
                IsLoading = false;
            }
        }

        [RelayCommand]
        private void Close()
        {
            CloseAction?.Invoke();
        }
    }
}
