/*
 * Builds one staff member per test with a join date and salary, then opens the salary-payout tab
 * and the detail view model as a row click would. The first test also seeds this month's
 * attendance, bonus rule, benefit and deduction lines and a salary advance through the web
 * service. It works out the expected net pay from the same numbers and checks it on the row, the
 * detail and the drawn window. It then runs the detail's calculate and pay commands and reads
 * their effects back from the service's advance and line records. Everything is keyed to the
 * current month, so MonthStart and DaysInMonth follow the run date.
 */
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures;
using Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures;
using Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures;
using Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures;
using Domain.Features.StaffPayrollFeatures.StaffFeatures;
using Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures;
using SmartLedgerAPP.Api;
using SmartLedgerAPP.Features.StaffPayrollFeatures.SalaryPayoutFeatures;

using static SmartLedger.Tests.Client.ClientTestApp;

namespace SmartLedger.Tests.Client;

/// <summary>
/// The salary-payout tab of this month and its detail, made as the tab's row click makes them.
/// </summary>
[Collection("Client")]
public class SalaryPayoutClientTests
{
    /// <summary>
    /// The first day of the current month; the tab opens on this month, so all seeded records fall
    /// within it.
    /// </summary>
    private static readonly DateOnly MonthStart = new(DateTime.Today.Year, DateTime.Today.Month, 1);
    /// <summary>
    /// Between 28 and 31; the divisor for a day's pay and for proration.
    /// </summary>
    private static readonly int DaysInMonth = DateTime.DaysInMonth(MonthStart.Year, MonthStart.Month);

    /// <summary>
    /// Posts the body and returns only the response's Data; the ! assumes it is not null.
    /// </summary>
    private static async Task<T> Post<T>(string route, object body)
    {
        var result = await ClientTestApp.WebService.Post<T>(route, body);
        return result.Data!;
    }

    /// <summary>
    /// A staff member of a unique name; a salary starts his job history at the join date.
    /// </summary>
    private static async Task<string> CreateStaff(DateOnly joinDate, decimal baseSalary)
    {
        // "Payout " followed by GUID hex, cut to 20 characters (13 hex digits), so searches find
        // only this staff member; the name also serves as the NRC.
        var name = $"Payout {Guid.NewGuid():N}"[..20];
        await Post<StaffResponseModel>(ApiEndpoints.CreateStaff, new StaffRequestModel
            { Name = name, Position = "Driver", Nrc = name, Gender = "ကျား", Dob = new(1990, 1, 1), JoinDate = joinDate, BaseSalary = baseSalary });
        return name;
    }

    /// <summary>
    /// The tab after its first page, searched for one staff member, and the detail of his row.
    /// </summary>
    private static async Task<(SalaryPayoutListViewModel Tab, SalaryPayoutListResponseModel Row, SalaryPayoutDetailViewModel Detail)> Open(string name)
    {
        var tab = new SalaryPayoutListViewModel();
        await Search(tab.DataGrid, name);
        var row = Assert.Single(tab.DataGrid.Items);

        // The detail takes the staff Id plus the tab's year and month, and needs LoadAsync before
        // Payout is read.
        var detail = new SalaryPayoutDetailViewModel(row.StaffId, tab.SelectedYear, tab.SelectedMonth);
        await detail.LoadAsync();
        return (tab, row, detail);
    }

    /// <summary>
    /// The detail window drawn on the view model, as the row click shows it.
    /// </summary>
    private static SalaryPayoutDetailView Show(SalaryPayoutDetailViewModel detail)
    {
        var window = new SalaryPayoutDetailView { DataContext = detail };
        window.Show();
        // Runs dispatcher jobs so bindings and visibility are settled before controls are read.
        Dispatcher.UIThread.RunJobs();
        return window;
    }

    private static TextBlock Text(Window window, Func<string, bool> match) =>
        window.GetVisualDescendants().OfType<TextBlock>().Single(t => t.Text != null && match(t.Text));

    private static Button Button(Window window, string content)
    {
        // Runs jobs first so a button's IsEnabled reflects any command state that changed since
        // the last read.
        Dispatcher.UIThread.RunJobs();
        return window.GetVisualDescendants().OfType<Button>().Single(b => Equals(b.Content, content));
    }

    [AvaloniaFact]
    public async Task ListDetailCalculatePayOut_PayOutAgainIsRefused()
    {
        // Joined six months earlier on 300000, so this month is paid in full without proration.
        var name = await CreateStaff(MonthStart.AddMonths(-6), 300000);
        var staffId = (await Post<List<StaffLookupResponseModel>>(ApiEndpoints.GetStaffLookup, new { })).Single(x => x.Name == name).Id;
        await Post<StaffAttendanceMarkBatchResponseModel>(ApiEndpoints.MarkStaffAttendance, new StaffAttendanceMarkBatchRequestModel
        {
            Entries =
            [
                new() { StaffId = staffId, AttendanceDate = MonthStart, Status = "ABSENT" },
                new() { StaffId = staffId, AttendanceDate = MonthStart.AddDays(1), Status = "ABSENT" },
                new() { StaffId = staffId, AttendanceDate = MonthStart.AddDays(2), Status = "PRESENT" }
            ]
        });
        // Another test may hold this month's rule: the duplicate answer carries it.
        var rule = await Post<AttendanceBonusSettingResponseModel>(ApiEndpoints.CreateAttendanceBonusSetting,
            new AttendanceBonusSettingRequestModel { EffectiveMonth = MonthStart, AllowedAbsentDays = 2, BonusAmount = 25000 });
        foreach (var (isBenefit, amount) in new[] { (true, 50000m), (false, 15000m) })
            await Post<StaffBenefitDeductionLineResponseModel>(ApiEndpoints.CreateStaffBenefitDeduction, new StaffBenefitDeductionRequestModel
                { StaffId = staffId, IsBenefit = isBenefit, BenefitName = "line", Amount = amount, IsMonthly = true, StatementYear = MonthStart.Year, StatementMonth = MonthStart.Month });
        await Post<StaffSalaryAdvanceResponseModel>(ApiEndpoints.CreateStaffSalaryAdvance, new StaffSalaryAdvanceRequestModel
            { StaffId = staffId, AdvanceDate = MonthStart, AdvanceAmount = 100000, MonthlyRepaymentAmount = 30000 });

        var (tab, row, detail) = await Open(name);
        // The bonus is paid when the rule allows at least the two absences marked; a rule already
        // held by another test may allow fewer, and then the bonus is zero.
        var bonus = rule.AllowedAbsentDays >= 2 ? rule.BonusAmount : 0;
        // Two absent days cost two days' pay. For a 30-day month with the 25000 rule: 300000 −
        // 20000 + 25000 + 50000 − 15000 − 30000 = 310000.
        var netPay = 300000m - 300000m / DaysInMonth * 2 + bonus + 50000 - 15000 - 30000;
        Assert.Equal((MonthStart.Year, MonthStart.Month), (tab.SelectedYear, tab.SelectedMonth));
        Assert.Equal((netPay, SalaryPayoutStatus.NotCalculated), (row.NetPay, row.Remarks));
        var payout = detail.Payout;
        Assert.Equal((true, 300000m, 2, (int?)rule.AllowedAbsentDays, bonus), (payout.HasJobHistory, payout.BaseSalary, payout.TotalAbsentDays, payout.AllowedAbsentDays, payout.BonusAmount));
        // The carry-over debt is the advance less this month's repayment: 100000 − 30000 = 70000.
        Assert.Equal((50000m, 15000m, 30000m, 70000m, netPay), (payout.Allowances, payout.Deductions, payout.AdvanceRepayment, payout.CarryOverDebt, payout.NetPay));
        var window = Show(detail);
        // The window shows net pay with thousands separators and no decimals, followed by "Ks".
        Assert.True(Text(window, t => t == $"{netPay:N0} Ks").IsVisible);
        // The missing-job-history warning is hidden for a staff member who has a salary.
        Assert.False(Text(window, t => t.Contains("Job History")).IsVisible);
        // Before calculating, the first button is enabled and the second is disabled.
        Assert.Equal((true, false), (Button(window, "တွက်ချက်မည်").IsEnabled, Button(window, "ထုတ်ပေးမည်").IsEnabled));

        await detail.CalculateCommand.ExecuteAsync(null);
        Assert.Equal((SalaryPayoutStatus.Calculated, true), (detail.Payout.Remarks, Button(window, "ထုတ်ပေးမည်").IsEnabled));
        Assert.NotNull(detail.Payout.GeneratedAt);
        // Compared to 2 decimal places, because the day's pay divides the salary by the days in
        // the month.
        Assert.Equal(netPay, detail.Payout.NetPay, 2);

        await detail.ConfirmAndPayCommand.ExecuteAsync(null);
        // After paying, the status is Paid, both buttons are disabled and there is no error.
        Assert.Equal((SalaryPayoutStatus.Paid, false, false, ""), (detail.Payout.Remarks, Button(window, "တွက်ချက်မည်").IsEnabled, Button(window, "ထုတ်ပေးမည်").IsEnabled, detail.ErrorMessage));
        await tab.RefreshAsync();
        Assert.Equal(SalaryPayoutStatus.Paid, Assert.Single(tab.DataGrid.Items).Remarks);
        var advance = (await Post<List<StaffSalaryAdvanceResponseModel>>(ApiEndpoints.GetAllStaffSalaryAdvances, new { })).Single(x => x.StaffId == staffId);
        // Paying took one repayment off the advance: 70000 remains and it is not settled.
        Assert.Equal((70000m, false), (advance.RemainingAmount, advance.IsSettled));
        var lines = await Post<List<StaffBenefitDeductionLineResponseModel>>(ApiEndpoints.GetStaffBenefitDeductionLines, new StaffBenefitDeductionLineListRequestModel { StaffId = staffId, IsMonthly = true });
        Assert.Equal([true, true], lines.Select(x => x.IsCash));

        // A second payment attempt sets an error and leaves the advance at 70000, so no second
        // repayment was taken.
        await detail.ConfirmAndPayCommand.ExecuteAsync(null);
        Assert.NotEmpty(detail.ErrorMessage);
        advance = (await Post<List<StaffSalaryAdvanceResponseModel>>(ApiEndpoints.GetAllStaffSalaryAdvances, new { })).Single(x => x.StaffId == staffId);
        Assert.Equal(70000m, advance.RemainingAmount);
        window.Close();
    }

    [AvaloniaFact]
    public async Task NoSalaryRecord_ShowsTheWarning_AndIsNotCalculated()
    {
        // Created with a zero base salary, which leaves the staff member without job history.
        var (_, _, detail) = await Open(await CreateStaff(MonthStart.AddMonths(-6), 0));
        var window = Show(detail);
        Assert.False(detail.Payout.HasJobHistory);
        Assert.True(Text(window, t => t.Contains("Job History")).IsVisible);
        Assert.False(Button(window, "တွက်ချက်မည်").IsEnabled);

        // Running the command directly, past the disabled button, still sets an error and leaves
        // the status at NotCalculated.
        await detail.CalculateCommand.ExecuteAsync(null);
        Assert.NotEmpty(detail.ErrorMessage);
        Assert.Equal(SalaryPayoutStatus.NotCalculated, detail.Payout.Remarks);
        window.Close();
    }

    [AvaloniaFact]
    public async Task JoinedMidMonth_IsProrated_AndNotListedTheMonthBefore()
    {
        // Joins on the month's first day plus 15.
        var name = await CreateStaff(MonthStart.AddDays(15), 300000);
        var (tab, _, detail) = await Open(name);
        var payout = detail.Payout;
        // Prorated days run from the join date to the month's end: for a 31-day month, 31 − 15 =
        // 16.
        Assert.Equal((true, DaysInMonth - 15), (payout.IsProrated, payout.ProratedDays));
        // Net pay less the bonus is the salary scaled by prorated days over month days; for 31
        // days, 300000 × 16 / 31.
        Assert.Equal(300000m * (DaysInMonth - 15) / DaysInMonth, payout.NetPay - payout.BonusAmount);

        // The previous month lists nothing, since the staff member had not yet joined.
        await tab.PreviousMonthCommand.ExecuteAsync(null);
        Assert.Empty(tab.DataGrid.Items);
    }
}
