/*
 * Drives the village (township list) and pricing-term endpoints through create, search, update,
 * duplicate refusal, delete and not-found. Both list endpoints get a request built by `Page` that
 * carries only a search value. The pricing test seeds one product and one unit first so their ids
 * are 1, and it relies on term ids following creation order.
 */
using Domain.Features.MasterSetupFeatures.PricingTermFeatures;
using Domain.Features.MasterSetupFeatures.ProductUnitFeatures;
using Domain.Features.MasterSetupFeatures.PurifiedWaterProductFeatures;
using Domain.Features.MasterSetupFeatures.TownshipListFeatures;
using Shared;

namespace SmartLedger.Tests;

public class TownshipPricingTests : IAsyncLifetime
{
    private readonly WebServiceFactory _api = new();

    public ValueTask InitializeAsync() => ValueTask.CompletedTask;
    public ValueTask DisposeAsync() => _api.DisposeAsync();

    /// <summary>
    /// The anonymous object sends only `PageSetting`, so the same builder serves both paginated
    /// endpoints. A null search is passed through as is.
    /// </summary>
    private static object Page(string? search = null) =>
        new { PageSetting = new PageSettingModel { SearchValue = search } };

    [Fact]
    public async Task TownshipList_CreateSearchUpdateDelete_RefusesDuplicateName()
    {
        // The first "V" code is V001, and the create below receives it in place of the sent
        // "ignored".
        Assert.Equal("V001", (await _api.Post<string>("api/serialtracker/GetNextCode", "V")).Data);
        var village = new TownshipListRequestModel
        {
            VillageCode = "ignored", TownshipListNameEng = "Thaung Pyin", TownshipListName = "သောင်ပြင်", TownshipName = "မော်လမြိုင်", DeliveryFee = 1500
        };
        Assert.True((await _api.Post<TownshipListResponseModel>("api/TownshipList/Create", village)).IsSuccess);
        // The second village reuses the same request with new names only, so it gets V002 and the
        // same fee.
        village.TownshipListNameEng = "Kyauk Ta Lone";
        village.TownshipListName = "ကျောက်တစ်လုံး";
        Assert.True((await _api.Post<TownshipListResponseModel>("api/TownshipList/Create", village)).IsSuccess);

        // " pyin " matches only "Thaung Pyin", so the search is trimmed and matches part of a
        // name.
        var found = await _api.Post<PagingResponse<TownshipListResponseModel>>("api/TownshipList/getAllPaginated", Page(" pyin "));
        var row = Assert.Single(found.Data!.DataList);
        Assert.Equal("V001", row.VillageCode);
        Assert.Equal(1500, row.DeliveryFee);

        var update = (await _api.Post<TownshipListResponseModel>("api/TownshipList/GetById", row.Id)).Data!;
        update.DeliveryFee = 2000;
        Assert.True((await _api.Post<TownshipListResponseModel>("api/TownshipList/Update", update)).IsSuccess);
        Assert.Equal(2000, (await _api.Post<TownshipListResponseModel>("api/TownshipList/GetById", row.Id)).Data!.DeliveryFee);

        // Even with a different case and padding, the name collides with "Kyauk Ta Lone", so the
        // update is refused as a duplicate.
        update.TownshipListNameEng = " KYAUK ta lone ";
        Assert.True((await _api.Post<TownshipListResponseModel>("api/TownshipList/Update", update)).IsDuplicateRecord());

        Assert.True((await _api.Post<TownshipListResponseModel>("api/TownshipList/Delete", row.Id)).IsSuccess);
        // After V001 is deleted the remaining row keeps V002, so codes are not renumbered.
        Assert.Equal("V002", Assert.Single((await _api.Post<List<TownshipListResponseModel>>("api/TownshipList/GetAll")).Data!).VillageCode);
        Assert.Equal(EnumRespType.NotFound, (await _api.Post<TownshipListResponseModel>("api/TownshipList/GetById", row.Id)).Type);
        // Deleting an id that was never created reports NotFound.
        Assert.Equal(EnumRespType.NotFound, (await _api.Post<TownshipListResponseModel>("api/TownshipList/Delete", 99)).Type);
    }

    [Fact]
    public async Task PricingTerm_ListJoinsProductAndUnit_RefusesSameProductUnitAndDate()
    {
        // The list later shows WP001, so the sent `ProductCode` "x" is not used.
        await _api.Post<PurifiedWaterProductResponseModel>("api/PurifiedWaterProduct/Create", new PurifiedWaterProductRequestModel
        {
            ProductCode = "x", ProductNameEng = "Water 20L", ProductName = "ရေသန့် ၂၀ လီတာ", ProductType = "Bottle", Unit = "Btl"
        });
        await _api.Post<ProductUnitResponseModel>("api/ProductUnits/Create", new ProductUnitRequestModel
        {
            UnitCode = "x", UnitNameEng = "Bottle", UnitName = "ဘူး", Symbol = "btl"
        });
        // `ProductId` and `UnitId` of 1 depend on the product and unit above being the first rows.
        var term = new PricingTermRequestModel
        {
            ProductId = 1, UnitId = 1, BasePrice = 500, RetailPrice = 800, WholesalePrice = 700, DistributorPrice = 600, EffectiveDate = new DateOnly(2025, 1, 1)
        };
        Assert.True((await _api.Post<PricingTermResponseModel>("api/PricingTerm/Create", term)).IsSuccess);
        // The same product, unit and date are refused. Changing only the date lets the next create
        // succeed.
        Assert.True((await _api.Post<PricingTermResponseModel>("api/PricingTerm/Create", term)).IsDuplicateRecord());
        term.EffectiveDate = new DateOnly(2025, 6, 1);
        Assert.True((await _api.Post<PricingTermResponseModel>("api/PricingTerm/Create", term)).IsSuccess);

        // Searching the Burmese unit name finds both terms, so the search reaches the joined unit
        // name.
        var list = await _api.Post<PagingResponse<PricingTermResponseModel>>("api/PricingTerm/getAllPaginated", Page("ဘူး"));
        Assert.Equal(2, list.Data!.TotalCount);
        var row = list.Data.DataList[0];
        Assert.Equal(("WP001", "ရေသန့် ၂၀ လီတာ", "ဘူး"), (row.ProductCode, row.ProductName, row.UnitName));

        // Id 2 is taken to be the 2025-06-01 term, so the refused duplicate is assumed not to take
        // an id.
        var update = (await _api.Post<PricingTermResponseModel>("api/PricingTerm/GetById", 2)).Data!;
        update.RetailPrice = 900;
        Assert.True((await _api.Post<PricingTermResponseModel>("api/PricingTerm/Update", update)).IsSuccess);
        Assert.Equal(900, (await _api.Post<PricingTermResponseModel>("api/PricingTerm/GetById", 2)).Data!.RetailPrice);
        // Moving term 2 onto term 1's date for the same product and unit is refused on update as
        // well.
        update.EffectiveDate = new DateOnly(2025, 1, 1);
        Assert.True((await _api.Post<PricingTermResponseModel>("api/PricingTerm/Update", update)).IsDuplicateRecord());

        Assert.True((await _api.Post<PricingTermResponseModel>("api/PricingTerm/Delete", 1)).IsSuccess);
        Assert.Single((await _api.Post<List<PricingTermResponseModel>>("api/PricingTerm/GetAll")).Data!);
        Assert.Equal(EnumRespType.NotFound, (await _api.Post<PricingTermResponseModel>("api/PricingTerm/GetById", 1)).Type);
        // An update for an id that does not exist reports NotFound, even though the rest of the
        // request is empty.
        Assert.Equal(EnumRespType.NotFound, (await _api.Post<PricingTermResponseModel>("api/PricingTerm/Update", new PricingTermRequestModel { Id = 99 })).Type);
    }
}
