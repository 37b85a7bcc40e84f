/*
 * Checks the salary payout for June 2026. Rows are seeded straight into AppDbContext, then the
 * SalaryPayout endpoints are called. GetDetail computes figures at any time, Calculate stores
 * them, and PayOut is accepted only after Calculate. Once a payout is paid, both PayOut and
 * Calculate answer BadRequest. Paying out reduces the advances it repaid and marks the counted
 * benefit and deduction lines as cash, so the test reads those tables back through Db.
 */
using Database.AppDbContextModels;
using Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Shared;

namespace SmartLedger.Tests;

public class SalaryPayoutTests : IAsyncLifetime
{
    private readonly WebServiceFactory _api = new();

    public ValueTask InitializeAsync() => ValueTask.CompletedTask;
    public ValueTask DisposeAsync() => _api.DisposeAsync();

    private static DateOnly D(string date) => DateOnly.Parse(date);

    // June 2026 has 30 days: a base salary of 300,000 is 10,000 a day.
    private static readonly SalaryPayoutRequestModel June = new() { PayrollYear = 2026, PayrollMonth = 6 };

    /// <summary>
    /// Each call opens its own DI scope, so every unit of work gets a fresh AppDbContext that is
    /// disposed with the scope.
    /// </summary>
    private async Task<T> Db<T>(Func<AppDbContext, Task<T>> work)
    {
        using var scope = _api.Services.CreateScope();
        return await work(scope.ServiceProvider.GetRequiredService<AppDbContext>());
    }

    /// <summary>
    /// At least one row is needed: the Id of rows[0] is read after saving.
    /// </summary>
    private Task<int> Seed(params AuditEntity[] rows) => Db(async db =>
    {
        db.AddRange(rows);
        await db.SaveChangesAsync();
        return rows[0].Id;
    });

    /// <summary>
    /// The staff row is saved first so its generated Id exists before the job history points at it;
    /// a null base salary adds no job history at all.
    /// </summary>
    private Task<int> SeedStaff(string code, string join, decimal? baseSalary) => Db(async db =>
    {
        var staff = new Staff { StaffCode = code, Name = $"Staff {code}", Position = "Driver", Nrc = code, Gender = "ကျား", JoinDate = D(join) };
        db.Add(staff);
        await db.SaveChangesAsync();
        if (baseSalary != null)
            db.Add(new StaffJobHistory { StaffId = staff.Id, Position = "Driver", BaseSalary = baseSalary.Value, EffectiveStartDate = D(join) });
        await db.SaveChangesAsync();
        return staff.Id;
    });

    private static SalaryPayoutRequestModel For(int staffId) => new() { StaffId = staffId, PayrollYear = June.PayrollYear, PayrollMonth = June.PayrollMonth };

    private Task<Result<SalaryPayoutResponseModel>> Post(string action, int staffId) =>
        _api.Post<SalaryPayoutResponseModel>($"api/SalaryPayout/{action}", For(staffId));

    private static StaffAttendance Mark(int staffId, string date, string status) => new() { StaffId = staffId, AttendanceDate = D(date), Status = status };

    /// <summary>
    /// By default a line is for June, monthly and not cash; the test varies one of these at a time.
    /// </summary>
    private static StaffBenefitDeduction Line(int staffId, bool isBenefit, decimal amount, int month = 6, bool isMonthly = true, bool isCash = false) =>
        new() { StaffId = staffId, IsBenefit = isBenefit, Name = "line", Amount = amount, IsMonthly = isMonthly, StatementYear = 2026, StatementMonth = month, IsCash = isCash };

    /// <summary>
    /// AdvanceAmount is fixed at 100000; only the date, monthly repayment and remaining amount
    /// matter to the payout.
    /// </summary>
    private static StaffSalaryAdvance Advance(int staffId, string date, decimal monthly, decimal remaining) =>
        new() { StaffId = staffId, AdvanceAmount = 100000, AdvanceDate = D(date), MonthlyRepaymentAmount = monthly, RemainingAmount = remaining };

    [Fact]
    public async Task ListDetailCalculatePayOut_NetPayTakesEveryTerm()
    {
        var staffId = await SeedStaff("ST001", "2024-01-01", 300000);
        // Only the June absences count (2); the May absence and the present day do not. The cash
        // line, the July line and the non-monthly line are left out of the 50000 allowances. The
        // May advance repays 30000 and the March one its last 5000, making 35000; the July advance
        // is not yet due.
        await Seed(
            Mark(staffId, "2026-06-02", "ABSENT"), Mark(staffId, "2026-06-03", "ABSENT"), Mark(staffId, "2026-06-04", "PRESENT"),
            Mark(staffId, "2026-05-29", "ABSENT"),
            new AttendanceBonusSetting { EffectiveMonth = D("2026-01-01"), AllowedAbsentDays = 2, BonusAmount = 25000 },
            Line(staffId, true, 50000), Line(staffId, false, 15000),
            Line(staffId, true, 7000, isCash: true), Line(staffId, true, 8000, month: 7), Line(staffId, true, 9000, isMonthly: false),
            Advance(staffId, "2026-05-01", 30000, 40000), Advance(staffId, "2026-03-01", 30000, 5000), Advance(staffId, "2026-07-01", 30000, 100000));

        var detail = (await Post("GetDetail", staffId)).Data!;
        // The base salary of 300000 over 30 days gives a daily rate of 10000, and the 2024 join
        // date means no proration.
        Assert.Equal((true, 300000m, false, 10000m), (detail.HasJobHistory, detail.BaseSalary, detail.IsProrated, detail.DailyRate));
        // 2 absences at 10000 give 20000, and 2 absences do not exceed the 2 allowed, so the 25000
        // bonus is kept.
        Assert.Equal((2, 20000m, 2, true, 25000m), (detail.TotalAbsentDays, detail.AbsentDeduction, detail.AllowedAbsentDays, detail.IsBonus, detail.BonusAmount));
        // CarryOverDebt 10000 is what stays on the May advance after its 30000 repayment: 40000 -
        // 30000.
        Assert.Equal((50000m, 15000m, 35000m, 10000m), (detail.Allowances, detail.Deductions, detail.AdvanceRepayment, detail.CarryOverDebt));
        // 300,000 - 20,000 + 25,000 + 50,000 - 15,000 - 35,000
        Assert.Equal(305000m, detail.NetPay);
        Assert.Equal(SalaryPayoutStatus.NotCalculated, detail.Remarks);

        var list = await _api.Post<PagingResponse<SalaryPayoutListResponseModel>>("api/SalaryPayout/GetAllPaginated",
            new SalaryPayoutListRequestModel { PayrollYear = 2026, PayrollMonth = 6, PageSetting = new PageSettingModel { SearchValue = "st001" } });
        var row = Assert.Single(list.Data!.DataList);
        Assert.Equal(("ST001", "Driver", 305000m, SalaryPayoutStatus.NotCalculated), (row.StaffCode, row.Position, row.NetPay, row.Remarks));

        // PayOut fails while the payout has not been calculated.
        Assert.False((await Post("PayOut", staffId)).IsSuccess);
        Assert.True((await Post("Calculate", staffId)).IsSuccess);
        var calculated = (await Post("GetDetail", staffId)).Data!;
        Assert.Equal((SalaryPayoutStatus.Calculated, 305000m), (calculated.Remarks, calculated.NetPay));
        Assert.NotNull(calculated.GeneratedAt);

        Assert.True((await Post("PayOut", staffId)).IsSuccess);
        Assert.Equal(SalaryPayoutStatus.Paid, (await Post("GetDetail", staffId)).Data!.Remarks);
        var advances = await Db(db => db.StaffSalaryAdvances.OrderBy(x => x.Id).Select(x => new { x.RemainingAmount, x.IsSettled }).ToListAsync());
        // After payout, the May advance drops to 10000 and stays open, the March advance reaches 0
        // and is settled, and the July advance is untouched.
        Assert.Equal(new[] { (10000m, false), (0m, true), (100000m, false) }, advances.Select(x => (x.RemainingAmount, x.IsSettled)));
        var settled = await Db(db => db.StaffBenefitDeductions.OrderBy(x => x.Id).Select(x => x.IsCash).ToListAsync());
        // The 50000 benefit and the 15000 deduction are now cash alongside the line that already
        // was; the July and non-monthly lines stay false.
        Assert.Equal(new[] { true, true, true, false, false }, settled);

        // After payment, both actions are refused as BadRequest.
        Assert.Equal(EnumRespType.BadRequest, (await Post("PayOut", staffId)).Type);
        Assert.Equal(EnumRespType.BadRequest, (await Post("Calculate", staffId)).Type);
    }

    [Fact]
    public async Task NoJobHistory_IsNotCalculated()
    {
        var staffId = await SeedStaff("ST001", "2024-01-01", null);

        var detail = (await Post("GetDetail", staffId)).Data!;
        Assert.Equal((false, 0m, SalaryPayoutStatus.NotCalculated), (detail.HasJobHistory, detail.NetPay, detail.Remarks));
        // Without a job history there is no base salary, so Calculate answers BadRequest instead
        // of storing a zero payout.
        Assert.Equal(EnumRespType.BadRequest, (await Post("Calculate", staffId)).Type);
    }

    [Fact]
    public async Task JoinedMidMonth_IsProrated_AndBonusMissedOverAllowedDays()
    {
        // Joining on June 16 leaves days 16 to 30, which is 15 prorated days.
        var staffId = await SeedStaff("ST001", "2026-06-16", 300000);
        await Seed(Mark(staffId, "2026-06-20", "ABSENT"),
            new AttendanceBonusSetting { EffectiveMonth = D("2026-06-01"), AllowedAbsentDays = 0, BonusAmount = 25000 });

        var payout = (await Post("Calculate", staffId)).Data!;
        Assert.Equal((true, 15, 10000m), (payout.IsProrated, payout.ProratedDays, payout.AbsentDeduction));
        Assert.Equal((false, 0m), (payout.IsBonus, payout.BonusAmount));
        // 300,000 x 15 / 30 - 10,000
        Assert.Equal(140000m, payout.NetPay);
    }
}
