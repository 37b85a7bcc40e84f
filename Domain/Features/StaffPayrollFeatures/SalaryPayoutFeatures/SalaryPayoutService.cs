/*
 * Works out a staff member's monthly pay from four sources: the job history in force at month end,
 * absent marks, the attendance bonus rule in force, and unpaid monthly benefit and deduction
 * lines, with open salary advances taken off. ComputeAsync is the only calculation. GetDetail
 * shows its result or the stored payout, Calculate stores it as Calculated, and PayOut recomputes
 * it, reduces advances and flags lines before storing it as Paid. FindAsync looks up the one live
 * payout per staff member, year and month, and once that payout is Paid it blocks both Calculate
 * and PayOut. Tracked changes on the shared context are all written by SaveAsync's single
 * SaveChangesAsync.
 */
using Database.AppDbContextModels;
using Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures;
using Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;
using Mapster;
using Microsoft.EntityFrameworkCore;
using Shared;
using Shared.Base;
using Shared.Extensions;

namespace Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures;

/// <summary>
/// A month's payout is computed from the staff member's job history, attendance, bonus rule,
/// monthly benefit and deduction lines and open advances. Calculate stores it; PayOut pays it.
/// </summary>
public class SalaryPayoutService : ISalaryPayoutService
{
    private readonly AppDbContext _context;
    private readonly IBaseService _baseService;

    public SalaryPayoutService(AppDbContext context, IBaseService baseService)
    {
        _context = context;
        _baseService = baseService;
    }

    /// <summary>
    /// The live staff who joined by the month's end, each with the net pay and status GetDetail shows.
    /// </summary>
    public async Task<Result<PagingResponse<SalaryPayoutListResponseModel>>> GetPagination(SalaryPayoutListRequestModel request)
    {
        // The last day of the month is day 1 of the next month minus a day, so February of a leap
        // year ends on the 29th. Staff who join on any day up to that point are listed.
        var monthEnd = new DateOnly(request.PayrollYear, request.PayrollMonth, 1).AddMonths(1).AddDays(-1);
        var query = _context.Staffs
            .Where(x => !x.DelFg && x.JoinDate <= monthEnd)
            .OrderBy(x => x.StaffCode)
            .Select(x => new SalaryPayoutListResponseModel { StaffId = x.Id, StaffCode = x.StaffCode, StaffName = x.Name, Position = x.Position });
        var columns = new List<string> { nameof(SalaryPayoutListResponseModel.StaffCode), nameof(SalaryPayoutListResponseModel.StaffName), nameof(SalaryPayoutListResponseModel.Position) };

        // Search, sort and paging run on the staff query first, so pay figures are filled in only
        // for the rows on the returned page.
        var response = query.Search(request.PageSetting, columns).Sort(request.PageSetting).ToPageResponse(request.PageSetting);
        foreach (var row in response.Data!.DataList)
        {
            // Every row runs a full GetDetail, which costs several queries per row. Remarks holds
            // Calculated or Paid once a payout is stored; otherwise it is whatever ComputeAsync
            // leaves, since ComputeAsync never sets it.
            var detail = (await GetDetailAsync(new SalaryPayoutRequestModel { StaffId = row.StaffId, PayrollYear = request.PayrollYear, PayrollMonth = request.PayrollMonth })).Data!;
            row.NetPay = detail.NetPay;
            row.Remarks = detail.Remarks;
        }
        return response;
    }

    /// <summary>
    /// The stored payout of the month if there is one, else the figures computed now.
    /// </summary>
    public async Task<Result<SalaryPayoutResponseModel>> GetDetailAsync(SalaryPayoutRequestModel request)
    {
        var staff = await _context.Staffs.FirstOrDefaultAsync(x => x.Id == request.StaffId && !x.DelFg);
        if (staff == null)
            return Result<SalaryPayoutResponseModel>.NotFoundError("{0} is not found.".Format("Staff"));

        // A stored payout wins over fresh figures. After Calculate, later attendance or advance
        // changes do not show here until Calculate or PayOut runs again.
        var stored = await FindAsync(request);
        if (stored == null)
            return Result<SalaryPayoutResponseModel>.Success((await ComputeAsync(staff, request)).Payout, "Success");

        var payout = stored.Adapt<SalaryPayoutResponseModel>();
        payout.StaffCode = staff.StaffCode;
        payout.StaffName = staff.Name;
        payout.Position = staff.Position;
        // A payout is stored only after ComputeAsync has found job history, so a stored row always
        // has one.
        payout.HasJobHistory = true;
        return Result<SalaryPayoutResponseModel>.Success(payout, "Success");
    }

    /// <summary>
    /// Computes and stores the month's payout; again recomputes it until it is paid.
    /// </summary>
    public async Task<Result<SalaryPayoutResponseModel>> CalculateAsync(SalaryPayoutRequestModel request)
    {
        var staff = await _context.Staffs.FirstOrDefaultAsync(x => x.Id == request.StaffId && !x.DelFg);
        if (staff == null)
            return Result<SalaryPayoutResponseModel>.NotFoundError("{0} is not found.".Format("Staff"));

        var stored = await FindAsync(request);
        // With no stored row the test is false, so the first Calculate goes ahead.
        if (stored?.Remarks == SalaryPayoutStatus.Paid)
            return Result<SalaryPayoutResponseModel>.BadRequestError("{0} is already paid.".Format("Salary payout"));

        var computed = await ComputeAsync(staff, request);
        // Nothing is stored for a month without job history.
        if (!computed.Payout.HasJobHistory)
            return Result<SalaryPayoutResponseModel>.BadRequestError("{0} is not found.".Format("Job history of the month"));

        // Passing stored updates an existing Calculated row in place instead of adding a second
        // one for the month.
        await SaveAsync(stored, computed.Payout, SalaryPayoutStatus.Calculated);
        return Result<SalaryPayoutResponseModel>.Success(computed.Payout, "{0} is calculated successfully.".Format("Salary payout"));
    }

    /// <summary>
    /// Pays a calculated payout: its figures are computed once more so that the stored payout holds
    /// exactly what is paid, each repayment is taken off its advance (settled at zero) and the
    /// counted benefit and deduction lines are settled, all in one save.
    /// </summary>
    public async Task<Result<SalaryPayoutResponseModel>> PayOutAsync(SalaryPayoutRequestModel request)
    {
        var staff = await _context.Staffs.FirstOrDefaultAsync(x => x.Id == request.StaffId && !x.DelFg);
        if (staff == null)
            return Result<SalaryPayoutResponseModel>.NotFoundError("{0} is not found.".Format("Staff"));

        var stored = await FindAsync(request);
        // PayOut needs a payout that Calculate has already stored.
        if (stored == null)
            return Result<SalaryPayoutResponseModel>.BadRequestError("{0} is not calculated.".Format("Salary payout"));
        if (stored.Remarks == SalaryPayoutStatus.Paid)
            return Result<SalaryPayoutResponseModel>.BadRequestError("{0} is already paid.".Format("Salary payout"));

        // Recomputed so that the paid figures reflect the data as it is now, not as it was when
        // Calculate ran.
        var computed = await ComputeAsync(staff, request);
        if (!computed.Payout.HasJobHistory)
            return Result<SalaryPayoutResponseModel>.BadRequestError("{0} is not found.".Format("Job history of the month"));

        var now = _baseService.CurrentMyanmarDateTime;
        // ComputeAsync caps each repayment at RemainingAmount, so the balance never drops below
        // zero. With 30,000 remaining and a monthly amount of 50,000, the repayment is 30,000, the
        // balance becomes 0 and the advance is settled.
        foreach (var (advance, repayment) in computed.Repayments)
        {
            advance.RemainingAmount -= repayment;
            advance.IsSettled = advance.RemainingAmount <= 0;
            advance.ModifiedDate = now;
        }
        // IsCash true takes these lines out of every later ComputeAsync, which reads only lines
        // that are not IsCash, so no line is counted twice.
        foreach (var line in computed.Lines)
        {
            line.IsCash = true;
            line.ModifiedDate = now;
        }

        // The advance and line changes above are tracked entities, so SaveAsync's one
        // SaveChangesAsync writes them together with the Paid payout.
        await SaveAsync(stored, computed.Payout, SalaryPayoutStatus.Paid);
        return Result<SalaryPayoutResponseModel>.Success(computed.Payout, "{0} is paid successfully.".Format("Salary payout"));
    }

    /// <summary>
    /// Matches the live payout for the staff member, year and month. If more than one exists,
    /// FirstOrDefaultAsync returns any one of them.
    /// </summary>
    private Task<SalaryPayout?> FindAsync(SalaryPayoutRequestModel request) =>
        _context.SalaryPayouts.FirstOrDefaultAsync(x => !x.DelFg && x.StaffId == request.StaffId && x.PayrollYear == request.PayrollYear && x.PayrollMonth == request.PayrollMonth);

    /// <summary>
    /// Stores the figures with their status and GeneratedAt, over the stored payout if there is one.
    /// </summary>
    private async Task SaveAsync(SalaryPayout? stored, SalaryPayoutResponseModel payout, string status)
    {
        var now = _baseService.CurrentMyanmarDateTime;
        // Set on the response as well, so the caller sees the saved status and GeneratedAt.
        payout.Remarks = status;
        payout.GeneratedAt = now;
        if (stored == null)
        {
            var item = payout.Adapt<SalaryPayout>();
            item.CreatedDate = now;
            await _context.SalaryPayouts.AddAsync(item);
        }
        else
        {
            // Copies the new figures onto the tracked stored row, so it is updated instead of
            // duplicated.
            payout.Adapt(stored);
            stored.ModifiedDate = now;
        }
        await _context.SaveChangesAsync();
    }

    /// <summary>
    /// Pairs the figures with the tracked advance and line entities, which PayOut changes in place
    /// before saving.
    /// </summary>
    private record Computation(
        SalaryPayoutResponseModel Payout,
        List<(StaffSalaryAdvance Advance, decimal Repayment)> Repayments,
        List<StaffBenefitDeduction> Lines);

    /// <summary>
    /// The month's figures: nothing is calculated without a job-history record in force at
    /// the month's end. The repayments and lines are the tracked rows that PayOut changes.
    /// </summary>
    private async Task<Computation> ComputeAsync(Staff staff, SalaryPayoutRequestModel request)
    {
        var monthStart = new DateOnly(request.PayrollYear, request.PayrollMonth, 1);
        var monthEnd = monthStart.AddMonths(1).AddDays(-1);
        // The month's length comes from its last day, for example 30 for a 30-day month.
        var daysInMonth = monthEnd.Day;
        var payout = new SalaryPayoutResponseModel
        {
            StaffId = staff.Id, StaffCode = staff.StaffCode, StaffName = staff.Name, Position = staff.Position,
            PayrollYear = request.PayrollYear, PayrollMonth = request.PayrollMonth
        };

        // Takes the first job-history row that InForce yields for the month end. Without one, the
        // payout goes back with HasJobHistory false and empty lists, which Calculate and PayOut
        // refuse.
        var job = await StaffJobHistoryService.InForce(_context.StaffJobHistories, monthEnd).FirstOrDefaultAsync(h => h.StaffId == staff.Id);
        if (job == null)
            return new Computation(payout, new(), new());

        payout.HasJobHistory = true;
        payout.BaseSalary = job.BaseSalary;
        // Pay is prorated only when the staff member joined after the 1st and within this month.
        // Someone who joined earlier gets the full salary.
        payout.IsProrated = staff.JoinDate > monthStart && staff.JoinDate <= monthEnd;
        payout.ProratedDays = payout.IsProrated ? monthEnd.DayNumber - staff.JoinDate.DayNumber + 1 : 0;
        // In a 30-day month, joining on the 21st gives 30 - 21 + 1 = 10 days. A 300,000 salary
        // then becomes 300,000 * 10 / 30 = 100,000.
        var baseAmount = payout.IsProrated ? job.BaseSalary * payout.ProratedDays / daysInMonth : job.BaseSalary;

        // The daily rate always uses the full BaseSalary, even when prorated: 300,000 / 30 =
        // 10,000. Two ABSENT marks in the month therefore deduct 20,000.
        payout.DailyRate = job.BaseSalary / daysInMonth;
        payout.TotalAbsentDays = await _context.StaffAttendances.CountAsync(x => !x.DelFg && x.StaffId == staff.Id && x.Status == "ABSENT" && x.AttendanceDate >= monthStart && x.AttendanceDate <= monthEnd);
        payout.AbsentDeduction = payout.DailyRate * payout.TotalAbsentDays;

        // The rule may be null. BonusAmount is read only when IsBonusEarned reports true;
        // otherwise the bonus is 0.
        var rule = await _context.GetRuleInForceAsync(monthStart);
        payout.AllowedAbsentDays = rule?.AllowedAbsentDays;
        payout.IsBonus = rule.IsBonusEarned(payout.TotalAbsentDays);
        payout.BonusAmount = payout.IsBonus ? rule!.BonusAmount : 0;

        // Only monthly lines for this statement year and month that are not yet IsCash are
        // counted. They are loaded as tracked entities so PayOut can flag them.
        var lines = await _context.StaffBenefitDeductions
            .Where(x => !x.DelFg && !x.IsCash && x.IsMonthly && x.StaffId == staff.Id && x.StatementYear == request.PayrollYear && x.StatementMonth == request.PayrollMonth)
            .ToListAsync();
        payout.Allowances = lines.Where(x => x.IsBenefit).Sum(x => x.Amount);
        payout.Deductions = lines.Where(x => !x.IsBenefit).Sum(x => x.Amount);

        var advances = await _context.StaffSalaryAdvances
            .Where(x => !x.DelFg && !x.IsSettled && x.StaffId == staff.Id && x.AdvanceDate <= monthEnd)
            .ToListAsync();
        // Each unsettled advance taken by month end repays the smaller of its monthly amount and
        // its balance. With 80,000 remaining and 50,000 monthly, the repayment is 50,000.
        var repayments = advances.Select(x => (x, Math.Min(x.MonthlyRepaymentAmount, x.RemainingAmount))).ToList();
        payout.AdvanceRepayment = repayments.Sum(x => x.Item2);
        // The balance still owed after this month's repayments, for example 80,000 - 50,000 =
        // 30,000.
        payout.CarryOverDebt = advances.Sum(x => x.RemainingAmount) - payout.AdvanceRepayment;

        // For example, 300,000 - 20,000 + 0 + 10,000 - 5,000 - 50,000 = 235,000. Nothing floors
        // the result, so it goes negative when the subtractions exceed the additions.
        payout.NetPay = baseAmount - payout.AbsentDeduction + payout.BonusAmount + payout.Allowances - payout.Deductions - payout.AdvanceRepayment;
        return new Computation(payout, repayments, lines);
    }
}
