namespace Shared.Enums;

/// <summary>
/// The kinds of raw material a purified-water business buys; the raw-material form offers their
/// names in this order.
/// </summary>
public enum EnumRawMaterialType
{
    Bottle,
    Cap,
    Label,
    Packaging,
    Chemical,
    Filter
}
