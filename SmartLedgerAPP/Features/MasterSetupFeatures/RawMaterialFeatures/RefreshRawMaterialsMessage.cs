namespace SmartLedgerAPP.Features.MasterSetupFeatures.RawMaterialFeatures;

/// <summary>
/// ریفرش کردن تب (لیست) مواد اولیه
/// </summary>
public record RefreshRawMaterialsMessage();
