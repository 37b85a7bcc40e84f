/*
 * Records a staff member's benefit and deduction lines and reads them back as a list, as signed
 * totals and as per-staff summaries. Every read skips soft-deleted lines (DelFg), and the
 * summaries count only lines whose IsCash is still false. SettleStaffAsync is the only step that
 * sets IsCash. It takes a staff member's open lines out of the summaries and moves them from the
 * remaining totals into the cash totals.
 */
using System.Globalization;
using Database.AppDbContextModels;
using Microsoft.EntityFrameworkCore;
using Shared;
using Shared.Base;
using Shared.Extensions;

namespace Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures;

/// <summary>
/// Benefits count plus and deductions minus in every total; a line is settled once IsCash is set.
/// </summary>
public class StaffBenefitDeductionService : IStaffBenefitDeductionService
{
    private readonly AppDbContext _context;
    private readonly IBaseService _baseService;

    public StaffBenefitDeductionService(AppDbContext context, IBaseService baseService)
    {
        _context = context;
        _baseService = baseService;
    }

    public async Task<Result<StaffBenefitDeductionLineResponseModel>> CreateAsync(StaffBenefitDeductionRequestModel request)
    {
        // The request is copied field for field, except that BenefitName is stored as Name and the
        // creation time comes from the base service. Amount is kept as entered, and IsBenefit
        // alone decides its sign later.
        var item = new StaffBenefitDeduction
        {
            StaffId = request.StaffId,
            IsBenefit = request.IsBenefit,
            Name = request.BenefitName,
            Amount = request.Amount,
            IsMonthly = request.IsMonthly,
            EntryDate = request.EntryDate,
            StatementMonth = request.StatementMonth,
            StatementYear = request.StatementYear,
            IsCash = request.IsCash,
            Description = request.Description,
            CreatedDate = _baseService.CurrentMyanmarDateTime
        };

        await _context.StaffBenefitDeductions.AddAsync(item);
        await _context.SaveChangesAsync();

        return Result<StaffBenefitDeductionLineResponseModel>.Success("{0} is created successfully.".Format("Benefit / Deduction"));
    }

    public async Task<Result<List<StaffBenefitDeductionLineResponseModel>>> GetLinesAsync(StaffBenefitDeductionLineListRequestModel request)
    {
        // Each call lists one kind of line: the request's IsMonthly picks either the daily or the
        // monthly lines of that staff member.
        var lines = _context.StaffBenefitDeductions
            .Where(x => !x.DelFg && x.StaffId == request.StaffId && x.IsMonthly == request.IsMonthly);

        if (!string.IsNullOrWhiteSpace(request.SearchKeyword))
        {
            // Both sides of each Contains are lower-cased, so the match ignores case, and a null
            // Description is tested first so it never matches.
            var keyword = request.SearchKeyword.Trim().ToLower();
            lines = lines.Where(x => x.Name.ToLower().Contains(keyword)
                                     || (x.Description != null && x.Description.ToLower().Contains(keyword)));
        }

        // The inner join drops lines whose StaffId has no staff row. It does not check the staff
        // member's DelFg, so lines of a deleted staff member are still listed, newest Id first.
        var data = await (from x in lines
                          join s in _context.Staffs on x.StaffId equals s.Id
                          orderby x.Id descending
                          select new StaffBenefitDeductionLineResponseModel
                          {
                              Id = x.Id,
                              StaffId = x.StaffId,
                              StaffName = s.Name,
                              IsBenefit = x.IsBenefit,
                              BenefitName = x.Name,
                              Amount = x.Amount,
                              IsMonthly = x.IsMonthly,
                              EntryDate = x.EntryDate,
                              StatementMonth = x.StatementMonth,
                              StatementYear = x.StatementYear,
                              IsCash = x.IsCash,
                              Description = x.Description,
                              RemainingBalance = x.IsCash ? 0 : x.Amount
                          }).ToListAsync();

        return Result<List<StaffBenefitDeductionLineResponseModel>>.Success(data);
    }

    public async Task<Result<StaffBenefitDeductionTotalsResponseModel>> GetTotalsAsync(int staffId)
    {
        // Only the signed amount and the two flags are fetched, so a benefit of 1000 comes back as
        // 1000 and a deduction of 300 as -300.
        var lines = await _context.StaffBenefitDeductions
            .Where(x => !x.DelFg && x.StaffId == staffId)
            .Select(x => new { x.IsMonthly, x.IsCash, Amount = x.IsBenefit ? x.Amount : -x.Amount })
            .ToListAsync();

        // Each total sums one of the four daily or monthly, settled or open groups in memory, and
        // a group with no lines sums to 0. An open daily benefit of 1000 and an open daily
        // deduction of 300 give a DailyRemainingTotal of 700.
        return Result<StaffBenefitDeductionTotalsResponseModel>.Success(new StaffBenefitDeductionTotalsResponseModel
        {
            DailyCashTotal = lines.Where(x => !x.IsMonthly && x.IsCash).Sum(x => x.Amount),
            DailyRemainingTotal = lines.Where(x => !x.IsMonthly && !x.IsCash).Sum(x => x.Amount),
            MonthlyCashTotal = lines.Where(x => x.IsMonthly && x.IsCash).Sum(x => x.Amount),
            MonthlyRemainingTotal = lines.Where(x => x.IsMonthly && !x.IsCash).Sum(x => x.Amount)
        });
    }

    public async Task<Result<List<StaffBenefitDeductionStaffSummaryResponseModel>>> GetStaffSummariesAsync(StaffBenefitDeductionStaffSummaryListRequestModel request)
    {
        var unsettled = _context.StaffBenefitDeductions.Where(x => !x.DelFg && !x.IsCash);
        var staffs = _context.Staffs.Where(x => !x.DelFg);

        if (!string.IsNullOrWhiteSpace(request.SearchKeyword))
        {
            var keyword = request.SearchKeyword.Trim().ToLower();
            // The keyword is matched against the staff row's own Position, not the position from
            // job history.
            staffs = staffs.Where(x => x.StaffCode.ToLower().Contains(keyword)
                                       || x.Name.ToLower().Contains(keyword)
                                       || x.Position.ToLower().Contains(keyword));
        }

        // The unsettled query is folded in as per-staff subqueries, so the summary runs as one
        // database query. Benefit and deduction totals are summed separately and both stay
        // positive. Only open monthly lines feed LatestMonth: month 11 of year Y gives Y*100+11,
        // which beats month 9 of Y and loses to month 1 of Y+1.
        var rows = await staffs
            .OrderBy(s => s.StaffCode)
            .Select(s => new
            {
                s.Id,
                s.StaffCode,
                s.Name,
                s.Position,
                BenefitTotal = unsettled.Where(l => l.StaffId == s.Id && l.IsBenefit).Sum(l => l.Amount),
                DeductionTotal = unsettled.Where(l => l.StaffId == s.Id && !l.IsBenefit).Sum(l => l.Amount),
                // year * 100 + month, so the largest is the latest month
                LatestMonth = unsettled.Where(l => l.StaffId == s.Id && l.IsMonthly).Max(l => l.StatementYear * 100 + l.StatementMonth)
            })
            .ToListAsync();

        // The response is shaped in memory. NetPayable subtracts the two positive totals, so 1000
        // in benefits and 300 in deductions give 700. The encoded month is split back into year (m
        // / 100) and month (m % 100), then printed as the upper-case month name and year in the
        // invariant culture.
        var data = rows.Select(r => new StaffBenefitDeductionStaffSummaryResponseModel
        {
            StaffId = r.Id,
            StaffNo = r.StaffCode,
            StaffNameMyanmar = r.Name,
            PositionNameMyanmar = r.Position,
            BenefitTotal = r.BenefitTotal,
            DeductionTotal = r.DeductionTotal,
            NetPayable = r.BenefitTotal - r.DeductionTotal,
            StatementMonth = r.LatestMonth is int m
                ? new DateOnly(m / 100, m % 100, 1).ToString("MMMM yyyy", CultureInfo.InvariantCulture).ToUpperInvariant()
                : null
        }).ToList();

        return Result<List<StaffBenefitDeductionStaffSummaryResponseModel>>.Success(data);
    }

    public async Task<Result<int>> SettleStaffAsync(StaffBenefitDeductionSettleRequestModel request)
    {
        var now = _baseService.CurrentMyanmarDateTime;
        // ExecuteUpdateAsync runs one bulk UPDATE in the database without loading or tracking
        // rows, and it returns the number of rows changed. Lines that are already settled are
        // filtered out, so a second call for the same staff member returns 0.
        var count = await _context.StaffBenefitDeductions
            .Where(x => !x.DelFg && !x.IsCash && x.StaffId == request.StaffId)
            .ExecuteUpdateAsync(s => s.SetProperty(x => x.IsCash, true).SetProperty(x => x.ModifiedDate, now));

        return Result<int>.Success(count, "{0} is settled successfully.".Format("Benefit / Deduction"));
    }
}
