/*
 * Empty record sent after a position is created, updated or deleted.
 */
namespace SmartLedgerAPP.Features.MasterSetupFeatures.PositionFeatures;

public record RefreshPositionsMessage;
