namespace SmartLedgerAPP.Features.MasterSetupFeatures.CategoryFeatures;

/// <summary>
/// Message sent when categories need to be refreshed (after add/update/delete operations).
/// </summary>
public record RefreshCategoriesMessage;
