/*
 * Tests the StaffSalaryAdvance endpoints on a fresh WebServiceFactory for each test.
 * InitializeAsync writes one staff row straight into AppDbContext, so every advance has a StaffId
 * whose code, name, position and NRC the list can join. Create posts advances with a fixed date
 * and repayment.
 */
using Database.AppDbContextModels;
using Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures;
using Microsoft.Extensions.DependencyInjection;
using Shared;

namespace SmartLedger.Tests;

public class StaffSalaryAdvanceTests : IAsyncLifetime
{
    private readonly WebServiceFactory _api = new();
    /// <summary>
    /// This is set in InitializeAsync, which xUnit runs before each test, so it always refers to
    /// the staff row seeded for this instance.
    /// </summary>
    private int _staffId;

    public async ValueTask InitializeAsync()
    {
        using var scope = _api.Services.CreateScope();
        var db = scope.ServiceProvider.GetRequiredService<AppDbContext>();
        var staff = new Staff { StaffCode = "ST001", Name = "ကိုအောင်", Position = "Driver", Nrc = "12/ABC(N)123456" };
        db.Staffs.Add(staff);
        await db.SaveChangesAsync();
        _staffId = staff.Id;
    }

    public ValueTask DisposeAsync() => _api.DisposeAsync();

    private Task<Result<StaffSalaryAdvanceResponseModel>> Create(decimal amount) =>
        _api.Post<StaffSalaryAdvanceResponseModel>("api/StaffSalaryAdvance/Create", new StaffSalaryAdvanceRequestModel
        {
            StaffId = _staffId, AdvanceAmount = amount, AdvanceDate = new DateOnly(2025, 3, 1), MonthlyRepaymentAmount = 50000
        });

    [Fact]
    public async Task Advance_CreateListJoinedWithStaffAndUpdate()
    {
        Assert.True((await Create(300000)).IsSuccess);

        // "driver" matches the staff member's position, so the search reaches into the joined
        // staff fields.
        var page = await _api.Post<PagingResponse<StaffSalaryAdvanceResponseModel>>("api/StaffSalaryAdvance/getAllPaginated",
            new StaffSalaryAdvanceListRequestModel { PageSetting = new PageSettingModel { SearchValue = "driver" } });
        var row = Assert.Single(page.Data!.DataList);
        Assert.Equal(("ST001", "ကိုအောင်", "Driver", "12/ABC(N)123456"), (row.StaffNo, row.StaffName, row.Position, row.NRCNo));
        // A new advance starts with RemainingAmount equal to its amount and is not settled.
        Assert.Equal(300000, row.RemainingAmount);
        Assert.False(row.IsSettled);

        // The update copies the row and changes only the monthly repayment and the settled flag.
        var update = new StaffSalaryAdvanceRequestModel
        {
            Id = row.Id, StaffId = row.StaffId, AdvanceDate = row.AdvanceDate, AdvanceAmount = row.AdvanceAmount,
            MonthlyRepaymentAmount = 100000, RemainingAmount = row.RemainingAmount, IsSettled = true
        };
        Assert.True((await _api.Post<StaffSalaryAdvanceResponseModel>("api/StaffSalaryAdvance/Update", update)).IsSuccess);
        var saved = (await _api.Post<StaffSalaryAdvanceResponseModel>("api/StaffSalaryAdvance/GetById", row.Id)).Data!;
        Assert.Equal((100000m, true), (saved.MonthlyRepaymentAmount, saved.IsSettled));
    }

    [Fact]
    public async Task Advance_DeleteHidesItAndMissingIdsAreNotFound()
    {
        Assert.True((await Create(100000)).IsSuccess);
        Assert.True((await Create(200000)).IsSuccess);

        // ID 1 is the first advance created, the 100000 one, so the 200000 advance is the one
        // left.
        Assert.True((await _api.Post<StaffSalaryAdvanceResponseModel>("api/StaffSalaryAdvance/Delete", 1)).IsSuccess);
        var live = Assert.Single((await _api.Post<List<StaffSalaryAdvanceResponseModel>>("api/StaffSalaryAdvance/GetAll")).Data!);
        Assert.Equal(200000, live.AdvanceAmount);
        // After the delete, GetById and a second Delete on ID 1 answer NotFound, and Update on ID
        // 99, which never existed, does too.
        Assert.Equal(EnumRespType.NotFound, (await _api.Post<StaffSalaryAdvanceResponseModel>("api/StaffSalaryAdvance/GetById", 1)).Type);
        Assert.Equal(EnumRespType.NotFound, (await _api.Post<StaffSalaryAdvanceResponseModel>("api/StaffSalaryAdvance/Delete", 1)).Type);
        Assert.Equal(EnumRespType.NotFound, (await _api.Post<StaffSalaryAdvanceResponseModel>("api/StaffSalaryAdvance/Update", new StaffSalaryAdvanceRequestModel { Id = 99 })).Type);
    }
}
