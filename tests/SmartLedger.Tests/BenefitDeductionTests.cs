/*
 * Exercises the staff benefit and deduction endpoints end to end. Staff rows are written straight
 * to the database and lines are created through the API. The tests then read back line lists,
 * per-staff totals and cross-staff summaries, before and after settling. Daily lines carry an
 * entry date and monthly lines a statement month in 2025, and cash lines count as already paid.
 */
using Database.AppDbContextModels;
using Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures;
using Microsoft.Extensions.DependencyInjection;

namespace SmartLedger.Tests;

public class BenefitDeductionTests : IAsyncLifetime
{
    /// <summary>
    /// Created for each test instance and disposed in DisposeAsync. The summary test expects
    /// exactly its own two live staff, so it relies on the factory's database holding no other
    /// staff.
    /// </summary>
    private readonly WebServiceFactory _api = new();

    public ValueTask InitializeAsync() => ValueTask.CompletedTask;
    public ValueTask DisposeAsync() => _api.DisposeAsync();

    private int AddStaff(string code, string name, bool deleted = false)
    {
        // The context comes from its own scope and is released with it. Staff are inserted
        // directly so that a deleted (DelFg) member can be set up, and the Id is read after
        // SaveChanges, once the database has assigned it.
        using var scope = _api.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<AppDbContext>();
        var staff = new Staff { StaffCode = code, Name = name, Position = "ယာဉ်မောင်း", DelFg = deleted };
        db.Staffs.Add(staff);
        db.SaveChanges();
        return staff.Id;
    }

    /// <summary>
    /// A null month makes a daily line dated 10 March 2025, and a month number makes a monthly line
    /// for that month of 2025. Every create must succeed, so a failure stops the test here.
    /// </summary>
    private async Task Create(int staffId, string name, decimal amount, bool isBenefit = true, bool isCash = false, int? month = null)
    {
        var request = new StaffBenefitDeductionRequestModel
        {
            StaffId = staffId, IsBenefit = isBenefit, BenefitName = name, Amount = amount, IsCash = isCash,
            IsMonthly = month != null, EntryDate = month == null ? new DateOnly(2025, 3, 10) : null,
            StatementMonth = month, StatementYear = month == null ? null : 2025
        };
        Assert.True((await _api.Post<StaffBenefitDeductionLineResponseModel>("api/StaffBenefitDeduction/Create", request)).IsSuccess);
    }

    private async Task<List<StaffBenefitDeductionLineResponseModel>> Lines(int staffId, bool isMonthly, string? search = null) =>
        (await _api.Post<List<StaffBenefitDeductionLineResponseModel>>("api/StaffBenefitDeduction/GetLines",
            new StaffBenefitDeductionLineListRequestModel { StaffId = staffId, IsMonthly = isMonthly, SearchKeyword = search })).Data!;

    private async Task<StaffBenefitDeductionTotalsResponseModel> Totals(int staffId) =>
        (await _api.Post<StaffBenefitDeductionTotalsResponseModel>("api/StaffBenefitDeduction/GetTotals", staffId)).Data!;

    private async Task<List<StaffBenefitDeductionStaffSummaryResponseModel>> Summaries(string? search = null) =>
        (await _api.Post<List<StaffBenefitDeductionStaffSummaryResponseModel>>("api/StaffBenefitDeduction/GetStaffSummaries",
            new StaffBenefitDeductionStaffSummaryListRequestModel { SearchKeyword = search })).Data!;

    [Fact]
    public async Task Lines_ListedByModeAndSearch()
    {
        var staffId = AddStaff("ST001", "ကိုအောင်");
        // The first two lines are daily and the third is monthly, so the daily list holds two and
        // the monthly list one.
        await Create(staffId, "Lunch", 1500);
        await Create(staffId, "Bonus Lunch", 800, isCash: true);
        await Create(staffId, "Loan", 20000, isBenefit: false, month: 3);

        Assert.Equal(2, (await Lines(staffId, isMonthly: false)).Count);
        var monthly = Assert.Single(await Lines(staffId, isMonthly: true));
        // Before settling, a monthly line's remaining balance is its full amount, 20000.
        Assert.Equal(("Loan", "ကိုအောင်", 3, 20000m), (monthly.BenefitName, monthly.StaffName, monthly.StatementMonth!.Value, monthly.RemainingBalance));
        // The keyword has padding and a different case yet still matches only "Bonus Lunch", so
        // the search trims and ignores case. As a cash line, it has a remaining balance of 0.
        var found = Assert.Single(await Lines(staffId, isMonthly: false, " bonus "));
        Assert.Equal((800m, 0m), (found.Amount, found.RemainingBalance));
    }

    [Fact]
    public async Task SummariesAndTotals_SplitSettledAndRemaining_SettleClearsThem()
    {
        var staffId = AddStaff("ST001", "ကိုအောင်");
        AddStaff("ST002", "မမြ");
        AddStaff("ST003", "ကိုဖျက်", deleted: true);
        await Create(staffId, "Paid lunch", 1000, isCash: true);
        await Create(staffId, "Lunch", 500);
        await Create(staffId, "Loan", 200, isBenefit: false, month: 3);
        await Create(staffId, "Overtime", 300, month: 5);

        // Daily: 1000 is cash and 500 is open. Monthly: the 300 benefit less the 200 deduction
        // leaves 100 open, and nothing is paid yet.
        var totals = await Totals(staffId);
        Assert.Equal((1000m, 500m, 0m, 100m), (totals.DailyCashTotal, totals.DailyRemainingTotal, totals.MonthlyCashTotal, totals.MonthlyRemainingTotal));

        // The deleted ST003 is left out of the summaries.
        Assert.Equal(["ST001", "ST002"], (await Summaries()).Select(x => x.StaffNo));
        var row = Assert.Single(await Summaries("အောင်"));
        // Only open lines count: benefits 500 + 300 = 800, deductions 200, net 600. The cash
        // line's 1000 is excluded, and the statement month is that of the latest open monthly
        // line, May.
        Assert.Equal((800m, 200m, 600m, "MAY 2025"), (row.BenefitTotal, row.DeductionTotal, row.NetPayable, row.StatementMonth));

        var settled = await _api.Post<int>("api/StaffBenefitDeduction/SettleStaff", new StaffBenefitDeductionSettleRequestModel { StaffId = staffId });
        // Settling touches the three non-cash lines and returns their count.
        Assert.Equal(3, settled.Data);
        totals = await Totals(staffId);
        // Settled lines move into the cash totals: daily 1000 + 500 = 1500, and monthly 300 - 200
        // = 100.
        Assert.Equal((1500m, 0m, 100m, 0m), (totals.DailyCashTotal, totals.DailyRemainingTotal, totals.MonthlyCashTotal, totals.MonthlyRemainingTotal));
        row = Assert.Single(await Summaries("ST001"));
        // With nothing open, the totals drop to zero and the statement month to null.
        Assert.Equal((0m, 0m, 0m, null), (row.BenefitTotal, row.DeductionTotal, row.NetPayable, row.StatementMonth));
    }
}
