/*
 * Defines the village request, response and paged-list shapes used by the township list service.
 * The request's data annotations hold the validation rules and their messages.
 */
using System.ComponentModel.DataAnnotations;
using Shared;

namespace Domain.Features.MasterSetupFeatures.TownshipListFeatures;

/// <summary>
/// A village of the delivery list. The same shape is used for create and update, with Id 0 on
/// create; VillageCode is generated on create.
/// </summary>
public class TownshipListRequestModel
{
    public int Id { get; set; }
    public string VillageCode { get; set; } = string.Empty;

    /// <summary>
    /// All three names are required and capped at 100 characters. An omitted name stays
    /// string.Empty, which Required rejects by default.
    /// </summary>
    [Required(ErrorMessage = "အမည် (Eng) ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    [StringLength(100, ErrorMessage = "အမည် (Eng) သည် စာလုံးရေ ၁၀၀ ထက် မကျော်လွန်ရပါ။")]
    public string TownshipListNameEng { get; set; } = string.Empty;

    [Required(ErrorMessage = "အမည် ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    [StringLength(100, ErrorMessage = "အမည် သည် စာလုံးရေ ၁၀၀ ထက် မကျော်လွန်ရပါ။")]
    public string TownshipListName { get; set; } = string.Empty;

    [Required(ErrorMessage = "မြို့နယ် အမည် ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    [StringLength(100, ErrorMessage = "မြို့နယ် အမည် သည် စာလုံးရေ ၁၀၀ ထက် မကျော်လွန်ရပါ။")]
    public string TownshipName { get; set; } = string.Empty;

    /// <summary>
    /// Carries no validation attributes, so an omitted fee arrives as 0.
    /// </summary>
    public decimal DeliveryFee { get; set; }
    public string? Remark { get; set; }
    public int CreatedBy { get; set; }
    public int? ModifiedBy { get; set; }
}

public class TownshipListResponseModel
{
    public int Id { get; set; }
    /// <summary>
    /// Holds the serial-tracker code the service assigns on create.
    /// </summary>
    public string VillageCode { get; set; } = string.Empty;
    public string TownshipListNameEng { get; set; } = string.Empty;
    public string TownshipListName { get; set; } = string.Empty;
    public string TownshipName { get; set; } = string.Empty;
    public decimal DeliveryFee { get; set; }
    public string? Remark { get; set; }

    public bool DelFg { get; set; }
    public DateTime CreatedDate { get; set; }
    public int CreatedBy { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public int? ModifiedBy { get; set; }
}

public class TownshipListListRequestModel
{
    public string? SearchKeyword { get; set; }
    public bool IncludeDeleted { get; set; } = false;
    /// <summary>
    /// Starts as a new PageSettingModel, so paging still has settings when the body leaves it out.
    /// IncludeDeleted set to false hides retired villages.
    /// </summary>
    public PageSettingModel PageSetting { get; set; } = new();
}
