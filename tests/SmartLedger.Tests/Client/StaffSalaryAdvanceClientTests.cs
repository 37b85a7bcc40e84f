/*
 * Drives the salary advance screens under Avalonia headless against a running API, through their
 * view models and windows. It checks what the forms show and what the list returns afterwards.
 * Every test makes its own staff member with a random name, so rows left by other tests in the
 * shared client app never match its search. CreateStaff posts through the API, and AddFormFor
 * waits until the form has loaded its lookups and the picked staff member's details. AddAdvance
 * fills and submits the create window, and ListRows reads the list after a search. Until is
 * awaited on each condition because the form and the list fill their data asynchronously.
 */
using Avalonia.Headless.XUnit;
using Domain.Features.StaffPayrollFeatures.StaffFeatures;
using Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures;
using SmartLedgerAPP.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures;

using static SmartLedger.Tests.Client.ClientTestApp;

namespace SmartLedger.Tests.Client;

/// <summary>
/// xUnit runs the tests of one collection one after another, so these never overlap other client
/// tests on the shared app.
/// </summary>
[Collection("Client")]
public class StaffSalaryAdvanceClientTests
{
    /// <summary>
    /// The test compares this verbatim with the form's ErrorMessage once the staff member already
    /// has an advance with a remaining balance.
    /// </summary>
    private const string OpenAdvanceWarning = "ဤဝန်ထမ်းသည် ယခင် ကြိုတင်ထုတ်ယူငွေ မရှင်းရသေးပါ (ကျန်ငွေ ရှိနေပါသည်)";


    /// <summary>
    /// A staff member made through the staff api, with a unique name, as the advance form's lookup lists him.
    /// </summary>
    private static async Task<StaffLookupResponseModel> CreateStaff(string name)
    {
        // The Nrc is built from the unique name, so it is unique too; AddFormFor later waits for
        // it to know the details have loaded.
        var created = await ClientTestApp.WebService.Post<StaffResponseModel>("api/Staff/Create", new StaffRequestModel
        {
            Name = name, Position = "Driver", Nrc = $"12/{name}(N)", Gender = "Male", JoinDate = new DateOnly(2024, 1, 1)
        });
        Assert.True(created.IsSuccess, created.Message);
        // The lookup lists every staff member; Single on the unique name picks this one and fails
        // if the name matched twice.
        var lookup = await ClientTestApp.WebService.Post<List<StaffLookupResponseModel>>("api/StaffLookup/lookup");
        return lookup.Data!.Single(x => x.Name == name);
    }

    /// <summary>
    /// The add form as the list's add command makes it, with the staff member picked and his details loaded.
    /// </summary>
    private static async Task<StaffSalaryAdvanceFormViewModel> AddFormFor(StaffLookupResponseModel staff)
    {
        var form = new StaffSalaryAdvanceFormViewModel();
        // The constructor starts loading ActiveEmployees, so selecting before this wait could find
        // nothing.
        await Until(() => form.ActiveEmployees.Any(x => x.Id == staff.Id));
        form.SelectedStaff = form.ActiveEmployees.Single(x => x.Id == staff.Id);
        // Setting SelectedStaff starts a detail load; the Nrc showing up marks its end.
        await Until(() => form.SelectedEmployeeNrc == staff.Nrc);
        return form;
    }

    private static async Task<List<StaffSalaryAdvanceResponseModel>> ListRows(string search)
    {
        var list = new StaffSalaryAdvanceListViewModel();
        // The initial load finishes before the search is set, so RefreshAsync is the only load
        // that applies it.
        await Until(() => !list.DataGrid.IsLoading);
        list.DataGrid.SearchText = search;
        await list.RefreshAsync();
        return list.DataGrid.Items.ToList();
    }

    private static async Task<StaffSalaryAdvanceResponseModel> AddAdvance(StaffLookupResponseModel staff)
    {
        var form = await AddFormFor(staff);
        var window = new StaffSalaryAdvanceCreateView { DataContext = form };
        window.Show();
        // The grouped text "300,000" comes back as 300000m in the row, and year 2025 with month 3
        // becomes AdvanceDate 2025-03-01.
        form.AdvanceAmountText = "300,000";
        form.WithdrawalYear = 2025;
        form.WithdrawalMonthNumber = 3;
        form.MonthlyRepaymentAmountText = "50000";
        await form.CreateAdvanceCommand.ExecuteAsync(null);
        Assert.Equal(string.Empty, form.ErrorMessage);
        // A successful create closes the window.
        Assert.False(window.IsVisible);
        // A freshly made staff member has exactly this one advance.
        return Assert.Single(await ListRows(staff.Name));
    }

    [AvaloniaFact]
    public async Task Add_ShowsStaffDetails_RowHasRemainingEqualToAmount_SecondAdvanceWarns()
    {
        // The "N" format gives 32 hex digits, and "Adv-" plus the first 8 of them makes a
        // 12-character name.
        var staff = await CreateStaff($"Adv-{Guid.NewGuid():N}"[..12]);
        var form = await AddFormFor(staff);
        Assert.Equal((staff.Name, "Driver", staff.Nrc), (form.SelectedEmployeeName, form.SelectedEmployeePosition, form.SelectedEmployeeNrc));
        Assert.Equal(string.Empty, form.ErrorMessage);

        var row = await AddAdvance(staff);
        Assert.Equal((staff.StaffCode, staff.Name, "Driver", staff.Nrc), (row.StaffNo, row.StaffName, row.Position, row.NRCNo));
        // A new advance starts with RemainingAmount equal to AdvanceAmount: 300000 of 300000.
        Assert.Equal((300000m, new DateOnly(2025, 3, 1), 50000m, 300000m),
            (row.AdvanceAmount, row.AdvanceDate, row.MonthlyRepaymentAmount, row.RemainingAmount));

        var second = await AddFormFor(staff);
        // Just loading a second add form for the same staff member is enough to show the
        // open-advance warning.
        await Until(() => second.ErrorMessage == OpenAdvanceWarning);
    }

    [AvaloniaFact]
    public async Task Add_EmptyAmountShowsTheFormsMessageAndSendsNothing()
    {
        var staff = await CreateStaff($"Adv-{Guid.NewGuid():N}"[..12]);
        var form = await AddFormFor(staff);
        // The amount is left empty and only the repayment is filled.
        form.MonthlyRepaymentAmountText = "50000";
        await form.CreateAdvanceCommand.ExecuteAsync(null);
        Assert.Equal("ဝန်ထမ်း ရွေးချယ်ပြီး လိုအပ်သော အချက်အလက်များကို ဖြည့်သွင်းပါ။", form.ErrorMessage);
        // The refused create sent nothing, so the list for this staff member stays empty.
        Assert.Empty(await ListRows(staff.Name));
    }

    [AvaloniaFact]
    public async Task Edit_RepaymentAndSettledAreSaved_SettleLeavesNothingRemaining_DeleteRemovesTheRow()
    {
        var staff = await CreateStaff($"Adv-{Guid.NewGuid():N}"[..12]);
        var row = await AddAdvance(staff);

        var edit = new StaffSalaryAdvanceFormViewModel();
        // Loading fills the edit form from the stored advance, and amounts show with grouping and
        // two decimals, as "50,000.00".
        await edit.LoadAdvanceDataAsync(row.Id);
        var window = new StaffSalaryAdvanceEditView { DataContext = edit };
        window.Show();
        Assert.Equal(("50,000.00", "300,000.00"), (edit.MonthlyRepaymentAmountText, edit.RemainingAmountText));
        edit.MonthlyRepaymentAmountText = "100000";
        // IsCleared on the form is saved as IsSettled on the row.
        edit.IsCleared = true;
        await edit.UpdateAdvanceCommand.ExecuteAsync(null);
        Assert.Equal(string.Empty, edit.ErrorMessage);
        Assert.False(window.IsVisible);
        var saved = Assert.Single(await ListRows(staff.Name));
        // The amount and date stay as created, and only the repayment and settled flag change.
        Assert.Equal((100000m, true, 300000m, new DateOnly(2025, 3, 1)),
            (saved.MonthlyRepaymentAmount, saved.IsSettled, saved.AdvanceAmount, saved.AdvanceDate));

        var settle = new StaffSalaryAdvanceFormViewModel();
        await settle.LoadAdvanceDataAsync(row.Id);
        // Settling sets IsCleared and brings RemainingAmount to 0 while the row stays in the list.
        await settle.SettleAdvanceCommand.ExecuteAsync(null);
        Assert.Equal(string.Empty, settle.ErrorMessage);
        Assert.Equal((true, 0m), (settle.IsCleared, Assert.Single(await ListRows(staff.Name)).RemainingAmount));

        var delete = new StaffSalaryAdvanceFormViewModel();
        await delete.LoadAdvanceDataAsync(row.Id);
        // Deleting removes the row from the searched list.
        await delete.DeleteAdvanceCommand.ExecuteAsync(null);
        Assert.Equal(string.Empty, delete.ErrorMessage);
        Assert.Empty(await ListRows(staff.Name));
    }
}
