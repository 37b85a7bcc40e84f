/*
 * Exercises staff records, their job history and salary changes through the list and form view
 * models against the running service. CreatePosition and AddStaff make a unique position and a
 * staff member the way the forms do, waiting for each form's lookups to fill before picking from
 * them. FindStaff returns the one row a search yields. Each test tags names with a fresh GUID
 * fragment so searches see only its own rows. After each change it reloads the list grids to check
 * what the service kept, including the newest-first order of job-history records.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Domain.Features.MasterSetupFeatures.PositionFeatures;
using Domain.Features.StaffPayrollFeatures.StaffFeatures;
using SmartLedgerAPP.Features.MasterSetupFeatures.PositionFeatures;
using SmartLedgerAPP.Features.StaffPayrollFeatures.SalaryManagementFeatures;
using SmartLedgerAPP.Features.StaffPayrollFeatures.StaffFeatures;
using SmartLedgerAPP.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;

using static SmartLedger.Tests.Client.ClientTestApp;

namespace SmartLedger.Tests.Client;

/// <summary>
/// The staff, history, salary-management and job-history jobs, run as the list commands join the
/// forms (the dialogs themselves need a desktop lifetime).
/// </summary>
[Collection("Client")]
public class StaffClientTests
{
    /// <summary>
    /// Today's date, compared with the effective dates the service fills in when the test gives
    /// none.
    /// </summary>
    private static readonly DateOnly Today = DateOnly.FromDateTime(DateTime.Today);


    private static async Task<string> CreatePosition()
    {
        // "Driver " followed by GUID hex, cut to 15 characters, so every call makes a distinct
        // position.
        var form = new PositionFormViewModel { Position = new PositionRequestModel { PositionName = $"Driver {Guid.NewGuid():N}"[..15] } };
        await form.CreatePositionCommand.ExecuteAsync(null);
        // An empty ErrorMessage means the create went through.
        Assert.Equal(string.Empty, form.ErrorMessage);
        return form.Position.PositionName;
    }

    /// <summary>
    /// The add form as StaffListViewModel's add command makes it, saved with the position picked
    /// from the list.
    /// </summary>
    private static async Task<StaffFormViewModel> AddStaff(string name, string position, decimal salary = 0)
    {
        var form = new StaffFormViewModel();
        // Fetches the staff code; the list test expects ST followed by three digits.
        await form.GetNextStaffCode();
        // Positions fill after the form is made, so the new position must be in the list before it
        // can be selected.
        await Until(() => form.Positions.Any(p => p.PositionName == position));
        form.Staff.Name = name;
        // The NRC is built from the name so that it differs for each staff member.
        form.Staff.Nrc = $"12/ABC(N)-{name}";
        // With the default of 0, the job-history test expects the new staff member to have no
        // history row.
        form.Staff.BaseSalary = salary;
        form.IsFemale = true;
        form.SelectedPosition = form.Positions.First(p => p.PositionName == position);
        await form.CreateStaffCommand.ExecuteAsync(null);
        Assert.Equal(string.Empty, form.ErrorMessage);
        return form;
    }

    private static async Task<StaffResponseModel> FindStaff(string name)
    {
        var list = new StaffListViewModel();
        await Search(list.DataGrid, name);
        // Single: the search must match exactly one staff member.
        return Assert.Single(list.DataGrid.Items);
    }

    [AvaloniaFact]
    public async Task Staff_ListSearchPage_AddEditDelete_RequiredField()
    {
        var tag = Guid.NewGuid().ToString("N")[..8];
        var position = await CreatePosition();
        var list = new StaffListViewModel();
        // Lets the grid's first load finish before the test adds staff and searches.
        await Until(() => !list.DataGrid.IsLoading);

        var added = await AddStaff($"Aung {tag}", position);
        Assert.Matches(@"^ST\d{3}$", added.Staff.StaffCode);
        await AddStaff($"Mya {tag}", position);

        await Search(list.DataGrid, tag);
        Assert.Equal(2, list.DataGrid.TotalItems);
        await list.DataGrid.ChangePageSizeCommand.ExecuteAsync(1);
        // Page size 1 splits the two tagged staff members into 2 pages of one row each.
        Assert.Equal((2, 1), (list.DataGrid.TotalPages, list.DataGrid.Items.Count));
        var row = list.DataGrid.Items[0];
        // The first page holds the first staff member added, with the chosen position and the
        // gender text the row gives for IsFemale.
        Assert.Equal((added.Staff.StaffCode, $"Aung {tag}", position, "မ"), (row.StaffCode, row.Name, row.Position, row.Gender));
        await list.DataGrid.NextPageCommand.ExecuteAsync(null);
        Assert.Equal($"Mya {tag}", Assert.Single(list.DataGrid.Items).Name);

        var edit = new StaffFormViewModel();
        await edit.LoadStaffDataAsync(row.Id);
        // The edit form picks its position once the position list has loaded; the test waits so
        // the update keeps that position.
        await Until(() => edit.SelectedPosition?.PositionName == position);
        edit.Staff.Name = $"Aung Aung {tag}";
        await edit.UpdateStaffCommand.ExecuteAsync(null);
        Assert.Equal(string.Empty, edit.ErrorMessage);
        await Search(list.DataGrid, $"Aung Aung {tag}");
        Assert.Equal(position, Assert.Single(list.DataGrid.Items).Position);

        await edit.DeleteStaffCommand.ExecuteAsync(null);
        // The grid still holds the last search, so reloading after the delete shows it empty.
        await list.DataGrid.ReloadServerDataAsync();
        await Until(() => !list.DataGrid.IsLoading);
        Assert.Empty(list.DataGrid.Items);

        var empty = new StaffFormViewModel();
        await empty.GetNextStaffCode();
        // A fresh form holding only a code fails with its own required-field message.
        await empty.CreateStaffCommand.ExecuteAsync(null);
        Assert.Equal("လိုအပ်သော အချက်အလက်များကို ပြည့်စုံစွာ ဖြည့်သွင်းပါ။", empty.ErrorMessage);
    }

    [AvaloniaFact]
    public async Task History_NewestFirstWithPosition_AddedRecordShowsAtTheTop()
    {
        var tag = Guid.NewGuid().ToString("N")[..8];
        var position = await CreatePosition();
        // A salary of 300000 gives the staff member one history record to start with.
        await AddStaff($"Hla {tag}", position, 300000);
        var staff = await FindStaff(tag);

        // As StaffListViewModel's history command makes the window's view model.
        var history = new EmployeeDetailHistoryViewModel(staff);
        await Until(() => !history.DataGrid.IsLoading);
        // The header shows the code, name and current position taken from the staff row passed in.
        Assert.Equal((staff.StaffCode, staff.Name, position), (history.StaffCode, history.StaffName, history.CurrentPosition));
        Assert.Equal((position, 300000m), (history.DataGrid.Items.Single().Position, history.DataGrid.Items[0].BaseSalary));

        var add = new AddEmployeeRecordViewModel(staff) { Position = "Supervisor", BaseSalary = 450000 };
        bool? closed = null;
        // RequestClose passes whether the record was saved; true means it was saved and the window
        // asked to close.
        add.RequestClose += saved => closed = saved;
        await add.SaveCommand.ExecuteAsync(null);
        Assert.True(closed);

        await history.DataGrid.ReloadServerDataAsync();

        await Until(() => !history.DataGrid.IsLoading);
        // CurrentPosition changes to the new record's position only after the reload.
        await Until(() => history.CurrentPosition == "Supervisor");
        // Records are listed newest first: the new one, then the record made with the staff
        // member.
        Assert.Equal(new[] { ("Supervisor", 450000m), (position, 300000m) }, history.DataGrid.Items.Select(x => (x.Position, x.BaseSalary)));
    }

    [AvaloniaFact]
    public async Task SalaryManagement_ListsCurrentSalary_AddingASalaryCreatesARecord()
    {
        var tag = Guid.NewGuid().ToString("N")[..8];
        var position = await CreatePosition();
        await AddStaff($"Su {tag}", position, 300000);
        var list = new SalaryManagementListViewModel();
        await Search(list.DataGrid, tag);
        var row = Assert.Single(list.DataGrid.Items);
        Assert.Equal((position, 300000m), (row.Position, row.BaseSalary));

        var form = new SalaryManagementFormViewModel();
        // StaffList fills after the form is made, so the test waits for this staff member to
        // appear.
        await Until(() => form.StaffList.Any(s => s.Id == row.StaffId));
        form.SelectedStaff = form.StaffList.First(s => s.Id == row.StaffId);
        // Selecting a staff member fills the read-only fields: the gender flags follow IsFemale
        // from AddStaff, and Dob is shown as dd-MM-yyyy.
        Assert.Equal(($"Su {tag}", true, false, row.Dob.ToString("dd-MM-yyyy"), $"12/ABC(N)-Su {tag}", position),
            (form.StaffName, form.IsFemale, form.IsMale, form.DobDisplay, form.Nrc, form.Position));
        // The salary is entered as text, as a user would type it.
        form.SalaryText = "450000";
        await form.SubmitCommand.ExecuteAsync(null);
        // If the save fails, the form's ErrorMessage becomes the assertion message.
        Assert.True(form.Saved, form.ErrorMessage);

        await list.DataGrid.ReloadServerDataAsync();

        await Until(() => !list.DataGrid.IsLoading);
        row = Assert.Single(list.DataGrid.Items);
        // The new salary takes effect today.
        Assert.Equal((450000m, (DateOnly?)Today), (row.BaseSalary, row.EffectiveStartDate));
        var history = new EmployeeDetailHistoryViewModel(await FindStaff(tag));
        await Until(() => !history.DataGrid.IsLoading);
        // Both salaries, newest first.
        Assert.Equal(new[] { 450000m, 300000m }, history.DataGrid.Items.Select(x => x.BaseSalary));
    }

    [AvaloniaFact]
    public async Task JobHistoryTab_ListAddEditDelete()
    {
        var tag = Guid.NewGuid().ToString("N")[..8];
        var position = await CreatePosition();
        await AddStaff($"Kyaw {tag}", position);
        var list = new StaffJobHistoryListViewModel();
        await Search(list.DataGrid, tag);
        // The staff member was added with a salary of 0, so there is no job-history row yet.
        Assert.Empty(list.DataGrid.Items);

        var add = new StaffJobHistoryFormViewModel();
        // The create view is shown so its position text box can be read after a staff member is
        // picked.
        var window = new StaffJobHistoryCreateView { DataContext = add };
        window.Show();
        await Until(() => add.StaffList.Any(s => s.Name == $"Kyaw {tag}"));
        add.SelectedStaff = add.StaffList.First(s => s.Name == $"Kyaw {tag}");
        // The form shows the staff member's position as its starting value.
        Dispatcher.UIThread.RunJobs();
        Assert.Contains(window.GetVisualDescendants().OfType<TextBox>(), t => t.Text == position);
        add.Record.BaseSalary = 350000;
        add.Record.ChangeReason = $"hired {tag}";
        await add.CreateRecordCommand.ExecuteAsync(null);
        // A saved record closes the window; if it did not close, the form's error text becomes the
        // assertion message.
        Assert.False(window.IsVisible, add.ErrorMessage);
        await list.DataGrid.ReloadServerDataAsync();
        await Until(() => !list.DataGrid.IsLoading);
        var row = Assert.Single(list.DataGrid.Items);
        // The effective start date is today, since the test set none.
        Assert.Equal(($"Kyaw {tag}", position, 350000m, Today), (row.StaffName, row.Position, row.BaseSalary, row.EffectiveStartDate));

        var edit = new StaffJobHistoryFormViewModel();
        await edit.LoadRecordDataAsync(row.Id);
        // Waits for SelectedStaff to be set from the loaded record before changing and updating
        // it.
        await Until(() => edit.SelectedStaff?.Id == row.StaffId);
        edit.Record.BaseSalary = 380000;
        // An end date one month ahead; the row carries its date part as EffectiveEndDate.
        edit.EffectiveEndDateOffset = DateTimeOffset.Now.AddMonths(1);
        await edit.UpdateRecordCommand.ExecuteAsync(null);
        Assert.Equal(string.Empty, edit.ErrorMessage);
        await list.DataGrid.ReloadServerDataAsync();
        await Until(() => !list.DataGrid.IsLoading);
        row = Assert.Single(list.DataGrid.Items);
        Assert.Equal((position, 380000m, (DateOnly?)Today.AddMonths(1)), (row.Position, row.BaseSalary, row.EffectiveEndDate));

        await edit.DeleteRecordCommand.ExecuteAsync(null);
        await list.DataGrid.ReloadServerDataAsync();
        await Until(() => !list.DataGrid.IsLoading);
        Assert.Empty(list.DataGrid.Items);
    }
}
