/*
 * Drives the client's staff benefit and deduction screens against the running API. It covers the
 * tab listing each staff member with open totals, the per-staff workspace for entering lines, and
 * the settle button on a row. Staff are created with a GUID fragment in their name so that a
 * search isolates them, and seed lines are posted straight to the API before the view models load.
 * Asynchronous loads are awaited through the grid's loading flag, or by polling until a value
 * appears.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using CommunityToolkit.Mvvm.Input;
using Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures;
using Domain.Features.StaffPayrollFeatures.StaffFeatures;
using SmartLedgerAPP.Features.StaffPayrollFeatures.BenefitDeductionFeatures;

using static SmartLedger.Tests.Client.ClientTestApp;

namespace SmartLedger.Tests.Client;

[Collection("Client")]
public class BenefitDeductionClientTests
{

    private static async Task<int> CreateStaff(string name)
    {
        // The Nrc is built from the name, so each name gives a different value.
        var created = await ClientTestApp.WebService.Post<StaffResponseModel>("api/Staff/Create", new StaffRequestModel
        {
            Name = name, Position = "Driver", Nrc = $"12/{name}(N)", Gender = "Male", JoinDate = new DateOnly(2024, 1, 1)
        });
        Assert.True(created.IsSuccess, created.Message);
        // The id is found through the lookup endpoint by exact name, so the name must be unique or
        // Single fails.
        var lookup = await ClientTestApp.WebService.Post<List<StaffLookupResponseModel>>("api/StaffLookup/lookup");
        return lookup.Data!.Single(x => x.Name == name).Id;
    }

    /// <summary>
    /// Posts a non-cash line named "seed", either daily and dated 5 March 2025 or monthly for March
    /// 2025. The create result is not checked.
    /// </summary>
    private static Task CreateLine(int staffId, bool isBenefit, decimal amount, bool isMonthly) =>
        ClientTestApp.WebService.Post<StaffBenefitDeductionLineResponseModel>("api/StaffBenefitDeduction/Create", new StaffBenefitDeductionRequestModel
        {
            StaffId = staffId, IsBenefit = isBenefit, BenefitName = "seed", Amount = amount, IsMonthly = isMonthly,
            EntryDate = isMonthly ? null : new DateOnly(2025, 3, 5), StatementMonth = isMonthly ? 3 : null, StatementYear = isMonthly ? 2025 : null
        });

    /// <summary>
    /// The tab as the shell makes it, searched once its first page has loaded.
    /// </summary>
    private static async Task<BenefitDeductionListViewModel> OpenTab(string search)
    {
        var tab = new BenefitDeductionListViewModel();
        await Search(tab.DataGrid, search);
        return tab;
    }

    /// <summary>
    /// Benefit, deduction and net go in one tuple so a row can be checked in a single assertion.
    /// </summary>
    private static (decimal, decimal, decimal) Totals(StaffBenefitDeductionStaffSummaryResponseModel row) =>
        (row.BenefitTotal, row.DeductionTotal, row.NetPayable);

    [AvaloniaFact]
    public async Task Tab_ListsEveryStaffMemberWithTotals_SearchNarrows()
    {
        // These eight hex digits are shared by both staff names.
        var tag = Guid.NewGuid().ToString("N")[..8];
        var withLines = await CreateStaff($"BD-{tag}-A");
        await CreateStaff($"BD-{tag}-B");
        // A gets a daily benefit of 20000 and a monthly deduction of 5000, and B gets nothing.
        await CreateLine(withLines, true, 20000, false);
        await CreateLine(withLines, false, 5000, true);

        var tab = await OpenTab(tag);
        // Staff with no lines are still listed, here in name order.
        Assert.Equal([$"BD-{tag}-A", $"BD-{tag}-B"], tab.DataGrid.Items.Select(x => x.StaffNameMyanmar));
        // Net is benefit less deduction, 20000 - 5000 = 15000, and the statement month comes from
        // the monthly line, March 2025.
        Assert.Equal((20000m, 5000m, 15000m), Totals(tab.DataGrid.Items[0]));
        Assert.Equal("MARCH 2025", tab.DataGrid.Items[0].StatementMonth);
        Assert.Equal((0m, 0m, 0m), Totals(tab.DataGrid.Items[1]));

        // A search on the tag with "-B" matches only B.
        await Search(tab.DataGrid, $"{tag}-B");
        Assert.Equal($"BD-{tag}-B", Assert.Single(tab.DataGrid.Items).StaffNameMyanmar);
    }

    [AvaloniaFact]
    public async Task Workspace_AddsDailyBenefitAndMonthlyDeduction_RejectsEmptyNameOrAmount_ClosingReloadsTheTab()
    {
        // "BD-" plus 8 hex digits makes 11 characters.
        var name = $"BD-{Guid.NewGuid():N}"[..11];
        await CreateStaff(name);
        var tab = await OpenTab(name);
        var row = Assert.Single(tab.DataGrid.Items);

        // What the row's enter button opens.
        var workspace = new BenefitDeductionWorkspaceViewModel(row);
        var window = new BenefitDeductionWorkspaceView { DataContext = workspace };
        window.Show();
        Dispatcher.UIThread.RunJobs();
        // The workspace shows the row's name and position.
        Assert.Equal((name, "Driver"), (workspace.SelectedStaffName, workspace.SelectedStaffPosition));

        // With an amount but no name, the save is refused with a message.
        workspace.BenefitAmount = "1000";
        await workspace.SaveCommand.ExecuteAsync(null);
        Assert.Equal("အမည် ထည့်သွင်းရန် လိုအပ်ပါသည်။", workspace.FormStatusMessage);
        workspace.BenefitName = "ခရီးစရိတ်";
        // With the name set but the amount cleared, the save is refused again with a different
        // message.
        workspace.BenefitAmount = "";
        await workspace.SaveCommand.ExecuteAsync(null);
        Assert.Equal("ပမာဏ ထည့်သွင်းရန် လိုအပ်ပါသည်။", workspace.FormStatusMessage);
        // Neither refused save left a record.
        await workspace.SearchCommand.ExecuteAsync(null);
        Assert.Empty(workspace.StaffBenefitRecords);

        workspace.SelectBenefitCommand.Execute(null);
        workspace.IsFormDailyShift = true;
        // The amount is typed with a thousands separator and stored as 20000.
        workspace.BenefitAmount = "20,000";
        workspace.BenefitDate = new DateTime(2025, 3, 5);
        await workspace.SaveCommand.ExecuteAsync(null);
        Assert.Equal(string.Empty, workspace.FormStatusMessage);
        var daily = Assert.Single(workspace.StaffBenefitRecords);
        Assert.Equal(("ခရီးစရိတ်", true, 20000m, new DateOnly(2025, 3, 5)), (daily.BenefitName, daily.IsBenefit, daily.Amount, daily.EntryDate));
        // A non-cash daily benefit counts as remaining rather than cash, giving 0 and 20000.
        Assert.Equal((0m, 20000m), (workspace.DailyCashTotal, workspace.DailyRemainingTotal));

        workspace.SelectDeductionCommand.Execute(null);
        workspace.IsFormMonthlyShift = true;
        workspace.BenefitName = "ကြိုတင်ငွေ";
        workspace.BenefitAmount = "5000";
        // March of the first year offered.
        workspace.SelectedMonth = 3;
        workspace.SelectedYear = workspace.YearOptions[0];
        await workspace.SaveCommand.ExecuteAsync(null);
        Assert.Equal(string.Empty, workspace.FormStatusMessage);
        // The list still shows daily lines only, so the new monthly line is not in it yet.
        Assert.Single(workspace.StaffBenefitRecords);
        // A deduction counts as negative, so the monthly remaining total is -5000.
        Assert.Equal((0m, -5000m), (workspace.MonthlyCashTotal, workspace.MonthlyRemainingTotal));
        // Switching to monthly reloads the list, and the test waits until it holds the one monthly
        // line.
        workspace.IsMonthlyShift = true;
        await Until(() => workspace.StaffBenefitRecords.SingleOrDefault()?.IsMonthly == true);
        var monthly = workspace.StaffBenefitRecords[0];
        Assert.Equal(("ကြိုတင်ငွေ", false, 5000m, 3, workspace.YearOptions[0]),
            (monthly.BenefitName, monthly.IsBenefit, monthly.Amount, monthly.StatementMonth, monthly.StatementYear));

        // Closing the workspace reloads the tab, as the enter command does when its dialog closes.
        window.Close();
        await tab.DataGrid.ReloadServerDataAsync();
        await Until(() => !tab.DataGrid.IsLoading);
        // Both lines now appear in the tab: a 20000 benefit, a 5000 deduction and a 15000 net.
        Assert.Equal((20000m, 5000m, 15000m), Totals(Assert.Single(tab.DataGrid.Items)));
    }

    [AvaloniaFact]
    public async Task Settle_RowButtonSettlesTheLines_TotalsGoToZeroAndMoveToSettled()
    {
        var name = $"BD-{Guid.NewGuid():N}"[..11];
        var staffId = await CreateStaff(name);
        // A 10000 daily benefit and a 3000 monthly deduction give a net of 7000.
        await CreateLine(staffId, true, 10000, false);
        await CreateLine(staffId, false, 3000, true);
        var tab = await OpenTab(name);
        Assert.Equal((10000m, 3000m, 7000m), Totals(Assert.Single(tab.DataGrid.Items)));

        // The list view is put in a window so its row buttons exist in the visual tree and can be
        // found by caption.
        var window = new Window { Content = new BenefitDeductionListView { DataContext = tab } };
        window.Show();
        Dispatcher.UIThread.RunJobs();
        var buttons = window.GetVisualDescendants().OfType<Button>().ToList();
        // The enter button is bound to the tab's open-workspace command.
        Assert.Same(tab.OpenWorkspaceCommand, buttons.Single(b => b.Content as string == "ဖြည့်သွင်းမည်").Command);
        var settle = buttons.Single(b => b.Content as string == "ရှင်းလင်းမည်");
        // The settle button's command is awaited with the parameter the button binds, so the test
        // resumes only after settling finishes.
        await ((IAsyncRelayCommand)settle.Command!).ExecuteAsync(settle.CommandParameter);
        window.Close();

        Assert.Equal(string.Empty, tab.ErrorMessage);
        var row = Assert.Single(tab.DataGrid.Items);
        // Settled lines no longer count in the row's totals.
        Assert.Equal((0m, 0m, 0m), Totals(row));

        var workspace = new BenefitDeductionWorkspaceViewModel(row);
        // The workspace loads its totals in the background, so the test waits for the daily cash
        // total to fill.
        await Until(() => workspace.DailyCashTotal != 0);
        // Settled lines land in the cash totals, with deductions negative: daily cash 10000,
        // monthly cash -3000, and nothing remaining.
        Assert.Equal((10000m, 0m, -3000m, 0m),
            (workspace.DailyCashTotal, workspace.DailyRemainingTotal, workspace.MonthlyCashTotal, workspace.MonthlyRemainingTotal));
    }
}
