using System;
using System.ComponentModel.DataAnnotations;

namespace Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures;

/// <summary>
/// A rule gives BonusAmount for a month when a staff member's absences stay within
/// AllowedAbsentDays. It applies from EffectiveMonth (the 1st) until a later rule; Id is 0 on create.
/// </summary>
public class AttendanceBonusSettingRequestModel
{
    public int Id { get; set; }
    public DateOnly EffectiveMonth { get; set; }

    /// <summary>
    /// The create form has no field for it, so a new rule gets the default of one day.
    /// </summary>
    public int AllowedAbsentDays { get; set; } = 1;

    public decimal BonusAmount { get; set; }

    [StringLength(500, ErrorMessage = "မှတ်ချက် သည် စာလုံးရေ ၅၀၀ ထက် မကျော်လွန်ရပါ။")]
    public string? Remark { get; set; }
}

public class AttendanceBonusSettingResponseModel
{
    public const string InForce = "IN_FORCE";
    public const string Upcoming = "UPCOMING";
    public const string Superseded = "SUPERSEDED";

    public int Id { get; set; }
    public DateOnly EffectiveMonth { get; set; }
    public int AllowedAbsentDays { get; set; }
    public decimal BonusAmount { get; set; }
    public string? Remark { get; set; }

    /// <summary>
    /// Set by GetAll against the current month: InForce, Upcoming or Superseded.
    /// </summary>
    public string Status { get; set; } = string.Empty;
}
