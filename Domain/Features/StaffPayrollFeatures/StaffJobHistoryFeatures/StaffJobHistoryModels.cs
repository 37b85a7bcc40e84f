using System.ComponentModel.DataAnnotations;
using Shared;

namespace Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;

/// <summary>
/// One position and base salary of a staff member over [EffectiveStartDate, EffectiveEndDate]; no
/// end date means open-ended.
/// </summary>
public class StaffJobHistoryRequestModel
{
    public int Id { get; set; }
    public int StaffId { get; set; }

    [Required(ErrorMessage = "ရာထူး ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    [StringLength(100, ErrorMessage = "ရာထူး သည် စာလုံးရေ ၁၀၀ ထက် မကျော်လွန်ရပါ။")]
    public string Position { get; set; } = string.Empty;

    public decimal BaseSalary { get; set; }
    public DateOnly EffectiveStartDate { get; set; }
    public DateOnly? EffectiveEndDate { get; set; }
    public string? ChangeReason { get; set; }
    public string? Remark { get; set; }
}

/// <summary>
/// A record joined with its staff member's code, name and the other staff fields the list shows.
/// </summary>
public class StaffJobHistoryResponseModel
{
    public int Id { get; set; }
    public int StaffId { get; set; }
    public string StaffCode { get; set; } = string.Empty;
    public string StaffName { get; set; } = string.Empty;
    public string Position { get; set; } = string.Empty;
    public decimal BaseSalary { get; set; }
    public DateOnly EffectiveStartDate { get; set; }
    public DateOnly? EffectiveEndDate { get; set; }
    public string? ChangeReason { get; set; }
    public string? Remark { get; set; }
    public string Nrc { get; set; } = string.Empty;
    public string? Phone { get; set; }
    public string? EmergencyContactPhone { get; set; }
    public string? Address { get; set; }
    public DateOnly JoinDate { get; set; }

    public bool DelFg { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime? ModifiedDate { get; set; }
}

public class StaffJobHistoryListRequestModel
{
    public string? SearchKeyword { get; set; }
    /// <summary>
    /// When given, only this staff member's records are listed.
    /// </summary>
    public int? StaffId { get; set; }
    public bool IncludeDeleted { get; set; } = false;
    public PageSettingModel PageSetting { get; set; } = new();
}

public class StaffJobHistoryStaffSummaryListRequestModel
{
    public string? SearchKeyword { get; set; }
}

/// <summary>
/// One live staff member with the job-history record in force today; BaseSalary and
/// EffectiveStartDate are empty when none is in force.
/// </summary>
public class StaffJobHistoryStaffSummaryResponseModel
{
    public int StaffId { get; set; }
    public string StaffCode { get; set; } = string.Empty;
    public string StaffName { get; set; } = string.Empty;
    public string Position { get; set; } = string.Empty;
    public string Gender { get; set; } = string.Empty;
    public DateOnly Dob { get; set; }
    public string Nrc { get; set; } = string.Empty;
    public decimal? BaseSalary { get; set; }
    public DateOnly? EffectiveStartDate { get; set; }
}
