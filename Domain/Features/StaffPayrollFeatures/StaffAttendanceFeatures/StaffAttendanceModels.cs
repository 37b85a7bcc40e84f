using System;
using System.Collections.Generic;
using Shared;

namespace Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures;

/// <summary>
/// A page of staff with their marks from WeekStart to WeekEnd; the counts and the bonus rule are
/// those of the payroll month.
/// </summary>
public class StaffAttendanceGridRequestModel
{
    public DateOnly WeekStart { get; set; }
    public DateOnly WeekEnd { get; set; }
    public int PayrollYear { get; set; }
    public int PayrollMonth { get; set; }
    public PageSettingModel PageSetting { get; set; } = new();
}

/// <summary>
/// One day of a staff member; Status is "PRESENT", "ABSENT" or null when nothing is marked.
/// </summary>
public class StaffAttendanceDayResponseModel
{
    public DateOnly AttendanceDate { get; set; }
    public string? Status { get; set; }
}

public class StaffAttendanceGridRowResponseModel
{
    public int StaffId { get; set; }
    public string StaffCode { get; set; } = string.Empty;
    public string StaffName { get; set; } = string.Empty;
    public int SupervisorId { get; set; }
    public string SupervisorName { get; set; } = string.Empty;

    /// <summary>
    /// The rule in force for the payroll month; null (and a zero amount) when there is none.
    /// </summary>
    public int? AppliedRuleId { get; set; }
    public int? AllowedAbsentDaysForMonth { get; set; }
    public decimal BonusAmount { get; set; }

    public int TotalPresentDays { get; set; }
    public int TotalAbsentDays { get; set; }
    public List<StaffAttendanceDayResponseModel> Days { get; set; } = new();
}

public class StaffAttendanceMarkRequestModel
{
    public int StaffId { get; set; }
    public int SupervisorId { get; set; }
    public DateOnly AttendanceDate { get; set; }
    public string Status { get; set; } = string.Empty;
}

public class StaffAttendanceMarkBatchRequestModel
{
    public List<StaffAttendanceMarkRequestModel> Entries { get; set; } = new();
}

public class StaffAttendanceMarkResultModel
{
    public int StaffId { get; set; }
    public DateOnly AttendanceDate { get; set; }
    public bool IsSuccess { get; set; }
}

public class StaffAttendanceMarkBatchResponseModel
{
    public List<StaffAttendanceMarkResultModel> Results { get; set; } = new();
    public int FailureCount { get; set; }
}

public class StaffAttendanceDetailRequestModel
{
    public int StaffId { get; set; }
    public int PayrollYear { get; set; }
    public int PayrollMonth { get; set; }
}

/// <summary>
/// A staff member's payroll month: its days, counts and the rule in force. BonusEarned is true when
/// a rule is in force and the absences are within its allowed days.
/// </summary>
public class StaffAttendanceDetailResponseModel
{
    public string StaffCode { get; set; } = string.Empty;
    public string StaffName { get; set; } = string.Empty;
    public DateOnly PeriodStart { get; set; }
    public int TotalPresentDays { get; set; }
    public int TotalAbsentDays { get; set; }
    public int? AllowedAbsentDays { get; set; }
    public decimal BonusAmount { get; set; }
    public DateOnly? AppliedRuleEffectiveMonth { get; set; }
    public bool BonusEarned { get; set; }
    public List<StaffAttendanceDayResponseModel> Days { get; set; } = new();
}
