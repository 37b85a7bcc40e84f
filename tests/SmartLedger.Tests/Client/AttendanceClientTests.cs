/*
 * Drives the client's attendance screens in a headless Avalonia session against the running API.
 * It covers the weekly tab with its week and month navigation, the fill-attendance window, the
 * per-staff month detail, and the bonus rule panel with its create, edit and delete forms. Each
 * test adds its own pair of staff whose names share a random tag and searches the tab down to
 * them. Because the view models load from the server asynchronously, the tests wait on loading
 * flags before asserting. Views are shown and their dispatcher jobs run, so bindings are exercised
 * too.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures;
using Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures;
using Domain.Features.StaffPayrollFeatures.StaffFeatures;
using Shared;
using System.Globalization;
using SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures;
using SmartLedgerAPP.Features.StaffPayrollFeatures.AttendanceFeatures;

using static SmartLedger.Tests.Client.ClientTestApp;

namespace SmartLedger.Tests.Client;

/// <summary>
/// xUnit never runs the tests of one collection in parallel, so these tests use the shared client
/// app one at a time.
/// </summary>
[Collection("Client")]
public class AttendanceClientTests
{
    /// <summary>
    /// Fixed once for the class. ThisMonth is the first day of today's month, the bound several
    /// assertions measure against.
    /// </summary>
    private static readonly DateOnly Today = DateOnly.FromDateTime(DateTime.Today);
    private static readonly DateOnly ThisMonth = new(Today.Year, Today.Month, 1);

    /// <summary>
    /// Two staff members (A and B) through the staff route, their names sharing the fragment returned.
    /// </summary>
    private static async Task<string> AddStaff()
    {
        // "Att" plus the first 8 hex digits of a new GUID gives 11 characters, so a name search
        // finds this test's staff and no other test's.
        var tag = $"Att{Guid.NewGuid():N}"[..11];
        foreach (var name in new[] { "A", "B" })
            Assert.True((await ClientTestApp.WebService.Post<StaffResponseModel>("api/Staff/Create", new StaffRequestModel
            {
                Name = $"{tag} {name}", Position = "Driver", Nrc = "1/ABC(N)123456", Gender = "Male",
                Dob = new DateOnly(1990, 1, 1), JoinDate = new DateOnly(2020, 1, 1)
            })).IsSuccess);
        return tag;
    }


    /// <summary>
    /// The attendance tab as the staff-payroll page makes it, searched for the test's staff.
    /// </summary>
    private static async Task<AttendanceListViewModel> OpenTab(string tag)
    {
        var list = new AttendanceListViewModel();
        await Search(list.DataGrid, tag);
        return list;
    }

    private static async Task Run(Action command, AttendanceListViewModel list)
    {
        // Each navigation command reloads the grid. After the wait, the first row's first day must
        // be the new week's start, which shows the grid was rebuilt for the selected week; this
        // needs at least one row.
        command();
        await Until(() => !list.DataGrid.IsLoading);
        Assert.Equal(list.SelectedWeekRange!.WeekStart, list.DataGrid.Items[0].Days[0].Date);
    }

    private static void Render(Window window)
    {
        // Showing the window and running the queued UI jobs lets its bindings resolve against the
        // view model, and the window is closed straight after.
        window.Show();
        Dispatcher.UIThread.RunJobs();
        window.Close();
    }

    private static Task<Result<StaffAttendanceMarkBatchResponseModel>> Mark(int staffId, string status, params DateOnly[] dates) =>
        ClientTestApp.WebService.Post<StaffAttendanceMarkBatchResponseModel>("api/StaffAttendance/Mark", new StaffAttendanceMarkBatchRequestModel
        {
            Entries = dates.Select(d => new StaffAttendanceMarkRequestModel { StaffId = staffId, AttendanceDate = d, Status = status }).ToList()
        });

    [AvaloniaFact]
    public async Task AttendanceTab_ThisWeeksGridForAllStaff_WeeksAndMonthsMoveNotPastThisMonth()
    {
        var tag = await AddStaff();
        var list = await OpenTab(tag);

        var week = list.SelectedWeekRange!;
        // The tab opens on the week containing today, with one row per staff member, each holding
        // the seven dates from the week's start.
        Assert.InRange(Today, week.WeekStart, week.WeekEnd);
        Assert.Equal([$"{tag} A", $"{tag} B"], list.DataGrid.Items.Select(r => r.StaffName).Order());
        Assert.All(list.DataGrid.Items, r => Assert.Equal(Enumerable.Range(0, 7).Select(week.WeekStart.AddDays), r.Days.Select(d => d.Date)));
        Assert.Equal(7, list.DayHeaders.Count);
        // Moving past the current month is disabled.
        Assert.False(list.NextMonthCommand.CanExecute(null));

        await Run(() => list.PreviousWeekCommand.Execute(null), list);
        Assert.Equal(week.WeekStart.AddDays(-7), list.SelectedWeekRange!.WeekStart);
        // Going back a month lands on the week that holds the day before this month's first, for
        // example 31 January when this month is February.
        await Run(() => list.PreviousMonthCommand.Execute(null), list);
        // AddMonths crosses the year, so January gives December of the previous year.
        var lastMonth = ThisMonth.AddMonths(-1);
        Assert.Equal((lastMonth.Year, lastMonth.Month), (list.SelectedYear, list.SelectedMonth));
        Assert.InRange(ThisMonth.AddDays(-1), list.SelectedWeekRange!.WeekStart, list.SelectedWeekRange.WeekEnd);

        Assert.True(list.NextMonthCommand.CanExecute(null));
        await Run(() => list.NextMonthCommand.Execute(null), list);
        Assert.Equal((Today.Year, Today.Month), (list.SelectedYear, list.SelectedMonth));
        // Steps forward week by week until the command disables itself, which must happen at the
        // week holding the last day of this month.
        while (list.NextWeekCommand.CanExecute(null))
            await Run(() => list.NextWeekCommand.Execute(null), list);
        // The first of next month minus one day, for example 30 April.
        var monthEnd = ThisMonth.AddMonths(1).AddDays(-1);
        Assert.InRange(monthEnd, list.SelectedWeekRange!.WeekStart, list.SelectedWeekRange.WeekEnd);
        Assert.False(list.NextMonthCommand.CanExecute(null));

        // Clearing the search brings back every staff member, so the total must match the full
        // staff list the API returns.
        await Search(list.DataGrid, null);
        Assert.Equal((await ClientTestApp.WebService.Post<List<StaffResponseModel>>("api/Staff/GetAll")).Data!.Count, list.DataGrid.TotalItems);
    }

    [AvaloniaFact]
    public async Task FillAttendance_SavedAbsencesShowInTheTabWithTheirCounts_FutureDayLocked()
    {
        var tag = await AddStaff();
        var list = await OpenTab(tag);
        // Before anything is saved, both new staff have no present or absent days.
        Assert.All(list.DataGrid.Items, r => Assert.Equal((0, 0), (r.TotalPresentDays, r.TotalAbsentDays)));

        // As OpenFillAttendance makes the window; the tab reloads when it closes.
        var fill = new FillAttendanceViewModel();
        // The window is shown so that it loads its rows.
        var window = new FillAttendanceView { DataContext = fill };
        window.Show();
        await Until(() => !fill.IsLoading);
        Dispatcher.UIThread.RunJobs();
        // Only this test's staff are kept, sorted so rows[0] is A and rows[1] is B.
        var rows = fill.Rows.Where(r => r.StaffName.StartsWith(tag)).OrderBy(r => r.StaffName).ToList();
        // Only days from the 1st on are taken, matching the month-based counts checked against the
        // tab below.
        var pastInMonth = rows[0].Days.Where(c => !c.IsFutureDate && c.Date >= ThisMonth).ToList();
        var absent = pastInMonth.Take(2).ToList();
        // Toggling two of A's past days marks them absent, and B is left untouched.
        absent.ForEach(c => rows[0].ToggleCellCommand.Execute(c));
        foreach (var future in rows[0].Days.Where(c => c.IsFutureDate))
        {
            // Toggling a future day changes nothing: it stays present and gains no unsaved change.
            rows[0].ToggleCellCommand.Execute(future);
            Assert.True(future.Date > Today && future.Status == "PRESENT" && !future.HasUnsavedChange);
        }

        // Saving clears every unsaved flag and sets the saved message.
        await fill.SaveCommand.ExecuteAsync(null);
        Assert.Equal("သိမ်းဆည်းပြီးပါပြီ။", fill.StatusMessage);
        Assert.DoesNotContain(fill.Rows.SelectMany(r => r.Days), c => c.HasUnsavedChange);
        fill.CloseCommand.Execute(null);
        Assert.False(window.IsVisible);

        // The tab is refreshed by hand here.
        await list.RefreshAsync();
        var tabRows = list.DataGrid.Items.OrderBy(r => r.StaffName).ToList();
        for (var i = 0; i < 2; i++)
            Assert.Equal(rows[i].Days.Select(c => c.IsFutureDate ? null : c.Status), tabRows[i].Days.Select(d => d.Status));
        Assert.Equal("ABSENT", tabRows[0].Days.Single(d => d.Date == absent[0].Date).Status);
        // With two absences in, say, five past days, A counts 3 present and 2 absent, while B
        // counts all five present.
        Assert.Equal((pastInMonth.Count - absent.Count, absent.Count), (tabRows[0].TotalPresentDays, tabRows[0].TotalAbsentDays));
        Assert.Equal((pastInMonth.Count, 0), (tabRows[1].TotalPresentDays, tabRows[1].TotalAbsentDays));
    }

    [AvaloniaFact]
    public async Task Details_ShowTheStaffMonthCountsAndWhetherTheBonusIsEarned_TheTabFlagsAbsencesOverTheAllowance()
    {
        var tag = await AddStaff();
        var list = await OpenTab(tag);
        // The previous month is used so that every one of its days is in the past and can be
        // marked.
        await Run(() => list.PreviousMonthCommand.Execute(null), list);
        var month = new DateOnly(list.SelectedYear, list.SelectedMonth, 1);
        // The rule sent allows 2 absences for a bonus of 20000.
        var created = await ClientTestApp.WebService.Post<AttendanceBonusSettingResponseModel>("api/AttendanceBonusSetting/Create",
            new AttendanceBonusSettingRequestModel { EffectiveMonth = month, AllowedAbsentDays = 2, BonusAmount = 20000 });
        // On a duplicate the month's existing rule, which is then the one in force.
        var rule = created.Data!;
        var row = list.DataGrid.Items.OrderBy(r => r.StaffName).First();
        // Absent on the first AllowedAbsentDays days of the month and present on the next. With an
        // allowance of 2, that is absent on the 1st and 2nd and present on the 3rd.
        await Mark(row.StaffId, "ABSENT", Enumerable.Range(0, rule.AllowedAbsentDays).Select(month.AddDays).ToArray());
        await Mark(row.StaffId, "PRESENT", month.AddDays(rule.AllowedAbsentDays));

        // As ViewDetails makes the window: the row's staff member in the tab's month.
        var detail = new StaffAttendanceDetailViewModel();
        await detail.LoadAsync(row.StaffId, list.SelectedYear, list.SelectedMonth);
        Render(new StaffAttendanceDetailView { DataContext = detail });
        Assert.Equal((row.StaffCode, row.StaffName, $"{month:MMMM yyyy}"), (detail.StaffCode, detail.StaffName, detail.PeriodLabel));
        // Being absent exactly the allowed number of days still earns the bonus.
        Assert.Equal((1, rule.AllowedAbsentDays, rule.AllowedAbsentDays, rule.BonusAmount, true),
            (detail.TotalPresentDays, detail.TotalAbsentDays, detail.AllowedAbsentDays, detail.BonusAmount, detail.BonusEarned));
        // There is one day entry per day of the month, for example 31 for March.
        Assert.Equal(month.AddMonths(1).AddDays(-1).Day, detail.Days.Count);
        await list.RefreshAsync();
        var tabRow = list.DataGrid.Items.Single(r => r.StaffId == row.StaffId);
        // At the allowance, the tab does not flag the row.
        Assert.Equal((rule.AllowedAbsentDays, false), (tabRow.TotalAbsentDays, tabRow.AllowanceExceeded));

        // Turning the present day absent puts the member one over the allowance. That gives 0
        // present, allowance + 1 absent, the bonus lost, and the tab row flagged.
        await Mark(row.StaffId, "ABSENT", month.AddDays(rule.AllowedAbsentDays));
        await detail.LoadAsync(row.StaffId, list.SelectedYear, list.SelectedMonth);
        Assert.Equal((0, rule.AllowedAbsentDays + 1, false), (detail.TotalPresentDays, detail.TotalAbsentDays, detail.BonusEarned));
        await list.RefreshAsync();
        Assert.True(list.DataGrid.Items.Single(r => r.StaffId == row.StaffId).AllowanceExceeded);
        // The rule is deleted only if this test created it, so a rule that already existed for
        // that month is left in place.
        if (created.IsSuccess)
            await ClientTestApp.WebService.Post<AttendanceBonusSettingResponseModel>("api/AttendanceBonusSetting/Delete", rule.Id);
    }

    [AvaloniaFact]
    public async Task BonusRules_FromTheTab_AddEditDelete_DuplicateOffersTheExistingRule()
    {
        // This only checks that the tab's open command runs to completion, and the panel is then
        // built separately.
        await new AttendanceListViewModel().OpenBonusSettingCommand.ExecuteAsync(null);
        // As OpenBonusSetting makes the panel.
        var panel = new AttendanceBonusSettingPanelViewModel();
        var window = new AttendanceBonusSettingPanelView { DataContext = panel };
        window.Show();
        await Until(() => !panel.IsLoading);

        // The create form starts on this month; a far month keeps the rule clear of other tests' rules.
        var month = new DateOnly(Random.Shared.Next(2200, 2900), Today.Month % 12 + 1, 1);
        // Counts the times a form asks to close.
        var closed = 0;
        var add = new AttendanceBonusSettingFormViewModel { EffectiveYear = month.Year, EffectiveMonthNumber = month.Month, CloseAction = () => closed++ };
        Render(new AttendanceBonusSettingCreateView { DataContext = add });
        add.Setting.BonusAmount = 30000;
        await add.SaveCommand.ExecuteAsync(null);
        Assert.Equal(1, closed);
        // The panel picks up the new rule on its own, so the test waits for it.
        await Until(() => panel.Rules.Any(r => r.EffectiveMonth == month));
        var rule = panel.Rules.Single(r => r.EffectiveMonth == month);
        // Left unset, the allowance defaults to 1, and a far-future month is Upcoming.
        Assert.Equal((30000m, 1, AttendanceBonusSettingResponseModel.Upcoming), (rule.BonusAmount, rule.AllowedAbsentDays, rule.Status));

        var second = new AttendanceBonusSettingFormViewModel { EffectiveYear = month.Year, EffectiveMonthNumber = month.Month, CloseAction = () => closed++ };
        second.Setting.BonusAmount = 40000;
        // The same month again is refused: the form stays open and points at the existing rule's
        // id.
        await second.SaveCommand.ExecuteAsync(null);
        Assert.Equal((1, rule.Id), (closed, second.DuplicateExistingRuleId));
        Assert.Equal("Attendance bonus rule for this month is already existed.", second.ErrorMessage);

        // As GoToExistingRule and a row click make the edit window.
        var edit = new AttendanceBonusSettingFormViewModel { CloseAction = () => closed++ };
        await edit.LoadSettingDataAsync(rule.Id);
        Render(new AttendanceBonusSettingEditView { DataContext = edit });
        // The label is the invariant month name and year in upper case, for example "MARCH 2250".
        Assert.Equal((30000m, 1m, month, month.ToString("MMMM yyyy", CultureInfo.InvariantCulture).ToUpperInvariant()),
            (edit.Setting.BonusAmount, edit.AllowedAbsentDaysValue, edit.Setting.EffectiveMonth, edit.EffectiveMonthLabel));
        edit.AllowedAbsentDaysValue = 3;
        // Raises the allowance to 3 and moves the effective month one month later before saving.
        edit.NextEffectiveMonthCommand.Execute(null);
        await edit.UpdateSettingCommand.ExecuteAsync(null);
        await Until(() => panel.Rules.Any(r => r.Id == rule.Id && r.AllowedAbsentDays == 3));
        Assert.Equal(month.AddMonths(1), panel.Rules.Single(r => r.Id == rule.Id).EffectiveMonth);

        await edit.DeleteSettingCommand.ExecuteAsync(null);
        await Until(() => panel.Rules.All(r => r.Id != rule.Id));
        // Create, update and delete each closed their form once, and the refused duplicate did
        // not.
        Assert.Equal(3, closed);
        window.Close();
    }
}
