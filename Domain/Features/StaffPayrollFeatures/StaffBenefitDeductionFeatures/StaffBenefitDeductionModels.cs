using System;
using System.ComponentModel.DataAnnotations;

namespace Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures;

/// <summary>
/// One benefit or deduction line of a staff member (the workspace's Save). A daily line
/// (နေ့ရှင်း) has EntryDate; a monthly line (လရှင်း) has StatementMonth and StatementYear.
/// </summary>
public class StaffBenefitDeductionRequestModel
{
    public int StaffId { get; set; }
    public bool IsBenefit { get; set; }

    [Required(ErrorMessage = "အမည် ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    [StringLength(150, ErrorMessage = "အမည် သည် စာလုံးရေ ၁၅၀ ထက် မကျော်လွန်ရပါ။")]
    public string BenefitName { get; set; } = string.Empty;

    [Range(0.01, double.MaxValue, ErrorMessage = "ပမာဏ ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    public decimal Amount { get; set; }

    public bool IsMonthly { get; set; }
    public DateOnly? EntryDate { get; set; }
    public int? StatementMonth { get; set; }
    public int? StatementYear { get; set; }

    /// <summary>
    /// Paid in cash, i.e. settled (ရှင်းပြီး).
    /// </summary>
    public bool IsCash { get; set; }
    public string? Description { get; set; }
}

public class StaffBenefitDeductionLineResponseModel
{
    public int Id { get; set; }
    public int StaffId { get; set; }
    public string StaffName { get; set; } = string.Empty;
    public bool IsBenefit { get; set; }
    public string BenefitName { get; set; } = string.Empty;
    public decimal Amount { get; set; }
    public bool IsMonthly { get; set; }
    public DateOnly? EntryDate { get; set; }
    public int? StatementMonth { get; set; }
    public int? StatementYear { get; set; }
    public bool IsCash { get; set; }
    public string? Description { get; set; }

    /// <summary>
    /// The amount still to settle: 0 once the line is settled.
    /// </summary>
    public decimal RemainingBalance { get; set; }
}

/// <summary>
/// One staff member's lines of one mode (daily or monthly), narrowed by the search text.
/// </summary>
public class StaffBenefitDeductionLineListRequestModel
{
    public int StaffId { get; set; }
    public bool IsMonthly { get; set; }
    public string? SearchKeyword { get; set; }
}

/// <summary>
/// The workspace's footer: benefits less deductions, split into settled and remaining per mode.
/// </summary>
public class StaffBenefitDeductionTotalsResponseModel
{
    public decimal DailyCashTotal { get; set; }
    public decimal DailyRemainingTotal { get; set; }
    public decimal MonthlyCashTotal { get; set; }
    public decimal MonthlyRemainingTotal { get; set; }
}

public class StaffBenefitDeductionStaffSummaryListRequestModel
{
    public string? SearchKeyword { get; set; }
}

/// <summary>
/// One row per staff member over his unsettled lines; NetPayable is BenefitTotal less
/// DeductionTotal and StatementMonth the latest statement month ("MARCH 2025"), null when none.
/// </summary>
public class StaffBenefitDeductionStaffSummaryResponseModel
{
    public int StaffId { get; set; }
    public string StaffNo { get; set; } = string.Empty;
    public string StaffNameMyanmar { get; set; } = string.Empty;
    public string PositionNameMyanmar { get; set; } = string.Empty;
    public decimal BenefitTotal { get; set; }
    public decimal DeductionTotal { get; set; }
    public decimal NetPayable { get; set; }
    public string? StatementMonth { get; set; }
}

public class StaffBenefitDeductionSettleRequestModel
{
    public int StaffId { get; set; }
}
