/*
 * Validates and submits a new job-history record (position, base salary, effective date range) for
 * one staff member, then tells whoever hosts the form to close. Each constructor with arguments
 * chains to the parameterless one, which resolves the API service from the app's service
 * container, and then fills in the staff identity. SaveAsync checks the fields in a fixed order
 * and stops at the first failure, leaving the message in ErrorMessage. On success it raises
 * RequestClose with true; Cancel raises it with false.
 */
using System;
using System.Threading.Tasks;
using Admin.App.Apis;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Domain.Features.StaffPayrollFeatures.StaffFeatures;
using Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;
using Microsoft.Extensions.DependencyInjection;
using SmartLedgerAPP.ViewModels;

namespace SmartLedgerAPP.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;

public partial class AddEmployeeRecordViewModel : ViewModelBase
{
    private readonly ApiService _apiService;

    /// <summary>
    /// Listeners get true after a successful save and false on cancel; a failed save never raises
    /// it, so the form stays open.
    /// </summary>
    public event Action<bool>? RequestClose;

    [ObservableProperty] private int _employeeId;
    [ObservableProperty] private string _employeeCode = string.Empty;
    [ObservableProperty] private string _employeeName = string.Empty;
    [ObservableProperty] private string _position = string.Empty;
    [ObservableProperty] private decimal _baseSalary;
    /// <summary>
    /// Defaults to the moment of construction, but only its date part is sent, so the time of day
    /// never reaches the request.
    /// </summary>
    [ObservableProperty] private DateTimeOffset? _effectiveStartDateOffset = DateTimeOffset.Now;
    [ObservableProperty] private DateTimeOffset? _effectiveEndDateOffset;
    [ObservableProperty] private string? _changeReason;
    [ObservableProperty] private string? _remark;
    
    [ObservableProperty] private string _errorMessage = string.Empty;

    public AddEmployeeRecordViewModel()
    {
        _apiService = App.Current.Services.GetRequiredService<ApiService>();
    }

    public AddEmployeeRecordViewModel(StaffResponseModel staff) : this()
    {
        EmployeeId = staff.Id;
        EmployeeCode = staff.StaffCode;
        EmployeeName = staff.Name;
        Position = staff.Position ?? string.Empty;
    }

    public AddEmployeeRecordViewModel(int employeeId, string staffCode, string staffName, string? position = null) : this()
    {
        EmployeeId = employeeId;
        EmployeeCode = staffCode;
        EmployeeName = staffName;
        Position = position ?? string.Empty;
    }

    [RelayCommand]
    private async Task SaveAsync()
    {
        // Cleared first so a message from an earlier attempt does not linger once a later check
        // passes or the save succeeds.
        ErrorMessage = string.Empty;

        if (string.IsNullOrWhiteSpace(Position))
        {
            ErrorMessage = "ရာထူး ထည့်သွင်းရန် လိုအပ်ပါသည်";
            return;
        }
        
        // Zero and negative amounts are both rejected; a salary of 0 stops here.
        if (BaseSalary <= 0)
        {
            ErrorMessage = "လစာသည် 0 ထက်ကြီးရမည်";
            return;
        }
        
        if (EffectiveStartDateOffset == null)
        {
            ErrorMessage = "စတင်သည့်ရက်စွဲ ထည့်သွင်းရန် လိုအပ်ပါသည်";
            return;
        }
        
        // An empty end date means open-ended and passes; equal start and end dates are also
        // accepted, whatever the time of day of each.
        if (EffectiveEndDateOffset != null && EffectiveEndDateOffset.Value.Date < EffectiveStartDateOffset.Value.Date)
        {
            ErrorMessage = "ပြီးဆုံးသည့်ရက်စွဲသည် စတင်သည့်ရက်စွဲထက် မစောရပါ။";
            return;
        }

        try
        {
            // Position is sent trimmed, while ChangeReason and Remark go as entered and may be
            // null. Each date is cut to its calendar day, so an end date on the same day as the
            // start gives equal DateOnly values.
            var request = new StaffJobHistoryRequestModel
            {
                StaffId = EmployeeId,
                Position = Position.Trim(),
                BaseSalary = BaseSalary,
                EffectiveStartDate = DateOnly.FromDateTime(EffectiveStartDateOffset.Value.Date),
                EffectiveEndDate = EffectiveEndDateOffset.HasValue ? DateOnly.FromDateTime(EffectiveEndDateOffset.Value.Date) : null,
                ChangeReason = ChangeReason,
                Remark = Remark
            };

            var result = await _apiService.StaffJobHistoryCreate(request);
            
            // A null result and an unsuccessful one are treated alike: the form stays open and
            // shows the server's message, or a fixed fallback when there is none.
            if (result != null && result.IsSuccess)
            {
                RequestClose?.Invoke(true);
            }
            else
            {
                ErrorMessage = result?.Message ?? "ရာထူး/လစာ အပြောင်းအလဲ မှတ်တမ်း သိမ်းဆည်းခြင်း မအောင်မြင်ပါ။";
            }
        }
        catch (Exception ex)
        {
            // A thrown exception, such as a failed call, shows its message after a fixed prefix
            // and keeps the form open.
            ErrorMessage = "အမှားအယွင်း ဖြစ်ပေါ်ခဲ့သည်: " + ex.Message;
        }
    }

    [RelayCommand]
    private void Cancel()
    {
        RequestClose?.Invoke(false);
    }
}
