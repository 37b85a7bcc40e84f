/*
 * Exercises the purified water product, product unit and raw material endpoints through
 * WebServiceFactory, whose Post returns a Result with Data and Type. xUnit builds a new instance
 * for each test, so each test gets its own factory, and DisposeAsync releases it. The asserts on
 * IDs 1 and 2 and on first codes such as WP001, PU001 and RM001 hold only because each factory
 * starts with no rows. Across the tests, the server assigns codes and keeps them on update, and it
 * compares names and codes after trimming and ignoring case when it looks for duplicates.
 */
using Domain.Features.MasterSetupFeatures.ProductUnitFeatures;
using Domain.Features.MasterSetupFeatures.PurifiedWaterProductFeatures;
using Domain.Features.MasterSetupFeatures.RawMaterialFeatures;
using Shared;

namespace SmartLedger.Tests;

public class MasterSetupCoreTests : IAsyncLifetime
{
    private readonly WebServiceFactory _api = new();

    public ValueTask InitializeAsync() => ValueTask.CompletedTask;
    public ValueTask DisposeAsync() => _api.DisposeAsync();

    /// <summary>
    /// This is an anonymous body holding a PageSettingModel, with page 1 and size 10 unless given.
    /// </summary>
    private static object Page(string? search = null, int pageNo = 1, int pageSize = 10) =>
        new { PageSetting = new PageSettingModel { PageNo = pageNo, PageSize = pageSize, SearchValue = search } };

    /// <summary>
    /// The ProductCode sent is not used: the two products come back as WP001 and WP002.
    /// </summary>
    private Task<Result<PurifiedWaterProductResponseModel>> CreateProduct(string nameEng) =>
        _api.Post<PurifiedWaterProductResponseModel>("api/PurifiedWaterProduct/Create", new PurifiedWaterProductRequestModel
        {
            ProductCode = "ignored", ProductNameEng = nameEng, ProductName = "ရေသန့်", ProductType = "Bottle", Unit = "Btl", CreatedBy = 1
        });

    [Fact]
    public async Task PurifiedWaterProducts_CreateSearchPageUpdateDelete()
    {
        // Asking for the next code twice gives WP001 both times, so peeking does not use up the
        // serial; only the two creates move it on to WP003.
        Assert.Equal("WP001", (await _api.Post<string>("api/serialtracker/GetNextCode", "WP")).Data);
        Assert.Equal("WP001", (await _api.Post<string>("api/serialtracker/GetNextCode", "WP")).Data);
        Assert.True((await CreateProduct("Water 1L")).IsSuccess);
        Assert.True((await CreateProduct("Water 20L")).IsSuccess);
        Assert.Equal("WP003", (await _api.Post<string>("api/serialtracker/GetNextCode", "WP")).Data);

        // " 20l " matches "Water 20L" only, so the search is trimmed and ignores case.
        var found = await _api.Post<PagingResponse<PurifiedWaterProductResponseModel>>("api/PurifiedWaterProduct/getAllPaginated", Page(" 20l "));
        var row = Assert.Single(found.Data!.DataList);
        Assert.Equal("WP002", row.ProductCode);
        // With page size 1, page 2 holds the second of the 2 products, and TotalCount counts all
        // rows, not just this page.
        var page2 = await _api.Post<PagingResponse<PurifiedWaterProductResponseModel>>("api/PurifiedWaterProduct/getAllPaginated", Page(pageNo: 2, pageSize: 1));
        Assert.Equal(2, page2.Data!.TotalCount);
        Assert.Single(page2.Data.DataList);

        var first = (await _api.Post<PurifiedWaterProductResponseModel>("api/PurifiedWaterProduct/GetById", 1)).Data!;
        var update = new PurifiedWaterProductRequestModel
        {
            Id = first.Id, ProductCode = "WP009", ProductNameEng = "Water 1 Litre", ProductName = first.ProductName, ProductType = first.ProductType, Unit = first.Unit
        };
        Assert.True((await _api.Post<PurifiedWaterProductResponseModel>("api/PurifiedWaterProduct/Update", update)).IsSuccess);
        var updated = (await _api.Post<PurifiedWaterProductResponseModel>("api/PurifiedWaterProduct/GetById", 1)).Data!;
        // The update sent WP009 and no CreatedBy, yet the code stays WP001 and CreatedBy stays 1;
        // only the name changed.
        Assert.Equal(("Water 1 Litre", "WP001", 1), (updated.ProductNameEng, updated.ProductCode, updated.CreatedBy));

        // " wp002 " is product 2's code once trimmed and lowercased, and Update refuses it as a
        // duplicate.
        update.ProductCode = " wp002 ";
        var duplicate = await _api.Post<PurifiedWaterProductResponseModel>("api/PurifiedWaterProduct/Update", update);
        Assert.True(duplicate.IsDuplicateRecord());

        Assert.True((await _api.Post<PurifiedWaterProductResponseModel>("api/PurifiedWaterProduct/Delete", 2)).IsSuccess);
        Assert.Single((await _api.Post<List<PurifiedWaterProductResponseModel>>("api/PurifiedWaterProduct/GetAll")).Data!);
        Assert.Single((await _api.Post<List<ProductLookupResponseModel>>("api/PurifiedWaterProduct/lookup")).Data!);
        // The deleted ID answers NotFound, just like 99, which never existed.
        var deleted = await _api.Post<PurifiedWaterProductResponseModel>("api/PurifiedWaterProduct/GetById", 2);
        Assert.Equal(EnumRespType.NotFound, deleted.Type);
        Assert.Equal(EnumRespType.NotFound, (await _api.Post<PurifiedWaterProductResponseModel>("api/PurifiedWaterProduct/GetById", 99)).Type);
    }

    [Fact]
    public async Task ProductUnitsAndRawMaterials_JoinUnitAndRefuseDuplicateName()
    {
        // UnitCode "x" is replaced by the server, and the unit is saved as PU001.
        var unit = new ProductUnitRequestModel { UnitCode = "x", UnitNameEng = "Kilogram", UnitName = "ကီလို", Symbol = "kg" };
        Assert.True((await _api.Post<ProductUnitResponseModel>("api/ProductUnits/Create", unit)).IsSuccess);
        var units = await _api.Post<PagingResponse<ProductUnitResponseModel>>("api/ProductUnits/getAllPaginated", Page("kilo"));
        var saved = Assert.Single(units.Data!.DataList);
        Assert.Equal("PU001", saved.UnitCode);
        var lookup = Assert.Single((await _api.Post<List<UnitLookupResponseModel>>("api/ProductUnits/lookup")).Data!);
        // The lookup's DisplayText is the unit name followed by its symbol in parentheses.
        Assert.Equal("ကီလို (kg)", lookup.DisplayText);

        var material = new RawMaterialRequestModel { NameEn = "Bottle Cap", NameMm = "အဖုံး", Type = "Packaging", UnitId = saved.Id, CreatedBy = 1 };
        Assert.True((await _api.Post<RawMaterialResponseModel>("api/rawmaterial/create", material)).IsSuccess);
        var list = await _api.Post<PagingResponse<RawMaterialResponseModel>>("api/rawmaterial/getAllPaginated", Page("cap"));
        var row = Assert.Single(list.Data!.DataList);
        Assert.Equal("RM001", row.RmCode);
        // The raw material's UnitName carries the joined unit's display text.
        Assert.Equal("ကီလို (kg)", row.UnitName);
        var update = new RawMaterialRequestModel { Id = row.Id, NameEn = row.NameEn, NameMm = row.NameMm, Type = "Plastic", UnitId = saved.Id };
        Assert.True((await _api.Post<RawMaterialResponseModel>("api/rawmaterial/update", update)).IsSuccess);
        var updated = (await _api.Post<RawMaterialResponseModel>("api/rawmaterial/getById", row.Id)).Data!;
        // The update omitted CreatedBy, and the stored 1 and the RM001 code are kept.
        Assert.Equal(("Plastic", "RM001", 1), (updated.Type, updated.RmCode, updated.CreatedBy));

        // An English name that differs only in case and spaces is a duplicate, even with a
        // different NameMm.
        material.NameEn = "  BOTTLE cap ";
        material.NameMm = "အခြား";
        Assert.True((await _api.Post<RawMaterialResponseModel>("api/rawmaterial/create", material)).IsDuplicateRecord());

        // The unit can be deleted while a raw material still references it, and it then leaves the
        // lookup.
        Assert.True((await _api.Post<ProductUnitResponseModel>("api/ProductUnits/Delete", saved.Id)).IsSuccess);
        Assert.Empty((await _api.Post<List<UnitLookupResponseModel>>("api/ProductUnits/lookup")).Data!);
        Assert.Equal(EnumRespType.NotFound, (await _api.Post<ProductUnitResponseModel>("api/ProductUnits/GetById", saved.Id)).Type);
    }
}
