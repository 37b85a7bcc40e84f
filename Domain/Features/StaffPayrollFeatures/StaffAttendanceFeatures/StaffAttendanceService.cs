/*
 * Records daily PRESENT or ABSENT marks per staff member. It reads them back either as a paged
 * weekly grid with month totals or as one staff member's full month. Both reads load marks once
 * through GetMarks and then work in memory: GetDays makes one item per date and Count totals one
 * status within the month. The bonus rule in force, from GetRuleInForceAsync, is attached to each
 * grid row or detail. MarkAsync handles entries one at a time, updating the live mark on that date
 * or adding a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Database.AppDbContextModels;
using Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures;
using Microsoft.EntityFrameworkCore;
using Shared;
using Shared.Base;
using Shared.Extensions;

namespace Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures;

/// <summary>
/// One live mark per staff member and date; marking the same day again replaces its status.
/// </summary>
public class StaffAttendanceService : IStaffAttendanceService
{
    /// <summary>
    /// These strings are stored as-is and compared case-sensitively. SalaryPayoutService counts the
    /// literal "ABSENT", so Absent must keep that value.
    /// </summary>
    private const string Present = "PRESENT";
    private const string Absent = "ABSENT";

    private readonly AppDbContext _context;
    private readonly IBaseService _baseService;

    public StaffAttendanceService(AppDbContext context, IBaseService baseService)
    {
        _context = context;
        _baseService = baseService;
    }

    public async Task<Result<PagingResponse<StaffAttendanceGridRowResponseModel>>> GetWeeklyGridAsync(StaffAttendanceGridRequestModel request)
    {
        var searchableColumns = new List<string>
        {
            nameof(StaffAttendanceGridRowResponseModel.StaffCode),
            nameof(StaffAttendanceGridRowResponseModel.StaffName)
        };
        // The page is built from live staff alone, and marks are loaded afterwards only for the
        // staff on that page.
        var page = _context.Staffs
            .Where(x => !x.DelFg)
            .Select(x => new StaffAttendanceGridRowResponseModel { StaffId = x.Id, StaffCode = x.StaffCode, StaffName = x.Name })
            .Search(request.PageSetting, searchableColumns)
            .Sort(request.PageSetting)
            .ToPageResponse(request.PageSetting);

        var monthStart = new DateOnly(request.PayrollYear, request.PayrollMonth, 1);
        var monthEnd = monthStart.AddMonths(1).AddDays(-1);
        // The load range covers both the week and the month, because the week can cross a month
        // boundary. The grid days follow the week, while the totals stay within the month.
        var from = request.WeekStart < monthStart ? request.WeekStart : monthStart;
        var to = request.WeekEnd > monthEnd ? request.WeekEnd : monthEnd;
        var staffIds = page.Data!.DataList.Select(x => x.StaffId).ToList();
        // A single query fetches the marks for every staff member on the page instead of one query
        // per row.
        var marks = await GetMarks(staffIds, from, to);
        var rule = await _context.GetRuleInForceAsync(monthStart);

        foreach (var row in page.Data.DataList)
        {
            var staffMarks = marks.Where(x => x.StaffId == row.StaffId).ToList();
            row.Days = GetDays(staffMarks, request.WeekStart, request.WeekEnd);
            row.TotalPresentDays = Count(staffMarks, Present, monthStart, monthEnd);
            row.TotalAbsentDays = Count(staffMarks, Absent, monthStart, monthEnd);
            // Every row gets the same month rule, and BonusAmount falls back to 0 when there is
            // none.
            row.AppliedRuleId = rule?.Id;
            row.AllowedAbsentDaysForMonth = rule?.AllowedAbsentDays;
            row.BonusAmount = rule?.BonusAmount ?? 0;
        }

        return page;
    }

    /// <summary>
    /// Each entry is answered on its own: an unknown staff member or a status other than PRESENT or
    /// ABSENT fails that entry only.
    /// </summary>
    public async Task<Result<StaffAttendanceMarkBatchResponseModel>> MarkAsync(StaffAttendanceMarkBatchRequestModel request)
    {
        var response = new StaffAttendanceMarkBatchResponseModel();
        var now = _baseService.CurrentMyanmarDateTime;

        foreach (var entry in request.Entries)
        {
            // The status is checked first, and && skips the staff lookup when it fails. "present"
            // in lower case is rejected.
            var isValid = entry.Status is Present or Absent
                && await _context.Staffs.AnyAsync(x => x.Id == entry.StaffId && !x.DelFg);
            if (isValid)
            {
                // Looks for a live mark on the same staff member and date, so marking a day again
                // overwrites its status instead of adding a second mark.
                var item = await _context.StaffAttendances
                    .FirstOrDefaultAsync(x => x.StaffId == entry.StaffId && x.AttendanceDate == entry.AttendanceDate && !x.DelFg);
                if (item == null)
                {
                    item = new StaffAttendance { StaffId = entry.StaffId, AttendanceDate = entry.AttendanceDate, CreatedDate = now };
                    await _context.StaffAttendances.AddAsync(item);
                }
                else
                {
                    item.ModifiedDate = now;
                }
                item.Status = entry.Status;
                // Saving after each entry matters: the lookup above queries the database, so a
                // later entry in the batch for the same staff member and date only finds this mark
                // once it has been saved.
                await _context.SaveChangesAsync();
            }

            // A failed entry is still reported, with IsSuccess false, in the order it was sent.
            response.Results.Add(new StaffAttendanceMarkResultModel { StaffId = entry.StaffId, AttendanceDate = entry.AttendanceDate, IsSuccess = isValid });
        }

        response.FailureCount = response.Results.Count(x => !x.IsSuccess);
        // The call returns Success even when every entry fails; FailureCount shows how many did.
        return Result<StaffAttendanceMarkBatchResponseModel>.Success(response, "{0} is saved successfully.".Format("Attendance"));
    }

    public async Task<Result<StaffAttendanceDetailResponseModel>> GetStaffDetailAsync(StaffAttendanceDetailRequestModel request)
    {
        var staff = await _context.Staffs.FirstOrDefaultAsync(x => x.Id == request.StaffId && !x.DelFg);
        if (staff == null)
            return Result<StaffAttendanceDetailResponseModel>.NotFoundError("{0} is not found.".Format("Staff"), null);

        var monthStart = new DateOnly(request.PayrollYear, request.PayrollMonth, 1);
        var monthEnd = monthStart.AddMonths(1).AddDays(-1);
        var marks = await GetMarks(new List<int> { staff.Id }, monthStart, monthEnd);
        var rule = await _context.GetRuleInForceAsync(monthStart);
        // Counted once and used both for TotalAbsentDays and for the bonus check.
        var absentDays = Count(marks, Absent, monthStart, monthEnd);

        return Result<StaffAttendanceDetailResponseModel>.Success(new StaffAttendanceDetailResponseModel
        {
            StaffCode = staff.StaffCode,
            StaffName = staff.Name,
            PeriodStart = monthStart,
            TotalPresentDays = Count(marks, Present, monthStart, monthEnd),
            TotalAbsentDays = absentDays,
            AllowedAbsentDays = rule?.AllowedAbsentDays,
            BonusAmount = rule?.BonusAmount ?? 0,
            AppliedRuleEffectiveMonth = rule?.EffectiveMonth,
            BonusEarned = rule.IsBonusEarned(absentDays),
            Days = GetDays(marks, monthStart, monthEnd)
        }, "Success");
    }

    /// <summary>
    /// The Contains test becomes an IN filter, so an empty staffIds list gives no marks.
    /// </summary>
    private Task<List<StaffAttendance>> GetMarks(List<int> staffIds, DateOnly from, DateOnly to) =>
        _context.StaffAttendances
            .Where(x => !x.DelFg && staffIds.Contains(x.StaffId) && x.AttendanceDate >= from && x.AttendanceDate <= to)
            .ToListAsync();

    /// <summary>
    /// One day item per date from first to last, with its mark's status or null.
    /// </summary>
    private static List<StaffAttendanceDayResponseModel> GetDays(List<StaffAttendance> marks, DateOnly first, DateOnly last)
    {
        var days = new List<StaffAttendanceDayResponseModel>();
        // Both ends are included: the 1st to the 7th gives 7 items. If first is after last, the
        // list is empty. When a date has no mark, its Status is null.
        for (var date = first; date <= last; date = date.AddDays(1))
            days.Add(new StaffAttendanceDayResponseModel { AttendanceDate = date, Status = marks.FirstOrDefault(x => x.AttendanceDate == date)?.Status });
        return days;
    }

    /// <summary>
    /// The month bounds keep marks from the week that fall outside the month out of the totals.
    /// </summary>
    private static int Count(List<StaffAttendance> marks, string status, DateOnly monthStart, DateOnly monthEnd) =>
        marks.Count(x => x.Status == status && x.AttendanceDate >= monthStart && x.AttendanceDate <= monthEnd);
}
