/*
 * Defines the shapes the category endpoints exchange: a request used for both create and update, a
 * response that adds the soft-delete flag and audit fields, and a list request wrapping paging
 * settings. Data annotations make both names required and limit each to 100 characters.
 */
using System.ComponentModel.DataAnnotations;
using Shared;

namespace Domain.Features.MasterSetupFeatures.CategoryFeatures;

/// <summary>
/// The same shape is used for create and update, with Id 0 on create; CateCode is generated on create.
/// </summary>
public class CategoryRequestModel
{
    public int Id { get; set; }
    /// <summary>
    /// Replaced by the generated code on create; on update the service maps it onto the stored row
    /// as sent.
    /// </summary>
    public string CateCode { get; set; } = string.Empty;

    [Required(ErrorMessage = "အမည် (English) ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    [StringLength(100, ErrorMessage = "အမည် (English) သည် စာလုံးရေ ၁၀၀ ထက် မကျော်လွန်ရပါ။")]
    public string CategoryNameEn { get; set; } = string.Empty;

    [Required(ErrorMessage = "အမည် (မြန်မာ) ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    [StringLength(100, ErrorMessage = "အမည် (မြန်မာ) သည် စာလုံးရေ ၁၀၀ ထက် မကျော်လွန်ရပါ။")]
    public string CategoryNameMm { get; set; } = string.Empty;

    public string? Description { get; set; }
    public string? Remark { get; set; }
    public int CreatedBy { get; set; }
    public int? ModifiedBy { get; set; }
}

public class CategoryResponseModel
{
    public int Id { get; set; }
    public string CateCode { get; set; } = string.Empty;
    public string CategoryNameEn { get; set; } = string.Empty;
    public string CategoryNameMm { get; set; } = string.Empty;
    public string? Description { get; set; }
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

public class CategoryListRequestModel
{
    public string? SearchKeyword { get; set; }
    /// <summary>
    /// While this is false, soft-deleted categories stay out of the paginated list.
    /// </summary>
    public bool IncludeDeleted { get; set; } = false;
    public PageSettingModel PageSetting { get; set; } = new();
}
