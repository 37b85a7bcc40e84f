/*
 * Defines the raw-material request, response and paged-list shapes. Data annotations on the
 * request carry the validation rules and their messages. The response adds the joined unit name
 * and the audit fields.
 */
using System.ComponentModel.DataAnnotations;
using Shared;

namespace Domain.Features.MasterSetupFeatures.RawMaterialFeatures;

/// <summary>
/// The same shape is used for create and update, with Id 0 on create; RmCode is generated on create.
/// </summary>
public class RawMaterialRequestModel
{
    public int Id { get; set; }
    public string RmCode { get; set; } = string.Empty;

    /// <summary>
    /// Required fails on null and, by default, on an empty string, so the string.Empty default
    /// means an omitted name is rejected. StringLength caps each name at 150 characters, so a
    /// 151-character name fails.
    /// </summary>
    [Required(ErrorMessage = "အမည် (Eng) ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    [StringLength(150, ErrorMessage = "အမည် (Eng) သည် စာလုံးရေ ၁၅၀ ထက် မကျော်လွန်ရပါ။")]
    public string NameEn { get; set; } = string.Empty;

    [Required(ErrorMessage = "အမည် ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    [StringLength(150, ErrorMessage = "အမည် သည် စာလုံးရေ ၁၅၀ ထက် မကျော်လွန်ရပါ။")]
    public string NameMm { get; set; } = string.Empty;

    [Required(ErrorMessage = "အမျိုးအစား ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    public string Type { get; set; } = string.Empty;

    /// <summary>
    /// UnitId is optional, so a raw material may have no unit.
    /// </summary>
    public int? UnitId { get; set; }
    public string? Remark { get; set; }
    public int CreatedBy { get; set; }
    public int? ModifiedBy { get; set; }
}

public class RawMaterialResponseModel
{
    public int Id { get; set; }
    public string RmCode { get; set; } = string.Empty;
    public string NameEn { get; set; } = string.Empty;
    public string NameMm { get; set; } = string.Empty;
    public string Type { get; set; } = string.Empty;
    public int? UnitId { get; set; }

    /// <summary>
    /// The unit as "UnitName (Symbol)", set by the paged list's join.
    /// </summary>
    public string? UnitName { get; set; }
    public string? Remark { get; set; }

    public bool DelFg { get; set; }
    public DateTime CreatedDate { get; set; }
    public int CreatedBy { get; set; }
    public DateTime? ModifiedDate { get; set; }
    public int? ModifiedBy { get; set; }
}

public class RawMaterialListRequestModel
{
    public string? SearchKeyword { get; set; }
    public bool IncludeDeleted { get; set; } = false;
    /// <summary>
    /// Starts as a new PageSettingModel, so a body that leaves it out still carries settings.
    /// IncludeDeleted defaults to false.
    /// </summary>
    public PageSettingModel PageSetting { get; set; } = new();
}
