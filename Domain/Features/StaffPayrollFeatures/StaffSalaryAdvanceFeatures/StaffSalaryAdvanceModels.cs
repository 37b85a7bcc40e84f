using System.ComponentModel.DataAnnotations;
using Shared;

namespace Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures;

/// <summary>
/// One staff member's advance for a month (AdvanceDate is the 1st), repaid by MonthlyRepaymentAmount
/// from salary. The same shape is used for create and update, with Id 0 on create.
/// </summary>
public class StaffSalaryAdvanceRequestModel
{
    public int Id { get; set; }
    public int StaffId { get; set; }
    public DateOnly AdvanceDate { get; set; }

    [Range(0.01, double.MaxValue, ErrorMessage = "ကြိုတင် ထုတ်ယူငွေ ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    public decimal AdvanceAmount { get; set; }

    public decimal MonthlyRepaymentAmount { get; set; }
    public decimal RemainingAmount { get; set; }
    public bool IsSettled { get; set; }
    public string? Remark { get; set; }
}

/// <summary>
/// An advance joined with its staff member's code, name, position and NRC.
/// </summary>
public class StaffSalaryAdvanceResponseModel
{
    public int Id { get; set; }
    public int StaffId { get; set; }
    public string StaffNo { get; set; } = string.Empty;
    public string StaffName { get; set; } = string.Empty;
    public string Position { get; set; } = string.Empty;
    public string NRCNo { get; set; } = string.Empty;
    public DateOnly AdvanceDate { get; set; }
    public decimal AdvanceAmount { get; set; }
    public decimal MonthlyRepaymentAmount { get; set; }
    public decimal RemainingAmount { get; set; }
    public bool IsSettled { get; set; }
    public string? Remark { get; set; }

    public bool DelFg { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime? ModifiedDate { get; set; }
}

public class StaffSalaryAdvanceListRequestModel
{
    public PageSettingModel PageSetting { get; set; } = new();
}
