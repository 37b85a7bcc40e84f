/*
 * Integration tests for attendance bonus rules and attendance marking, which post to the web
 * service through WebServiceFactory. Staff rows are written directly through AppDbContext, while
 * rules, marks, grids and details go through the HTTP endpoints. The tests check that each month
 * keeps one live rule, that a second mark replaces the first, that the weekly grid counts only
 * days of the payroll month, and that the bonus is earned while absences stay at or below the
 * allowed number.
 */
using Database.AppDbContextModels;
using Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures;
using Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures;
using Microsoft.Extensions.DependencyInjection;
using Shared;

namespace SmartLedger.Tests;

public class AttendanceTests : IAsyncLifetime
{
    /// <summary>
    /// xUnit builds a new instance of the class for each test, so every test gets its own factory,
    /// and DisposeAsync releases it.
    /// </summary>
    private readonly WebServiceFactory _api = new();

    public ValueTask InitializeAsync() => ValueTask.CompletedTask;
    public ValueTask DisposeAsync() => _api.DisposeAsync();

    /// <summary>
    /// Adds the staff row through the DbContext, without the API, and returns the Id the database
    /// generated on SaveChanges.
    /// </summary>
    private int AddStaff(string code, string name)
    {
        using var scope = _api.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<AppDbContext>();
        var staff = new Staff { StaffCode = code, Name = name, Position = "Driver", Nrc = "1/ABC(N)123456" };
        db.Staffs.Add(staff);
        db.SaveChanges();
        return staff.Id;
    }

    private Task<Result<AttendanceBonusSettingResponseModel>> CreateRule(DateOnly month, int allowedDays, decimal amount) =>
        _api.Post<AttendanceBonusSettingResponseModel>("api/AttendanceBonusSetting/Create",
            new AttendanceBonusSettingRequestModel { EffectiveMonth = month, AllowedAbsentDays = allowedDays, BonusAmount = amount });

    /// <summary>
    /// Sends every entry in one batch; the response reports a result for each entry and a failure
    /// count.
    /// </summary>
    private Task<Result<StaffAttendanceMarkBatchResponseModel>> Mark(params (int StaffId, DateOnly Date, string Status)[] entries) =>
        _api.Post<StaffAttendanceMarkBatchResponseModel>("api/StaffAttendance/Mark", new StaffAttendanceMarkBatchRequestModel
        {
            Entries = entries.Select(e => new StaffAttendanceMarkRequestModel { StaffId = e.StaffId, AttendanceDate = e.Date, Status = e.Status }).ToList()
        });

    /// <summary>
    /// The null-forgiving Data assumes that the detail call succeeds.
    /// </summary>
    private async Task<StaffAttendanceDetailResponseModel> Detail(int staffId, int year, int month) =>
        (await _api.Post<StaffAttendanceDetailResponseModel>("api/StaffAttendance/GetStaffDetail",
            new StaffAttendanceDetailRequestModel { StaffId = staffId, PayrollYear = year, PayrollMonth = month })).Data!;

    [Fact]
    public async Task BonusRules_CrudStatusAndOneLiveRulePerMonth()
    {
        // The current month is taken from UtcNow shifted by 6.5 hours, and thisMonth is the first
        // day of that month.
        var now = DateTime.UtcNow.AddHours(6.5);
        var thisMonth = new DateOnly(now.Year, now.Month, 1);
        // Rules for two months back, last month and next month. The GetAll check below expects
        // them newest first: next month is UPCOMING, last month IN_FORCE and two months back
        // SUPERSEDED.
        Assert.True((await CreateRule(thisMonth.AddMonths(-2), 1, 10000)).IsSuccess);
        var inForce = (await CreateRule(thisMonth.AddMonths(-1), 1, 20000)).Data!;
        Assert.True((await CreateRule(thisMonth.AddMonths(1), 2, 30000)).IsSuccess);

        var statuses = (await _api.Post<List<AttendanceBonusSettingResponseModel>>("api/AttendanceBonusSetting/GetAll")).Data!.Select(x => x.Status);
        Assert.Equal(new[] { "UPCOMING", "IN_FORCE", "SUPERSEDED" }, statuses);

        // The ninth day added to last month still falls in last month, so this counts as a
        // duplicate, and the response carries the existing rule's Id.
        var duplicate = await CreateRule(thisMonth.AddMonths(-1).AddDays(9), 3, 5000);
        Assert.True(duplicate.IsDuplicateRecord());
        Assert.Equal(inForce.Id, duplicate.Data!.Id);

        // Moving the in-force rule to this month succeeds because no other rule uses this month.
        var update = new AttendanceBonusSettingRequestModel { Id = inForce.Id, EffectiveMonth = thisMonth, AllowedAbsentDays = 2, BonusAmount = 25000, Remark = "ပြင်" };
        Assert.True((await _api.Post<AttendanceBonusSettingResponseModel>("api/AttendanceBonusSetting/Update", update)).IsSuccess);
        var saved = (await _api.Post<AttendanceBonusSettingResponseModel>("api/AttendanceBonusSetting/GetById", inForce.Id)).Data!;
        Assert.Equal((thisMonth, 2, 25000m), (saved.EffectiveMonth, saved.AllowedAbsentDays, saved.BonusAmount));
        // Moving it to next month collides with the upcoming rule and is reported as a duplicate.
        update.EffectiveMonth = thisMonth.AddMonths(1);
        Assert.True((await _api.Post<AttendanceBonusSettingResponseModel>("api/AttendanceBonusSetting/Update", update)).IsDuplicateRecord());

        // After the delete the rule is NotFound, and this month is free again for a new rule.
        Assert.True((await _api.Post<AttendanceBonusSettingResponseModel>("api/AttendanceBonusSetting/Delete", inForce.Id)).IsSuccess);
        Assert.Equal(EnumRespType.NotFound, (await _api.Post<AttendanceBonusSettingResponseModel>("api/AttendanceBonusSetting/GetById", inForce.Id)).Type);
        Assert.True((await CreateRule(thisMonth, 1, 1000)).IsSuccess);
    }

    [Fact]
    public async Task Mark_ReplacesSecondMarkAndWeeklyGridCountsThePayrollMonth()
    {
        var ko = AddStaff("ST001", "Ko Aung");
        var ma = AddStaff("ST002", "Ma Hla");
        // A January 2025 rule with 1 allowed absent day and a bonus of 15000 applies to April.
        Assert.True((await CreateRule(new DateOnly(2025, 1, 1), 1, 15000)).IsSuccess);

        // The week of 27 Apr to 3 May 2025 spills from April into May.
        var marked = (await Mark((ko, new(2025, 4, 28), "ABSENT"), (ko, new(2025, 4, 29), "ABSENT"), (ko, new(2025, 5, 1), "ABSENT"),
            (ma, new(2025, 4, 28), "PRESENT"), (ma, new(2025, 4, 29), "LATE"))).Data!;
        // The single failure is the "LATE" entry; both other statuses are accepted.
        Assert.Equal(1, marked.FailureCount);
        Assert.False(marked.Results.Single(r => r.StaffId == ma && r.AttendanceDate == new DateOnly(2025, 4, 29)).IsSuccess);
        // Marking the same staff member and day again succeeds and replaces the earlier ABSENT
        // with PRESENT.
        Assert.Equal(0, (await Mark((ko, new(2025, 4, 29), "PRESENT"))).Data!.FailureCount);

        // The week runs from Sunday 27 April to Saturday 3 May, with April as the payroll month.
        // The search value matches only the first staff member's name and is written in lower
        // case.
        var grid = (await _api.Post<PagingResponse<StaffAttendanceGridRowResponseModel>>("api/StaffAttendance/GetWeeklyGrid", new StaffAttendanceGridRequestModel
        {
            WeekStart = new(2025, 4, 27), WeekEnd = new(2025, 5, 3), PayrollYear = 2025, PayrollMonth = 4,
            PageSetting = new PageSettingModel { SearchValue = "aung" }
        })).Data!;
        var row = Assert.Single(grid.DataList);
        Assert.Equal(("ST001", 7), (row.StaffCode, row.Days.Count));
        // Day by day: 27 Apr unmarked, 28 Apr ABSENT, 29 Apr PRESENT after the replacement, 30 Apr
        // unmarked, 1 May ABSENT, then 2 and 3 May unmarked.
        Assert.Equal(new string?[] { null, "ABSENT", "PRESENT", null, "ABSENT", null, null }, row.Days.Select(d => d.Status));
        // Only April days count: 1 present day (the 29th) and 1 absent day (the 28th). The absence
        // on 1 May is shown in the grid but not counted.
        Assert.Equal((1, 1), (row.TotalPresentDays, row.TotalAbsentDays));
        Assert.Equal((1, 15000m), (row.AllowedAbsentDaysForMonth, row.BonusAmount));
    }

    [Fact]
    public async Task StaffDetail_UsesTheRuleInForceAndEarnsTheBonusUpToTheAllowedDays()
    {
        var ko = AddStaff("ST001", "Ko Aung");
        // Rules for January (1 day, 10000) and March (2 days, 20000). The February rule is
        // deleted, so February falls back to the January rule.
        Assert.True((await CreateRule(new DateOnly(2025, 1, 1), 1, 10000)).IsSuccess);
        Assert.True((await CreateRule(new DateOnly(2025, 3, 1), 2, 20000)).IsSuccess);
        var deleted = (await CreateRule(new DateOnly(2025, 2, 1), 5, 99000)).Data!;
        Assert.True((await _api.Post<AttendanceBonusSettingResponseModel>("api/AttendanceBonusSetting/Delete", deleted.Id)).IsSuccess);

        // December 2024 comes before every rule, so no rule applies and no bonus is earned.
        Assert.Null((await Detail(ko, 2024, 12)).AppliedRuleEffectiveMonth);
        Assert.False((await Detail(ko, 2024, 12)).BonusEarned);

        await Mark((ko, new(2025, 2, 3), "ABSENT"), (ko, new(2025, 2, 4), "PRESENT"));
        var february = await Detail(ko, 2025, 2);
        // February uses the January rule: 1 absence against 1 allowed day earns 10000. The month
        // has 28 days in 2025.
        Assert.Equal((new DateOnly(2025, 1, 1), 10000m, 1, true), (february.AppliedRuleEffectiveMonth, february.BonusAmount, february.TotalAbsentDays, february.BonusEarned));
        Assert.Equal(28, february.Days.Count);
        // A second February absence goes over the 1 allowed day, so the bonus is lost.
        await Mark((ko, new(2025, 2, 5), "ABSENT"));
        Assert.False((await Detail(ko, 2025, 2)).BonusEarned);

        await Mark((ko, new(2025, 3, 3), "ABSENT"), (ko, new(2025, 3, 4), "ABSENT"));
        var march = await Detail(ko, 2025, 3);
        // March uses its own rule: 2 absences against 2 allowed days still earns the bonus, and a
        // third absence loses it.
        Assert.Equal((2, 2, true), (march.AllowedAbsentDays, march.TotalAbsentDays, march.BonusEarned));
        await Mark((ko, new(2025, 3, 5), "ABSENT"));
        Assert.False((await Detail(ko, 2025, 3)).BonusEarned);
    }
}
