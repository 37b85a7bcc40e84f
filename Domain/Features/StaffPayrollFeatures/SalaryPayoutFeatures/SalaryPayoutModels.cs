using Shared;

namespace Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures;

/// <summary>
/// One staff member's payroll month: the body of GetDetail, Calculate and PayOut.
/// </summary>
public class SalaryPayoutRequestModel
{
    public int StaffId { get; set; }
    public int PayrollYear { get; set; }
    public int PayrollMonth { get; set; }
}

public class SalaryPayoutListRequestModel
{
    public int PayrollYear { get; set; }
    public int PayrollMonth { get; set; }
    public PageSettingModel PageSetting { get; set; } = new();
}

/// <summary>
/// One row of the month's list; NetPay and Remarks are the detail's.
/// </summary>
public class SalaryPayoutListResponseModel
{
    public int StaffId { get; set; }
    public string StaffCode { get; set; } = string.Empty;
    public string StaffName { get; set; } = string.Empty;
    public string Position { get; set; } = string.Empty;
    public decimal NetPay { get; set; }
    public string Remarks { get; set; } = SalaryPayoutStatus.NotCalculated;
}

/// <summary>
/// The payout of one staff member and month, stored or computed now.
/// NetPay = BaseSalary (prorated when IsProrated) - AbsentDeduction + BonusAmount + Allowances - Deductions - AdvanceRepayment.
/// </summary>
public class SalaryPayoutResponseModel
{
    public int StaffId { get; set; }
    public string StaffCode { get; set; } = string.Empty;
    public string StaffName { get; set; } = string.Empty;
    public string Position { get; set; } = string.Empty;
    public int PayrollYear { get; set; }
    public int PayrollMonth { get; set; }
    public bool HasJobHistory { get; set; }
    public decimal BaseSalary { get; set; }
    public bool IsProrated { get; set; }
    public int ProratedDays { get; set; }
    public decimal DailyRate { get; set; }
    public int TotalAbsentDays { get; set; }
    public decimal AbsentDeduction { get; set; }
    /// <summary>The allowed absent days of the bonus rule in force; null when there is none.</summary>
    public int? AllowedAbsentDays { get; set; }
    public bool IsBonus { get; set; }
    /// <summary>The bonus that enters net pay: the rule's amount when IsBonus, else 0.</summary>
    public decimal BonusAmount { get; set; }
    public decimal Allowances { get; set; }
    public decimal Deductions { get; set; }
    public decimal AdvanceRepayment { get; set; }
    public decimal CarryOverDebt { get; set; }
    public decimal NetPay { get; set; }
    public string Remarks { get; set; } = SalaryPayoutStatus.NotCalculated;
    public DateTime? GeneratedAt { get; set; }
}

/// <summary>
/// The values of Remarks, the payout's status.
/// </summary>
public static class SalaryPayoutStatus
{
    public const string NotCalculated = "မတွက်ချက်ရသေးပါ";
    public const string Calculated = "တွက်ချက်ပြီး";
    public const string Paid = "ထုတ်ပေးပြီး";
}
