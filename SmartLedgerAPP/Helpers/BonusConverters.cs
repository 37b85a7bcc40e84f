/*
 * Value converters for the bonus displays. Three of them turn a salary payout's bonus flag into a
 * brush, a glyph and a label, and three turn a bonus rule's status into a background, a text
 * colour and a label. Each rule-status switch matches the two constants on
 * AttendanceBonusSettingResponseModel, and any other status, null included, takes the last arm.
 */
using Avalonia.Data.Converters;
using Avalonia.Media;
using Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures;

namespace SmartLedgerAPP.Helpers;

// Salary payout: whether the attendance bonus is earned (IsBonus).
public class BoolToBonusBrushConverter() : FuncValueConverter<bool, IBrush>(isBonus =>
    isBonus ? Brush.Parse("#16A34A") : Brush.Parse("#DC2626"));

/// <summary>
/// Uses the same true/false split as the brush, so the glyph and its colour always agree.
/// </summary>
public class BoolToBonusIconConverter() : FuncValueConverter<bool, string>(isBonus => isBonus ? "✓" : "✗");

public class BoolToBonusTextConverter() : FuncValueConverter<bool, string>(isBonus => isBonus ? "ရရှိသည်" : "မရရှိပါ");

// Bonus rules panel: a rule's Status.
public class RuleStatusToBrushConverter() : FuncValueConverter<string?, IBrush>(status => status switch
{
    AttendanceBonusSettingResponseModel.InForce => Brush.Parse("#DCFCE7"),
    AttendanceBonusSettingResponseModel.Upcoming => Brush.Parse("#DBEAFE"),
    _ => Brush.Parse("#F1F5F9")
});

/// <summary>
/// Pairs with RuleStatusToBrushConverter as the text colour over each status's background.
/// </summary>
public class RuleStatusToForegroundConverter() : FuncValueConverter<string?, IBrush>(status => status switch
{
    AttendanceBonusSettingResponseModel.InForce => Brush.Parse("#166534"),
    AttendanceBonusSettingResponseModel.Upcoming => Brush.Parse("#1E40AF"),
    _ => Brush.Parse("#64748B")
});

/// <summary>
/// The label for an unknown or null status is the same as the one for any status that is neither in
/// force nor upcoming.
/// </summary>
public class RuleStatusToTextConverter() : FuncValueConverter<string?, string>(status => status switch
{
    AttendanceBonusSettingResponseModel.InForce => "အသက်ဝင်ဆဲ",
    AttendanceBonusSettingResponseModel.Upcoming => "လာမည့်",
    _ => "အစားထိုးပြီး"
});
