/*
 * Request, response, list-query and dropdown shapes for product units. The request model carries
 * validation attributes: UnitCode and Symbol are required and capped at 50 characters, both names
 * are required and capped at 150, and Description and Remark are optional. The response adds the
 * soft-delete flag DelFg and audit dates and users. The list request pairs a search keyword and a
 * deleted-row toggle with PageSettingModel paging, and the lookup model carries only what a
 * dropdown entry needs.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Shared;

namespace Domain.Features.MasterSetupFeatures.ProductUnitFeatures;

public class ProductUnitRequestModel
{
    /// <summary>
    /// Id is a plain settable value; nothing in this model assigns it, so a caller that omits it
    /// sends 0.
    /// </summary>
    public int Id { get; set; }

    [Required(ErrorMessage = "ယူနစ် ကုတ် ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    [StringLength(50, ErrorMessage = "ယူနစ် ကုတ် သည် စာလုံးရေ ၅၀ ထက် မကျော်လွန်ရပါ။")]
    public string UnitCode { get; set; } = string.Empty;

    [Required(ErrorMessage = "အမည် (Eng) ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    [StringLength(150, ErrorMessage = "အမည် (Eng) သည် စာလုံးရေ ၁၅၀ ထက် မကျော်လွန်ရပါ။")]
    public string UnitNameEng { get; set; } = string.Empty;

    [Required(ErrorMessage = "အမည် ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    [StringLength(150, ErrorMessage = "အမည် သည် စာလုံးရေ ၁၅၀ ထက် မကျော်လွန်ရပါ။")]
    public string UnitName { get; set; } = string.Empty;

    [Required(ErrorMessage = "သင်္ကေတ ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    [StringLength(50, ErrorMessage = "သင်္ကေတ သည် စာလုံးရေ ၅၀ ထက် မကျော်လွန်ရပါ။")]
    public string Symbol { get; set; } = string.Empty;

    public string? Description { get; set; }
    public string? Remark { get; set; }
    public int CreatedBy { get; set; }
    public int? ModifiedBy { get; set; }
}

public class ProductUnitResponseModel
{
    public int Id { get; set; }
    public string UnitCode { get; set; } = string.Empty;
    public string UnitNameEng { get; set; } = string.Empty;
    public string UnitName { get; set; } = string.Empty;
    public string Symbol { get; set; } = string.Empty;
    public string? Description { get; set; }
    public string? Remark { get; set; }

    public bool DelFg { get; set; }
    public DateTime CreatedDate { get; set; }
    public int CreatedBy { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public int? ModifiedBy { get; set; }
}

public class ProductUnitListRequestModel
{
    public string? SearchKeyword { get; set; }
    /// <summary>
    /// False when the caller omits it. PageSetting is created by the initializer, so it is not null
    /// after construction unless a caller sets it so.
    /// </summary>
    public bool IncludeDeleted { get; set; } = false;
    public PageSettingModel PageSetting { get; set; } = new();
}

public class UnitLookupResponseModel
{
    public int Id { get; set; }
    public string UnitCode { get; set; } = string.Empty;
    public string UnitNameEng { get; set; } = string.Empty;
    public string UnitName { get; set; } = string.Empty;
    /// <summary>
    /// DisplayText below is computed on every read from UnitName and Symbol. For example, UnitName
    /// "Litre" with an empty Symbol yields "Litre ()".
    /// </summary>
    public string Symbol { get; set; } = string.Empty;

    /// <summary>
    /// Composite display text for dropdown: "UnitName (Symbol)"
    /// </summary>
    public string DisplayText => $"{UnitName} ({Symbol})";
}
