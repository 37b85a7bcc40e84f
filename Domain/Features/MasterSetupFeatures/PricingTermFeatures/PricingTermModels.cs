using Shared;

namespace Domain.Features.MasterSetupFeatures.PricingTermFeatures;

/// <summary>
/// The prices of one product in one unit from EffectiveDate on. The same shape is used for create
/// and update, with Id 0 on create; the form itself checks that a product and a unit are chosen.
/// </summary>
public class PricingTermRequestModel
{
    public int Id { get; set; }
    public int ProductId { get; set; }
    public int UnitId { get; set; }
    public decimal BasePrice { get; set; }
    public decimal RetailPrice { get; set; }
    public decimal WholesalePrice { get; set; }
    public decimal DistributorPrice { get; set; }
    public DateOnly EffectiveDate { get; set; }
    public string? Remark { get; set; }
    public int CreatedBy { get; set; }
    public int? ModifiedBy { get; set; }
}

public class PricingTermResponseModel
{
    public int Id { get; set; }
    public int ProductId { get; set; }

    /// <summary>
    /// The product's code and name and the unit's name, set by the paged list's join.
    /// </summary>
    public string? ProductCode { get; set; }
    public string? ProductName { get; set; }
    public int UnitId { get; set; }
    public string? UnitName { get; set; }
    public decimal BasePrice { get; set; }
    public decimal RetailPrice { get; set; }
    public decimal WholesalePrice { get; set; }
    public decimal DistributorPrice { get; set; }
    public DateOnly EffectiveDate { get; set; }
    public string? Remark { get; set; }

    public bool DelFg { get; set; }
    public DateTime CreatedDate { get; set; }
    public int CreatedBy { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public int? ModifiedBy { get; set; }
}

public class PricingTermListRequestModel
{
    public string? SearchKeyword { get; set; }
    public bool IncludeDeleted { get; set; } = false;
    public PageSettingModel PageSetting { get; set; } = new();
}
