using System;
using System.Linq;
using System.Threading.Tasks;
using Database.AppDbContextModels;
using Microsoft.EntityFrameworkCore;

namespace Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures;

/// <summary>
/// The bonus rule of a month, shared by attendance and salary payout.
/// </summary>
public static class AttendanceBonusRules
{
    /// <summary>
    /// The rule in force for the month of the given date: the live rule with the latest
    /// EffectiveMonth at or before that month; null when there is none.
    /// </summary>
    public static Task<AttendanceBonusSetting?> GetRuleInForceAsync(this AppDbContext context, DateOnly month)
    {
        var monthStart = new DateOnly(month.Year, month.Month, 1);
        return context.AttendanceBonusSettings
            .Where(x => !x.DelFg && x.EffectiveMonth <= monthStart)
            .OrderByDescending(x => x.EffectiveMonth)
            .FirstOrDefaultAsync();
    }

    /// <summary>
    /// The bonus is earned when a rule is in force and the absences are within its allowed days.
    /// </summary>
    public static bool IsBonusEarned(this AttendanceBonusSetting? rule, int absentDays) =>
        rule != null && absentDays <= rule.AllowedAbsentDays;
}
