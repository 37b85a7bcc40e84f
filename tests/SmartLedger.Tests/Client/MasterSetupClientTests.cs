/*
 * Drives each master-setup tab against the running service through its list and form view models.
 * A form is made, filled and its create, update or delete command run, and the tab's data grid is
 * then searched to see what the service kept. Every test marks its rows with a fresh tag so
 * searches find only what that test made. Each test first runs the create command with one
 * required field empty, to show the form error and to show that no row appears. Closes captures a
 * form's close request, InDialog binds a form to its real view to read what the user would see,
 * and NextCode and SeedUnit call the web service directly for expected codes and lookup data.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using CommunityToolkit.Mvvm.Input;
using Domain.Features.MasterSetupFeatures.ProductUnitFeatures;
using Domain.Features.MasterSetupFeatures.PurifiedWaterProductFeatures;
using SmartLedgerAPP.Features.MasterSetupFeatures.CategoryFeatures;
using SmartLedgerAPP.Features.MasterSetupFeatures.ExchangeRateFeatures;
using SmartLedgerAPP.Features.MasterSetupFeatures.PositionFeatures;
using SmartLedgerAPP.Features.MasterSetupFeatures.PricingTermFeatures;
using SmartLedgerAPP.Features.MasterSetupFeatures.ProductUnitFeatures;
using SmartLedgerAPP.Features.MasterSetupFeatures.PurifiedWaterProductFeatures;
using SmartLedgerAPP.Features.MasterSetupFeatures.RawMaterialFeatures;
using SmartLedgerAPP.Features.Reusable.DataList;
using SmartLedgerAPP.Features.TownshipListFeatures;

using static SmartLedger.Tests.Client.ClientTestApp;

namespace SmartLedger.Tests.Client;

/// <summary>
/// Each master-setup tab's jobs as its list command joins them: the form view model made as the
/// Add/Edit command makes it, its bound command run, the list searched again.
/// </summary>
[Collection("Client")]
public class MasterSetupClientTests
{
    /// <summary>
    /// The validation message that most of these forms' create and save commands set when a
    /// required field is empty; tests compare ErrorMessage with it exactly.
    /// </summary>
    private const string FormMessage = "ဖောင်တွင်ဖြည့်စွက်ထားသော အချက်အလက်များကို ပြန်လည်စစ်ဆေးပါ။";

    /// <summary>
    /// The first eight hex digits of a new GUID (the "N" format has no dashes), put into names and
    /// remarks so that a search by it matches only rows made under it.
    /// </summary>
    private static string Tag() => Guid.NewGuid().ToString("N")[..8];

    /// <summary>
    /// Runs a form command; true when the form asked its window to close.
    /// </summary>
    private static async Task<bool> Closes(Action<Action> setCloseAction, IAsyncRelayCommand command)
    {
        // Stays false unless the command calls the close action, so a command that stops on
        // validation makes this return false.
        var closed = false;
        // Each form has its own CloseAction property, so the caller passes a setter that installs
        // this lambda; it must be in place before the command runs.
        setCloseAction(() => closed = true);
        await command.ExecuteAsync(null);
        return closed;
    }


    /// <summary>
    /// Asks the serial tracker for the next code under a prefix. Tests compare it with the code a
    /// form has just fetched, which holds only while the service gives the same code to both calls
    /// with nothing created in between.
    /// </summary>
    private static async Task<string> NextCode(string prefix) =>
        (await ClientTestApp.WebService.Post<string>("api/serialtracker/GetNextCode", prefix)).Data!;

    /// <summary>
    /// What the dialog shows of the form, shown as the list's Add/Edit command shows it, then closed.
    /// </summary>
    private static T InDialog<T>(Window dialog, object form, Func<Window, T> read)
    {
        // DataContext is set before Show so bindings resolve against the form when the view is
        // first laid out.
        dialog.DataContext = form;
        dialog.Show();
        // Runs pending dispatcher jobs so layout and bindings are finished before the visual tree
        // is read.
        Dispatcher.UIThread.RunJobs();
        // The finally block closes the window even when read throws, so no dialog stays open into
        // the next test.
        try { return read(dialog); }
        finally { dialog.Close(); }
    }

    /// <summary>
    /// The text of every TextBox in visual-tree order, null for an unset box; tests index into this
    /// list or search it.
    /// </summary>
    private static List<string?> Texts(Window dialog) => dialog.GetVisualDescendants().OfType<TextBox>().Select(x => x.Text).ToList();

    /// <summary>
    /// The SelectedItem of every ComboBox in visual-tree order, compared with the form's selected
    /// lookup items.
    /// </summary>
    private static List<object?> Selected(Window dialog) => dialog.GetVisualDescendants().OfType<ComboBox>().Select(x => x.SelectedItem).ToList();

    /// <summary>
    /// Creates a unit through the service and returns it as the unit lookup lists it, for tests
    /// that need a product unit to pick.
    /// </summary>
    private static async Task<UnitLookupResponseModel> SeedUnit(string tag)
    {
        // Symbol takes the tag's first four characters. The create response is not read; the unit
        // is found by its English name in the lookup instead.
        await ClientTestApp.WebService.Post<ProductUnitResponseModel>("api/ProductUnits/Create",
            new ProductUnitRequestModel { UnitCode = "x", UnitNameEng = "Unit " + tag, UnitName = "ယူနစ် " + tag, Symbol = tag[..4] });
        // Single throws unless exactly one looked-up unit carries this English name, which the tag
        // keeps true.
        return (await ClientTestApp.WebService.Post<List<UnitLookupResponseModel>>("api/ProductUnits/lookup")).Data!.Single(x => x.UnitNameEng == "Unit " + tag);
    }

    [AvaloniaFact]
    public async Task Categories_AddWithNextCode_PageSearchEditDelete_EmptyNameSendsNothing()
    {
        var tag = Tag();
        var list = new CategoryListViewModel();
        var form = new CategoryFormViewModel();
        // Fills Category.CateCode; the assertion holds only if the form asks for codes under the
        // same CAT prefix the test passes to NextCode.
        await form.GetNextCategoryCode();
        Assert.Equal(await NextCode("CAT"), form.Category.CateCode);
        Assert.Contains(form.Category.CateCode, InDialog(new CategoryCreateView(), form, Texts));

        form.Category.CategoryNameMm = "အမျိုးအစား " + tag;
        // Only the Myanmar name is filled and the English name is empty, so create sets the shared
        // form message and does not close.
        Assert.False(await Closes(a => form.CloseAction = a, form.CreateCategoryCommand));
        Assert.Equal(FormMessage, form.ErrorMessage);
        // An empty search shows that the failed create sent nothing to the service.
        Assert.Empty(await Search(list.DataGrid, tag));

        form.Category.CategoryNameEn = "Category " + tag;
        Assert.True(await Closes(a => form.CloseAction = a, form.CreateCategoryCommand));
        var row = Assert.Single(await Search(list.DataGrid, tag));
        Assert.Equal(form.Category.CateCode, row.CateCode);

        // A second category under the same tag gives two matching rows for the paging checks.
        var second = new CategoryFormViewModel();
        await second.GetNextCategoryCode();
        (second.Category.CategoryNameEn, second.Category.CategoryNameMm) = ("Second " + tag, "ဒုတိယ " + tag);
        Assert.True(await Closes(a => second.CloseAction = a, second.CreateCategoryCommand));
        // Lets the grid finish any load in progress before it is paged.
        await Until(() => !list.DataGrid.IsLoading);
        await list.DataGrid.ChangePageSizeCommand.ExecuteAsync(1);
        // With page size 1 and two matching rows: 2 items, 2 pages, and page one holds the first
        // category made.
        Assert.Equal((2, 2, row.Id), (list.DataGrid.TotalItems, list.DataGrid.TotalPages, Assert.Single(list.DataGrid.Items).Id));
        await list.DataGrid.NextPageCommand.ExecuteAsync(null);
        Assert.Equal(second.Category.CateCode, Assert.Single(list.DataGrid.Items).CateCode);
        // Puts the page size back to 10 so later searches under the tag list both rows on one
        // page.
        await list.DataGrid.ChangePageSizeCommand.ExecuteAsync(10);

        var edit = new CategoryFormViewModel();
        // Loads the saved category by Id into a fresh form, as the Edit command would.
        await edit.LoadCategoryDataAsync(row.Id);
        // The edit view's first three text boxes show code, English name and Myanmar name, in that
        // order.
        Assert.Equal([row.CateCode, row.CategoryNameEn, row.CategoryNameMm], InDialog(new CategoryEditView(), edit, Texts)[..3]);
        edit.Category.Remark = "changed " + tag;
        Assert.True(await Closes(a => edit.CloseAction = a, edit.UpdateCategoryCommand));
        // Picked by Id, because the search also returns the second category.
        Assert.Equal("changed " + tag, (await Search(list.DataGrid, tag)).Single(x => x.Id == row.Id).Remark);

        // Delete runs from the same edit form and closes it just as update does.
        Assert.True(await Closes(a => edit.CloseAction = a, edit.DeleteCategoryCommand));
        // Only the deleted Id must be gone; the second category stays.
        Assert.DoesNotContain(await Search(list.DataGrid, tag), x => x.Id == row.Id);
    }

    [AvaloniaFact]
    public async Task Categories_DeletingTheOnlyRowOfTheLastPage_ShowsTheNewLastPage()
    {
        var tag = Tag();
        var list = new CategoryListViewModel();
        // Two categories under one tag, created in this order.
        foreach (var name in new[] { "First ", "Second " })
        {
            var form = new CategoryFormViewModel();
            await form.GetNextCategoryCode();
            (form.Category.CategoryNameEn, form.Category.CategoryNameMm) = (name + tag, "အမျိုးအစား " + name + tag);
            Assert.True(await Closes(a => form.CloseAction = a, form.CreateCategoryCommand));
        }
        // Searching first leaves only this tag's two rows in the grid before the page size is cut
        // to 1.
        await Search(list.DataGrid, tag);
        await list.DataGrid.ChangePageSizeCommand.ExecuteAsync(1);
        // Now on page two, whose single row is the second category.
        await list.DataGrid.NextPageCommand.ExecuteAsync(null);

        var edit = new CategoryFormViewModel();
        await edit.LoadCategoryDataAsync(Assert.Single(list.DataGrid.Items).Id);
        // Deletes the only row of the last page.
        Assert.True(await Closes(a => edit.CloseAction = a, edit.DeleteCategoryCommand));
        await Until(() => !list.DataGrid.IsLoading);
        // Once the list has reloaded it is back on page 1 of 1, showing the first category.
        Assert.Equal((1, 1, "First " + tag), (list.DataGrid.CurrentPage, list.DataGrid.TotalPages, Assert.Single(list.DataGrid.Items).CategoryNameEn));
    }

    [AvaloniaFact]
    public async Task Positions_AddSearchEditDelete_EmptyNameSendsNothing()
    {
        var tag = Tag();
        var list = new PositionMasterViewModel();
        var form = new PositionFormViewModel();
        // A fresh create view shows every text box empty; a null Text counts as empty through the
        // ?? "" fallback.
        Assert.All(InDialog(new PositionCreateView(), form, Texts), x => Assert.Empty(x ?? ""));
        Assert.False(await Closes(a => form.CloseAction = a, form.CreatePositionCommand));
        // The position form sets its own empty-name message rather than FormMessage.
        Assert.Equal("ရာထူးအမည် ထည့်သွင်းရန် လိုအပ်ပါသည်", form.ErrorMessage);

        form.Position.PositionName = "Driver " + tag;
        Assert.True(await Closes(a => form.CloseAction = a, form.CreatePositionCommand));
        var row = Assert.Single(await Search(list.DataGrid, tag));

        var edit = new PositionFormViewModel();
        await edit.LoadPositionDataAsync(row.Id);
        // The edit view shows the loaded name in one of its text boxes.
        Assert.Contains("Driver " + tag, InDialog(new PositionEditView(), edit, Texts));
        edit.Position.PositionName = "Truck Driver " + tag;
        Assert.True(await Closes(a => edit.CloseAction = a, edit.UpdatePositionCommand));
        // Single shows that the rename replaced the old name rather than adding a row.
        Assert.Equal("Truck Driver " + tag, Assert.Single(await Search(list.DataGrid, tag)).PositionName);

        Assert.True(await Closes(a => edit.CloseAction = a, edit.DeletePositionCommand));
        Assert.Empty(await Search(list.DataGrid, tag));
    }

    [AvaloniaFact]
    public async Task ExchangeRates_AddSearchEditDelete_EmptyCurrencySendsNothing()
    {
        var tag = Tag();
        var list = new ExchangeRateListViewModel();
        var form = new ExchangeRateFormViewModel();
        // The create view's first DatePicker starts on today; only its date part is compared.
        Assert.Equal(DateTime.Today, InDialog(new ExchangeRateCreateView(), form, d => d.GetVisualDescendants().OfType<DatePicker>().First().SelectedDate!.Value.Date));
        form.ExchangeRate.FromCurrency = "USD";
        form.ExchangeRate.Remark = tag;
        // Rate and start date are set through RateInput and StartDateOffset; the saved row carries
        // them as Rate and a DateOnly StartDate.
        form.RateInput = 4500;
        form.StartDateOffset = new DateTimeOffset(2025, 3, 1, 0, 0, 0, TimeSpan.Zero);
        // ToCurrency is still empty, so save fails with the shared message.
        Assert.False(await Closes(a => form.CloseAction = a, form.SaveCommand));
        Assert.Equal(FormMessage, form.ErrorMessage);
        Assert.Empty(await Search(list.DataGrid, tag));

        form.ExchangeRate.ToCurrency = "MMK";
        // The same form is saved again once ToCurrency is set; the failed save left it open and
        // reusable.
        Assert.True(await Closes(a => form.CloseAction = a, form.SaveCommand));
        var row = Assert.Single(await Search(list.DataGrid, tag));
        // The start offset, at midnight UTC, comes back as a DateOnly on the same calendar day,
        // and the rate as decimal 4500.
        Assert.Equal(("USD", "MMK", 4500m, new DateOnly(2025, 3, 1)), (row.FromCurrency, row.ToCurrency, row.Rate, row.StartDate));

        var edit = new ExchangeRateFormViewModel();
        await edit.LoadExchangeRateDataAsync(row.Id);
        // Loading converts back: the rate into RateInput, the start date into StartDateOffset, and
        // a missing end date leaves EndDateOffset null.
        Assert.Equal((4500m, new DateTime(2025, 3, 1), null), (edit.RateInput, edit.StartDateOffset!.Value.Date, edit.EndDateOffset));
        // The edit view's text boxes in order: from currency, to currency, the rate shown without
        // decimals, and the remark, which is the tag.
        Assert.Equal(["USD", "MMK", "4500", tag], InDialog(new ExchangeRateEditView(), edit, Texts));
        edit.RateInput = 4600;
        // An end date set through EndDateOffset comes back on the row as EndDate.
        edit.EndDateOffset = new DateTimeOffset(2025, 3, 31, 0, 0, 0, TimeSpan.Zero);
        Assert.True(await Closes(a => edit.CloseAction = a, edit.SaveCommand));
        row = Assert.Single(await Search(list.DataGrid, tag));
        Assert.Equal((4600m, new DateOnly(2025, 3, 31)), (row.Rate, row.EndDate));

        Assert.True(await Closes(a => edit.CloseAction = a, edit.DeleteExchangeRateCommand));
        Assert.Empty(await Search(list.DataGrid, tag));
    }

    [AvaloniaFact]
    public async Task TownshipList_AddWithNextCode_SearchEditDelete_EmptyNameSendsNothing()
    {
        var tag = Tag();
        var list = new TownshipListListViewModel();
        var form = new TownshipListFormViewModel();
        // Village codes are fetched under the V prefix, which the NextCode call below must match.
        await form.GetNextVillageCodeAsync();
        Assert.Equal(await NextCode("V"), form.TownshipList.VillageCode);
        Assert.Contains(form.TownshipList.VillageCode, InDialog(new TownshipListCreateView(), form, Texts));
        (form.TownshipList.TownshipListNameEng, form.TownshipList.TownshipName, form.TownshipList.DeliveryFee) = ("Village " + tag, "မော်လမြိုင်", 1500);
        // English name, township and fee are set but TownshipListName is empty, so create fails.
        Assert.False(await Closes(a => form.CloseAction = a, form.CreateTownshipListCommand));
        Assert.Equal(FormMessage, form.ErrorMessage);
        Assert.Empty(await Search(list.DataGrid, tag));

        form.TownshipList.TownshipListName = "ကျေးရွာ " + tag;
        Assert.True(await Closes(a => form.CloseAction = a, form.CreateTownshipListCommand));
        var row = Assert.Single(await Search(list.DataGrid, tag));
        // The fee, set as an int, comes back as decimal 1500.
        Assert.Equal((form.TownshipList.VillageCode, 1500m), (row.VillageCode, row.DeliveryFee));

        var edit = new TownshipListFormViewModel();
        await edit.LoadTownshipListDataAsync(row.Id);
        // Loading by Id fills both names and the fee into TownshipList.
        Assert.Equal(("Village " + tag, "ကျေးရွာ " + tag, 1500m), (edit.TownshipList.TownshipListNameEng, edit.TownshipList.TownshipListName, edit.TownshipList.DeliveryFee));
        Assert.Contains("Village " + tag, InDialog(new TownshipListEditView(), edit, Texts));
        edit.TownshipList.DeliveryFee = 2000;
        Assert.True(await Closes(a => edit.CloseAction = a, edit.UpdateTownshipListCommand));
        Assert.Equal(2000m, Assert.Single(await Search(list.DataGrid, tag)).DeliveryFee);

        Assert.True(await Closes(a => edit.CloseAction = a, edit.DeleteTownshipListCommand));
        Assert.Empty(await Search(list.DataGrid, tag));
    }

    [AvaloniaFact]
    public async Task ProductUnits_AddWithNextCode_SearchEditDelete_EmptySymbolSendsNothing()
    {
        var tag = Tag();
        var list = new ProductUnitListViewModel();
        var form = new ProductUnitFormViewModel();
        // UnitCode lives on the form itself, not on Unit, both here and after loading.
        await form.GetNextUnitCode();
        Assert.Equal(await NextCode("PU"), form.UnitCode);
        Assert.Contains(form.UnitCode, InDialog(new ProductUnitCreateView(), form, Texts));
        (form.Unit.UnitNameEng, form.Unit.UnitName) = ("Crate " + tag, "သေတ္တာ " + tag);
        // Both names are set but Symbol is empty, so create fails.
        Assert.False(await Closes(a => form.CloseAction = a, form.CreateUnitCommand));
        Assert.Equal(FormMessage, form.ErrorMessage);
        Assert.Empty(await Search(list.DataGrid, tag));

        form.Unit.Symbol = "crt";
        Assert.True(await Closes(a => form.CloseAction = a, form.CreateUnitCommand));
        var row = Assert.Single(await Search(list.DataGrid, tag));
        Assert.Equal((form.UnitCode, "crt"), (row.UnitCode, row.Symbol));

        var edit = new ProductUnitFormViewModel();
        await edit.LoadUnitDataAsync(row.Id);
        Assert.Equal((row.UnitCode, "Crate " + tag, "crt"), (edit.UnitCode, edit.Unit.UnitNameEng, edit.Unit.Symbol));
        Assert.Contains(row.UnitCode, InDialog(new ProductUnitEditView(), edit, Texts));
        // Only the symbol changes; the single search row shows the new one.
        edit.Unit.Symbol = "cr";
        Assert.True(await Closes(a => edit.CloseAction = a, edit.UpdateUnitCommand));
        Assert.Equal("cr", Assert.Single(await Search(list.DataGrid, tag)).Symbol);

        Assert.True(await Closes(a => edit.CloseAction = a, edit.DeleteUnitCommand));
        Assert.Empty(await Search(list.DataGrid, tag));
    }

    [AvaloniaFact]
    public async Task PurifiedWaterProducts_AddWithNextCodeAndUnitLookup_SearchEditSelectsUnit_Delete_EmptyNameSendsNothing()
    {
        var tag = Tag();
        var unit = await SeedUnit(tag);
        var list = new PurifiedWaterProductListViewModel();
        var form = new PurifiedWaterProductFormViewModel();
        await form.GetNextProductCode();
        Assert.Equal(await NextCode("WP"), form.ProductCode);
        // UnitList fills from the lookup after the form is made, so the test waits for the seeded
        // unit to appear before selecting it.
        await Until(() => form.UnitList.Any(x => x.Id == unit.Id));
        Assert.Contains(form.ProductCode, InDialog(new PurifiedWaterProductCreateView(), form, Texts));
        form.SelectedUnit = form.UnitList.Single(x => x.Id == unit.Id);
        (form.Product.ProductNameEng, form.Product.ProductType) = ("Water " + tag, "Bottle");
        // Unit, English name and type are set but ProductName is empty, so create fails.
        Assert.False(await Closes(a => form.CloseAction = a, form.CreateProductCommand));
        Assert.Equal(FormMessage, form.ErrorMessage);
        Assert.Empty(await Search(list.DataGrid, tag));

        form.Product.ProductName = "ရေသန့် " + tag;
        Assert.True(await Closes(a => form.CloseAction = a, form.CreateProductCommand));
        var row = Assert.Single(await Search(list.DataGrid, "Water " + tag));
        // The row's Unit column holds the unit's name, not its Id.
        Assert.Equal((form.ProductCode, unit.UnitName), (row.ProductCode, row.Unit));

        var edit = new PurifiedWaterProductFormViewModel();
        await edit.LoadProductDataAsync(row.Id);
        // Loading sets SelectedUnit once the unit list has arrived, so the test waits for it
        // before reading the form.
        await Until(() => edit.SelectedUnit?.Id == unit.Id);
        Assert.Equal((row.ProductCode, "Water " + tag), (edit.ProductCode, edit.Product.ProductNameEng));
        // The edit view has a single ComboBox, bound to SelectedUnit.
        Assert.Equal([edit.SelectedUnit], InDialog(new PurifiedWaterProductEditView(), edit, Selected));
        edit.Product.ProductType = "Jar";
        Assert.True(await Closes(a => edit.CloseAction = a, edit.UpdateProductCommand));
        Assert.Equal("Jar", Assert.Single(await Search(list.DataGrid, "Water " + tag)).ProductType);

        Assert.True(await Closes(a => edit.CloseAction = a, edit.DeleteProductCommand));
        Assert.Empty(await Search(list.DataGrid, "Water " + tag));
    }

    [AvaloniaFact]
    public async Task RawMaterials_AddWithNextCodeAndUnitLookup_RowShowsUnit_EditSelectsUnit_Delete_EmptyNameSendsNothing()
    {
        var tag = Tag();
        var unit = await SeedUnit(tag);
        var list = new RawMaterialListViewModel();
        var form = new RawMaterialFormViewModel();
        await form.GetNextRawMaterialCode();
        Assert.Equal(await NextCode("RM"), form.RawMaterial.RmCode);
        await Until(() => form.UnitList.Any(x => x.Id == unit.Id));
        Assert.Contains(form.RawMaterial.RmCode, InDialog(new RawMaterialCreateView(), form, Texts));
        form.SelectedUnit = form.UnitList.Single(x => x.Id == unit.Id);
        (form.RawMaterial.NameMm, form.RawMaterial.Type) = ("အဖုံး " + tag, form.RawMaterialTypes[1]);
        // The type is the second entry of RawMaterialTypes, which the row later shows as "Cap";
        // NameEn is still empty, so create fails.
        Assert.False(await Closes(a => form.CloseAction = a, form.CreateRawMaterialCommand));
        Assert.Equal(FormMessage, form.ErrorMessage);
        Assert.Empty(await Search(list.DataGrid, "Cap " + tag));

        form.RawMaterial.NameEn = "Cap " + tag;
        Assert.True(await Closes(a => form.CloseAction = a, form.CreateRawMaterialCommand));
        var row = Assert.Single(await Search(list.DataGrid, "Cap " + tag));
        // The row's UnitName joins unit name and symbol as "name (symbol)", so a unit named U with
        // symbol abcd shows as "U (abcd)".
        Assert.Equal((form.RawMaterial.RmCode, $"{unit.UnitName} ({unit.Symbol})", "Cap"), (row.RmCode, row.UnitName, row.Type));

        var edit = new RawMaterialFormViewModel();
        await edit.LoadRawMaterialDataAsync(row.Id);
        await Until(() => edit.SelectedUnit?.Id == unit.Id);
        Assert.Equal((row.RmCode, "Cap " + tag), (edit.RawMaterial.RmCode, edit.RawMaterial.NameEn));
        // The edit view's combo boxes in order: the type, holding "Cap", then the unit.
        Assert.Equal(["Cap", edit.SelectedUnit], InDialog(new RawMaterialEditView(), edit, Selected));
        edit.RawMaterial.Remark = "changed " + tag;
        Assert.True(await Closes(a => edit.CloseAction = a, edit.UpdateRawMaterialCommand));
        Assert.Equal("changed " + tag, Assert.Single(await Search(list.DataGrid, "Cap " + tag)).Remark);

        Assert.True(await Closes(a => edit.CloseAction = a, edit.DeleteRawMaterialCommand));
        Assert.Empty(await Search(list.DataGrid, "Cap " + tag));
    }

    [AvaloniaFact]
    public async Task PricingTerms_AddFromProductAndUnitLookups_RowJoinsThem_EditSelectsThem_Delete_NoProductSendsNothing()
    {
        var tag = Tag();
        var unit = await SeedUnit(tag);
        // The product is created directly through the service, with the seeded unit's name as its
        // Unit, and is later found by its Myanmar name.
        await ClientTestApp.WebService.Post<PurifiedWaterProductResponseModel>("api/PurifiedWaterProduct/Create", new PurifiedWaterProductRequestModel
        {
            ProductCode = "x", ProductNameEng = "Water " + tag, ProductName = "ရေသန့် " + tag, ProductType = "Bottle", Unit = unit.UnitName
        });
        var list = new PricingTermListViewModel();
        var form = new PricingTermFormViewModel();
        // The product and unit lookups both fill after the form is made, so the test waits for
        // both.
        await Until(() => form.ProductList.Any(x => x.ProductName == "ရေသန့် " + tag) && form.UnitList.Any(x => x.Id == unit.Id));
        var product = form.ProductList.Single(x => x.ProductName == "ရေသန့် " + tag);
        // The create view's first ComboBox lists the products, and the new product is among its
        // items.
        Assert.Contains(product, InDialog(new PricingTermCreateView(), form, d => d.GetVisualDescendants().OfType<ComboBox>().First().Items.Cast<object>()));
        form.SelectedUnit = form.UnitList.Single(x => x.Id == unit.Id);
        (form.PricingTerm.BasePrice, form.PricingTerm.RetailPrice, form.PricingTerm.WholesalePrice, form.PricingTerm.DistributorPrice) = (500, 800, 700, 600);
        // Unit and the four prices are set but no product is selected, so create fails.
        Assert.False(await Closes(a => form.CloseAction = a, form.CreatePricingTermCommand));
        Assert.Equal(FormMessage, form.ErrorMessage);
        Assert.Empty(await Search(list.DataGrid, tag));

        form.SelectedProduct = product;
        Assert.True(await Closes(a => form.CloseAction = a, form.CreatePricingTermCommand));
        var row = Assert.Single(await Search(list.DataGrid, tag));
        // The row joins product code, product name and unit name with the retail price.
        Assert.Equal((product.ProductCode, product.ProductName, unit.UnitName, 800m), (row.ProductCode, row.ProductName, row.UnitName, row.RetailPrice));

        var edit = new PricingTermFormViewModel();
        await edit.LoadPricingTermDataAsync(row.Id);
        await Until(() => edit.SelectedProduct?.Id == product.Id && edit.SelectedUnit?.Id == unit.Id);
        // The term was created without setting an effective date and loads back with today's date.
        Assert.Equal((800m, DateTime.Today), (edit.PricingTerm.RetailPrice, edit.EffectiveDateOffset!.Value.Date));
        // The edit view's combo boxes in order: product, then unit.
        Assert.Equal([edit.SelectedProduct, edit.SelectedUnit], InDialog(new PricingTermEditView(), edit, Selected));
        edit.PricingTerm.RetailPrice = 900;
        Assert.True(await Closes(a => edit.CloseAction = a, edit.UpdatePricingTermCommand));
        Assert.Equal(900m, Assert.Single(await Search(list.DataGrid, tag)).RetailPrice);

        Assert.True(await Closes(a => edit.CloseAction = a, edit.DeletePricingTermCommand));
        Assert.Empty(await Search(list.DataGrid, tag));
    }
}
