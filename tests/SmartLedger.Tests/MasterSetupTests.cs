/*
 * Runs create, search, update and delete for categories, positions and exchange rates on a fresh
 * WebServiceFactory for each test. Page here sets only the search value. The tests show the server
 * refusing duplicate names after trimming and ignoring case. They also show it answering NotFound
 * on an ID once that row is deleted.
 */
using Domain.Features.MasterSetupFeatures.CategoryFeatures;
using Domain.Features.MasterSetupFeatures.ExchangeRateFeatures;
using Domain.Features.MasterSetupFeatures.PositionFeatures;
using Shared;

namespace SmartLedger.Tests;

public class MasterSetupTests : IAsyncLifetime
{
    private readonly WebServiceFactory _api = new();

    public ValueTask InitializeAsync() => ValueTask.CompletedTask;
    public ValueTask DisposeAsync() => _api.DisposeAsync();

    private static object Page(string? search = null) =>
        new { PageSetting = new PageSettingModel { SearchValue = search } };

    [Fact]
    public async Task Categories_CreateWithNextCodeSearchUpdateDelete()
    {
        // Before any category exists, the next code is CAT001.
        Assert.Equal("CAT001", (await _api.Post<string>("api/serialtracker/GetNextCode", "CAT")).Data);
        var request = new CategoryRequestModel { CategoryNameEn = "Raw Material", CategoryNameMm = "ကုန်ကြမ်း" };
        Assert.True((await _api.Post<CategoryResponseModel>("api/category/create", request)).IsSuccess);
        request.CategoryNameEn = "Bottle";
        // Only the English name changed and the Myanmar name is still taken, so the Myanmar name
        // alone is enough to count as a duplicate.
        Assert.True((await _api.Post<CategoryResponseModel>("api/category/create", request)).IsDuplicateRecord());
        request.CategoryNameMm = "ဘူး";
        Assert.True((await _api.Post<CategoryResponseModel>("api/category/create", request)).IsSuccess);

        // " bott" matches "Bottle" after trimming; "Raw Material" is left out.
        var found = await _api.Post<PagingResponse<CategoryResponseModel>>("api/category/getAllPaginated", Page(" bott"));
        var row = Assert.Single(found.Data!.DataList);
        Assert.Equal("CAT002", row.CateCode);

        // The update sends the existing code, and CAT002 is kept alongside the new name and
        // remark.
        var update = new CategoryRequestModel { Id = row.Id, CateCode = row.CateCode, CategoryNameEn = "Bottles", CategoryNameMm = row.CategoryNameMm, Remark = "20L" };
        Assert.True((await _api.Post<CategoryResponseModel>("api/category/update", update)).IsSuccess);
        var saved = (await _api.Post<CategoryResponseModel>("api/category/getById", row.Id)).Data!;
        Assert.Equal(("CAT002", "Bottles", "20L"), (saved.CateCode, saved.CategoryNameEn, saved.Remark));

        Assert.True((await _api.Post<CategoryResponseModel>("api/category/delete", row.Id)).IsSuccess);
        Assert.Single((await _api.Post<List<CategoryResponseModel>>("api/category/getAll")).Data!);
        Assert.Equal(EnumRespType.NotFound, (await _api.Post<CategoryResponseModel>("api/category/getById", row.Id)).Type);
        // Update on a deleted ID also answers NotFound, not success.
        Assert.Equal(EnumRespType.NotFound, (await _api.Post<CategoryResponseModel>("api/category/update", update)).Type);
    }

    [Fact]
    public async Task Positions_CreateListSearchUpdateDelete()
    {
        Assert.True((await _api.Post<PositionResponseModel>("api/position/create", new PositionRequestModel { PositionName = "Accountant" })).IsSuccess);
        Assert.True((await _api.Post<PositionResponseModel>("api/position/create", new PositionRequestModel { PositionName = "Driver" })).IsSuccess);
        // " accountant " clashes with "Accountant" once trimmed and compared without case.
        Assert.True((await _api.Post<PositionResponseModel>("api/position/create", new PositionRequestModel { PositionName = " accountant " })).IsDuplicateRecord());

        // Accountant then Driver is both the creation order and the alphabetical order, so this
        // assert holds under either ordering.
        Assert.Equal(["Accountant", "Driver"], (await _api.Post<List<PositionResponseModel>>("api/position/getAll")).Data!.Select(x => x.PositionName));
        var row = Assert.Single((await _api.Post<PagingResponse<PositionResponseModel>>("api/position/getAllPaginated", Page("driv"))).Data!.DataList);

        var update = new PositionRequestModel { Id = row.Id, PositionName = "Truck Driver", Remark = "Night" };
        Assert.True((await _api.Post<PositionResponseModel>("api/position/update", update)).IsSuccess);
        Assert.Equal("Truck Driver", (await _api.Post<PositionResponseModel>("api/position/getById", row.Id)).Data!.PositionName);

        Assert.True((await _api.Post<PositionResponseModel>("api/position/delete", row.Id)).IsSuccess);
        // A second delete of the same ID answers NotFound.
        Assert.Equal(EnumRespType.NotFound, (await _api.Post<PositionResponseModel>("api/position/delete", row.Id)).Type);
        Assert.Single((await _api.Post<List<PositionResponseModel>>("api/position/getAll")).Data!);
    }

    [Fact]
    public async Task ExchangeRates_CreateSearchUpdateDelete()
    {
        var request = new ExchangeRateRequestModel { FromCurrency = "USD", ToCurrency = "MMK", Rate = 2100.5m, StartDate = new DateOnly(2025, 1, 1) };
        Assert.True((await _api.Post<ExchangeRateResponseModel>("api/ExchangeRate/Create", request)).IsSuccess);
        // The same request is reused with only the source currency changed, and it makes a second
        // rate from THB to MMK.
        request.FromCurrency = "THB";
        Assert.True((await _api.Post<ExchangeRateResponseModel>("api/ExchangeRate/Create", request)).IsSuccess);

        var row = Assert.Single((await _api.Post<PagingResponse<ExchangeRateResponseModel>>("api/ExchangeRate/getAllPaginated", Page("usd"))).Data!.DataList);
        // "usd" matches only the first rate, and EndDate stays null when it is not sent.
        Assert.Equal((2100.5m, new DateOnly(2025, 1, 1), (DateOnly?)null), (row.Rate, row.StartDate, row.EndDate));

        // The update raises the rate to 4400 and closes the period on 2025-06-30.
        var update = new ExchangeRateRequestModel { Id = row.Id, FromCurrency = "USD", ToCurrency = "MMK", Rate = 4400, StartDate = row.StartDate, EndDate = new DateOnly(2025, 6, 30) };
        Assert.True((await _api.Post<ExchangeRateResponseModel>("api/ExchangeRate/Update", update)).IsSuccess);
        var saved = (await _api.Post<ExchangeRateResponseModel>("api/ExchangeRate/GetById", row.Id)).Data!;
        Assert.Equal((4400m, new DateOnly(2025, 6, 30)), (saved.Rate, saved.EndDate));

        Assert.True((await _api.Post<ExchangeRateResponseModel>("api/ExchangeRate/Delete", row.Id)).IsSuccess);
        Assert.Single((await _api.Post<List<ExchangeRateResponseModel>>("api/ExchangeRate/GetAll")).Data!);
        Assert.Equal(EnumRespType.NotFound, (await _api.Post<ExchangeRateResponseModel>("api/ExchangeRate/GetById", row.Id)).Type);
    }
}
