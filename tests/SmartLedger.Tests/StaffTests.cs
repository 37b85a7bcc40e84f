/*
 * Drives the staff and staff job-history endpoints through `_api` and asserts on generated codes,
 * search, ordering and which record is in force. Each test seeds its own staff through the helpers
 * and then checks the results. The tests pass literal ids such as 1 and 3, so they rely on ids and
 * codes starting from 1 and ST001 in creation order. The last test calls
 * `StaffJobHistoryService.InForce` on an in-memory query, without going through the API.
 */
using Database.AppDbContextModels;
using Domain.Features.StaffPayrollFeatures.StaffFeatures;
using Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;
using Shared;

namespace SmartLedger.Tests;

public class StaffTests : IAsyncLifetime
{
    /// <summary>
    /// xUnit builds a new class instance for every test, so each test gets its own factory, which
    /// `DisposeAsync` releases.
    /// </summary>
    private readonly WebServiceFactory _api = new();

    public ValueTask InitializeAsync() => ValueTask.CompletedTask;
    public ValueTask DisposeAsync() => _api.DisposeAsync();

    private static DateOnly D(string date) => DateOnly.Parse(date);

    /// <summary>
    /// The NRC is built from the name so each staff member's NRC differs and can be checked by name
    /// later. The first test shows the sent `StaffCode` is replaced by a generated one. With the
    /// default salary of 0, no job record of its own appears.
    /// </summary>
    private Task<Result<StaffResponseModel>> CreateStaff(string name, string position = "Driver", decimal baseSalary = 0) =>
        _api.Post<StaffResponseModel>("api/Staff/Create", new StaffRequestModel
        {
            StaffCode = "ignored", Name = name, Position = position, Nrc = $"12/ABC(N)-{name}", Dob = D("1990-05-01"),
            Gender = "ကျား", JoinDate = D("2024-01-01"), Phone = "09-111", BaseSalary = baseSalary
        });

    private Task<Result<StaffJobHistoryResponseModel>> CreateRecord(int staffId, string position, decimal salary, string start, string? end = null) =>
        _api.Post<StaffJobHistoryResponseModel>("api/StaffJobHistory/Create", new StaffJobHistoryRequestModel
        {
            StaffId = staffId, Position = position, BaseSalary = salary, EffectiveStartDate = D(start),
            EffectiveEndDate = end == null ? null : D(end)
        });

    /// <summary>
    /// With a null `staffId` the list covers every staff member, which the later total of 4 depends
    /// on.
    /// </summary>
    private Task<Result<PagingResponse<StaffJobHistoryResponseModel>>> History(int? staffId = null) =>
        _api.Post<PagingResponse<StaffJobHistoryResponseModel>>("api/StaffJobHistory/getAllPaginated",
            new StaffJobHistoryListRequestModel { StaffId = staffId });

    [Fact]
    public async Task Staff_CreateSearchUpdateDelete()
    {
        // Before any staff exist, asking for the next "ST" code gives ST001, and the first create
        // below receives exactly that code.
        Assert.Equal("ST001", (await _api.Post<string>("api/serialtracker/GetNextCode", "ST")).Data);
        Assert.True((await CreateStaff("Aung Aung", baseSalary: 300000)).IsSuccess);
        Assert.True((await CreateStaff("Mya Mya")).IsSuccess);

        // The search value is padded and lower-case yet matches only "Aung Aung", so the search is
        // trimmed and case-insensitive.
        var found = await _api.Post<PagingResponse<StaffResponseModel>>("api/Staff/getAllPaginated",
            new StaffListRequestModel { PageSetting = new PageSettingModel { SearchValue = " aung " } });
        var row = Assert.Single(found.Data!.DataList);
        Assert.Equal("ST001", row.StaffCode);
        // The salary given on create starts the first job-history record, from the join date.
        Assert.Equal(300000, row.BaseSalary);
        var first = Assert.Single((await History(row.Id)).Data!.DataList);
        Assert.Equal(("Driver", D("2024-01-01")), (first.Position, first.EffectiveStartDate));

        var update = new StaffRequestModel
        {
            Id = row.Id, StaffCode = row.StaffCode, Name = "Aung Aung Oo", Position = row.Position, Nrc = row.Nrc, Dob = row.Dob, Gender = row.Gender, JoinDate = row.JoinDate
        };
        Assert.True((await _api.Post<StaffResponseModel>("api/Staff/Update", update)).IsSuccess);
        Assert.Equal("Aung Aung Oo", (await _api.Post<StaffResponseModel>("api/Staff/GetById", row.Id)).Data!.Name);
        // After trimming and case folding, " st002 " equals Mya Mya's ST002, so the update is
        // refused as a duplicate.
        update.StaffCode = " st002 ";
        Assert.True((await _api.Post<StaffResponseModel>("api/Staff/Update", update)).IsDuplicateRecord());

        // After the delete, `GetById` reports NotFound and `GetAll` returns only the remaining
        // staff member.
        Assert.True((await _api.Post<StaffResponseModel>("api/Staff/Delete", row.Id)).IsSuccess);
        Assert.Equal(EnumRespType.NotFound, (await _api.Post<StaffResponseModel>("api/Staff/GetById", row.Id)).Type);
        Assert.Equal("Mya Mya", Assert.Single((await _api.Post<List<StaffResponseModel>>("api/Staff/GetAll")).Data!).Name);
    }

    [Fact]
    public async Task StaffLookup_LiveStaffWithCurrentJob()
    {
        await CreateStaff("Aung Aung");
        await CreateStaff("Mya Mya", "Cashier");
        await CreateStaff("Gone");
        // Id 3 is "Gone", the third staff created, and the lookup must leave it out.
        await _api.Post<StaffResponseModel>("api/Staff/Delete", 3);
        // This record starts later than the join date, so the lookup reports Supervisor for ST001.
        // Mya Mya keeps the Cashier position given on create.
        await CreateRecord(1, "Supervisor", 400000, "2024-06-01");

        var lookup = (await _api.Post<List<StaffLookupResponseModel>>("api/StaffLookup/lookup")).Data!;
        Assert.Equal(new[] { ("ST001", "Aung Aung", "Supervisor"), ("ST002", "Mya Mya", "Cashier") },
            lookup.Select(x => (x.StaffCode, x.Name, x.Position)));
        Assert.Equal(("12/ABC(N)-Mya Mya", D("1990-05-01"), "ကျား"), (lookup[1].Nrc, lookup[1].Dob, lookup[1].Gender));
    }

    [Fact]
    public async Task JobHistory_NewestFirstFilteredByStaff_UpdateDelete()
    {
        await CreateStaff("Aung Aung");
        await CreateStaff("Mya Mya");
        // Records are inserted out of start-date order, and the list must still come back newest
        // start first.
        await CreateRecord(1, "Driver", 200000, "2023-01-01", "2023-12-31");
        await CreateRecord(1, "Supervisor", 400000, "2025-01-01");
        await CreateRecord(1, "Senior Driver", 300000, "2024-01-01", "2024-12-31");
        await CreateRecord(2, "Cashier", 250000, "2024-03-01");

        var aung = (await History(1)).Data!;
        // The count is 3, not 4, because staff created with salary 0 add no record. Across both
        // staff the total is 4.
        Assert.Equal(3, aung.TotalCount);
        Assert.Equal(new[] { "Supervisor", "Senior Driver", "Driver" }, aung.DataList.Select(x => x.Position));
        Assert.Equal(("ST001", "Aung Aung", "12/ABC(N)-Aung Aung"), (aung.DataList[0].StaffCode, aung.DataList[0].StaffName, aung.DataList[0].Nrc));
        Assert.Equal(4, (await History()).Data!.TotalCount);

        // `DataList[0]` is the Supervisor record, the newest start, which is then renamed Manager.
        var edit = (await _api.Post<StaffJobHistoryResponseModel>("api/StaffJobHistory/GetById", aung.DataList[0].Id)).Data!;
        var request = new StaffJobHistoryRequestModel
        {
            Id = edit.Id, StaffId = edit.StaffId, Position = "Manager", BaseSalary = 500000, EffectiveStartDate = edit.EffectiveStartDate
        };
        Assert.True((await _api.Post<StaffJobHistoryResponseModel>("api/StaffJobHistory/Update", request)).IsSuccess);
        Assert.Equal("Manager", (await History(1)).Data!.DataList[0].Position);

        // Deleting the newest record brings Senior Driver to the top, and `GetAll` counts the 3
        // records left across both staff.
        Assert.True((await _api.Post<StaffJobHistoryResponseModel>("api/StaffJobHistory/Delete", edit.Id)).IsSuccess);
        Assert.Equal("Senior Driver", (await History(1)).Data!.DataList[0].Position);
        Assert.Equal(3, (await _api.Post<List<StaffJobHistoryResponseModel>>("api/StaffJobHistory/GetAll")).Data!.Count);
    }

    [Fact]
    public async Task StaffSummaries_ShowTheRecordInForceToday()
    {
        await CreateStaff("Aung Aung");
        await CreateStaff("Mya Mya", "Cashier");
        await CreateRecord(1, "Driver", 200000, "2023-01-01");
        await CreateRecord(1, "Supervisor", 400000, "2024-01-01");
        // This record starts in 2999, so it is not yet in force. The summary therefore shows
        // Supervisor, the latest record already started.
        await CreateRecord(1, "Manager", 900000, "2999-01-01");

        var rows = (await _api.Post<List<StaffJobHistoryStaffSummaryResponseModel>>("api/StaffJobHistory/GetStaffSummaries",
            new StaffJobHistoryStaffSummaryListRequestModel())).Data!;
        Assert.Equal(2, rows.Count);
        Assert.Equal(("ST001", "Supervisor", 400000m, D("2024-01-01")), (rows[0].StaffCode, rows[0].Position, rows[0].BaseSalary, rows[0].EffectiveStartDate));
        // Mya Mya has no record, so her summary keeps the staff position Cashier with a null
        // salary.
        Assert.Equal(("Cashier", (decimal?)null), (rows[1].Position, rows[1].BaseSalary));

        var searched = await _api.Post<List<StaffJobHistoryStaffSummaryResponseModel>>("api/StaffJobHistory/GetStaffSummaries",
            new StaffJobHistoryStaffSummaryListRequestModel { SearchKeyword = "mya" });
        Assert.Equal("ST002", Assert.Single(searched.Data!).StaffCode);
    }

    [Fact]
    public void InForce_StartedNotEnded_LatestStartFirst()
    {
        // Each record tests one edge around 2024-06-01. Id 1 ended before it and id 5 starts after
        // it, so both are out. Id 3 ends that day and id 4 starts that day, so both ends are
        // inclusive. Id 6 is excluded by `DelFg`.
        var records = new List<StaffJobHistory>
        {
            new() { Id = 1, Position = "ended the day before", EffectiveStartDate = D("2024-01-01"), EffectiveEndDate = D("2024-05-31") },
            new() { Id = 2, Position = "open, older start", EffectiveStartDate = D("2024-02-01") },
            new() { Id = 3, Position = "ends that day", EffectiveStartDate = D("2024-03-01"), EffectiveEndDate = D("2024-06-01") },
            new() { Id = 4, Position = "starts that day", EffectiveStartDate = D("2024-06-01") },
            new() { Id = 5, Position = "starts the day after", EffectiveStartDate = D("2024-06-02") },
            new() { Id = 6, Position = "deleted", EffectiveStartDate = D("2024-06-01"), DelFg = true }
        };

        var inForce = StaffJobHistoryService.InForce(records.AsQueryable(), D("2024-06-01")).Select(x => x.Id);
        // The expected order is latest start first: 4 (06-01), then 3 (03-01), then 2 (02-01).
        Assert.Equal(new[] { 4, 3, 2 }, inForce);
    }
}
