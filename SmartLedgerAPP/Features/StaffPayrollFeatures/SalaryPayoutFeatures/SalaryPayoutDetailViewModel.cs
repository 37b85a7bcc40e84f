/*
 * Loads one staff member's payout for one payroll month and exposes the two actions on it.
 * LoadAsync fetches the figures into Payout. Calculate and ConfirmAndPay both go through
 * SubmitAsync, which posts the same request and then reloads. Each reload replaces Payout, which
 * re-raises CanCalculate and CanConfirm so the buttons follow the payout's current status.
 */
using Admin.App.Apis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures;
using Microsoft.Extensions.DependencyInjection;
using Shared;
using SmartLedgerAPP.ViewModels;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.SalaryPayoutFeatures;

/// <summary>
/// One staff member's payout for a month: Calculate stores the figures, then ConfirmAndPay pays them.
/// </summary>
public partial class SalaryPayoutDetailViewModel : ViewModelBase
{
    private readonly ApiService _apiService;
    /// <summary>
    /// Built once in the constructor and reused by the load, calculate and pay calls, so all three
    /// always target the same staff member and month.
    /// </summary>
    private readonly SalaryPayoutRequestModel _request;

    /// <summary>
    /// Starts as an empty response, so CanCalculate and CanConfirm can be read before the first
    /// load finishes.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CanCalculate), nameof(CanConfirm))]
    private SalaryPayoutResponseModel _payout = new();

    [ObservableProperty] private string _errorMessage = string.Empty;

    public string MonthLabel { get; }

    /// <summary>
    /// A payout that is already calculated can still be recalculated; only a paid one, or a staff
    /// member with no job history, blocks this.
    /// </summary>
    public bool CanCalculate => Payout.HasJobHistory && Payout.Remarks != SalaryPayoutStatus.Paid;
    /// <summary>
    /// Paying is possible only after a calculation.
    /// </summary>
    public bool CanConfirm => Payout.Remarks == SalaryPayoutStatus.Calculated;

    public SalaryPayoutDetailViewModel(int staffId, int payrollYear, int payrollMonth)
    {
        _apiService = App.Current.Services.GetRequiredService<ApiService>();
        _request = new SalaryPayoutRequestModel { StaffId = staffId, PayrollYear = payrollYear, PayrollMonth = payrollMonth };
        // For example, (2025, 3) gives "MARCH 2025". A month outside 1 to 12 makes DateOnly throw
        // in the constructor.
        MonthLabel = new DateOnly(payrollYear, payrollMonth, 1).ToString("MMMM yyyy", System.Globalization.CultureInfo.InvariantCulture).ToUpperInvariant();
    }

    public async Task LoadAsync()
    {
        try
        {
            ErrorMessage = string.Empty;
            var result = await _apiService.GetSalaryPayoutDetail(_request);
            // On failure Payout keeps its previous value, so the action flags keep their previous
            // values too.
            if (result is { IsSuccess: true, Data: not null })
                Payout = result.Data;
            else
                ErrorMessage = result?.Message ?? "ဒေတာ ရယူ၍မရပါ။";
        }
        catch (Exception ex)
        {
            ErrorMessage = ex.Message;
        }
    }

    [RelayCommand]
    private Task CalculateAsync() => SubmitAsync(_apiService.CalculateSalaryPayout);

    [RelayCommand]
    private Task ConfirmAndPayAsync() => SubmitAsync(_apiService.PayOutSalaryPayout);

    /// <summary>
    /// Shows the server's message when the call is refused, else reloads the payout.
    /// </summary>
    private async Task SubmitAsync(Func<SalaryPayoutRequestModel, Task<Result<SalaryPayoutResponseModel>>> call)
    {
        try
        {
            var result = await call(_request);
            if (!result.IsSuccess)
            {
                ErrorMessage = result.Message;
                return;
            }

            await LoadAsync();
        }
        catch (Exception ex)
        {
            ErrorMessage = ex.Message;
        }
    }
}
