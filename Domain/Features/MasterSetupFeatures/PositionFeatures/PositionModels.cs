/*
 * Defines the shapes the position endpoints exchange: a request shared by create and update, a
 * response adding the soft-delete flag and audit fields, and a list request with paging. The name
 * is required and limited to 100 characters.
 */
using System.ComponentModel.DataAnnotations;
using Shared;

namespace Domain.Features.MasterSetupFeatures.PositionFeatures;

/// <summary>
/// The same shape is used for create and update, with Id 0 on create.
/// </summary>
public class PositionRequestModel
{
    public int Id { get; set; }

    [Required(ErrorMessage = "ရာထူးအမည် ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    [StringLength(100, ErrorMessage = "ရာထူးအမည် သည် စာလုံးရေ ၁၀၀ ထက် မကျော်လွန်ရပါ။")]
    public string PositionName { get; set; } = string.Empty;

    public string? Remark { get; set; }
    public int CreatedBy { get; set; }
    public int? ModifiedBy { get; set; }
}

public class PositionResponseModel
{
    public int Id { get; set; }
    public string PositionName { get; set; } = string.Empty;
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

public class PositionListRequestModel
{
    public string? SearchKeyword { get; set; }
    public bool IncludeDeleted { get; set; } = false;
    public PageSettingModel PageSetting { get; set; } = new();
}
