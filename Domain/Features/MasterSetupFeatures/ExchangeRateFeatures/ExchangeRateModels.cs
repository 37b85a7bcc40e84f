/*
 * Defines the shapes the exchange-rate endpoints exchange: a request shared by create and update,
 * a response adding the soft-delete flag and audit fields, and a list request with paging. Both
 * currency fields are required and limited to 10 characters.
 */
using System.ComponentModel.DataAnnotations;
using Shared;

namespace Domain.Features.MasterSetupFeatures.ExchangeRateFeatures;

/// <summary>
/// The same shape is used for create and update, with Id 0 on create. No EndDate means the rate
/// has no end.
/// </summary>
public class ExchangeRateRequestModel
{
    public int Id { get; set; }

    [Required(ErrorMessage = "Currency (From) ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    [StringLength(10, ErrorMessage = "Currency (From) သည် စာလုံးရေ ၁၀ ထက် မကျော်လွန်ရပါ။")]
    public string FromCurrency { get; set; } = string.Empty;

    [Required(ErrorMessage = "Currency (To) ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    [StringLength(10, ErrorMessage = "Currency (To) သည် စာလုံးရေ ၁၀ ထက် မကျော်လွန်ရပါ။")]
    public string ToCurrency { get; set; } = string.Empty;

    /// <summary>
    /// Carries no validation attribute, so any decimal value passes model checks, including zero or
    /// a negative value.
    /// </summary>
    public decimal Rate { get; set; }
    /// <summary>
    /// DateOnly, so a rate's period is counted in whole calendar days with no time part.
    /// </summary>
    public DateOnly StartDate { get; set; }
    public DateOnly? EndDate { get; set; }
    public string? Remark { get; set; }
    public int CreatedBy { get; set; }
    public int? ModifiedBy { get; set; }
}

public class ExchangeRateResponseModel
{
    public int Id { get; set; }
    public string FromCurrency { get; set; } = string.Empty;
    public string ToCurrency { get; set; } = string.Empty;
    public decimal Rate { get; set; }
    public DateOnly StartDate { get; set; }
    public DateOnly? EndDate { get; set; }
    public string? Remark { get; set; }

    public bool DelFg { get; set; }
    public DateTime CreatedDate { get; set; }
    /// <summary>
    /// Not nullable here, so the paginated projection shows a missing stored creator as 0.
    /// </summary>
    public int CreatedBy { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public int? ModifiedBy { get; set; }
}

public class ExchangeRateListRequestModel
{
    public string? SearchKeyword { get; set; }
    public bool IncludeDeleted { get; set; } = false;
    public PageSettingModel PageSetting { get; set; } = new();
}
