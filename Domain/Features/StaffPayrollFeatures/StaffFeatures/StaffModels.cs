using System.ComponentModel.DataAnnotations;
using Shared;

namespace Domain.Features.StaffPayrollFeatures.StaffFeatures;

/// <summary>
/// The same shape serves create and update, with Id 0 on create. Position holds the position's
/// name.
/// </summary>
public class StaffRequestModel
{
    public int Id { get; set; }

    [Required(ErrorMessage = "ဝန်ထမ်း အမှတ် ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    [StringLength(20, ErrorMessage = "ဝန်ထမ်း အမှတ် သည် စာလုံးရေ ၂၀ ထက် မကျော်လွန်ရပါ။")]
    public string StaffCode { get; set; } = string.Empty;

    [Required(ErrorMessage = "ဝန်ထမ်း အမည် ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    [StringLength(150, ErrorMessage = "ဝန်ထမ်း အမည် သည် စာလုံးရေ ၁၅၀ ထက် မကျော်လွန်ရပါ။")]
    public string Name { get; set; } = string.Empty;

    [Required(ErrorMessage = "ရာထူး ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    [StringLength(100, ErrorMessage = "ရာထူး သည် စာလုံးရေ ၁၀၀ ထက် မကျော်လွန်ရပါ။")]
    public string Position { get; set; } = string.Empty;

    [Required(ErrorMessage = "မှတ်ပုံတင် ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    [StringLength(50, ErrorMessage = "မှတ်ပုံတင် သည် စာလုံးရေ ၅၀ ထက် မကျော်လွန်ရပါ။")]
    public string Nrc { get; set; } = string.Empty;

    public DateOnly Dob { get; set; }

    [Required(ErrorMessage = "လိင် ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
    public string Gender { get; set; } = string.Empty;

    public DateOnly JoinDate { get; set; }
    public string? Phone { get; set; }
    public string? Address { get; set; }
    public string? EmergencyContactName { get; set; }
    public string? EmergencyContactPhone { get; set; }
    public string? EmergencyContactRelation { get; set; }
    public string? EmergencyContactAddress { get; set; }
    public string? Remark { get; set; }

    /// <summary>
    /// The salary in force. On create a positive value starts the first job-history record (this
    /// position from the join date); later changes go through job history.
    /// </summary>
    public decimal BaseSalary { get; set; }
}

public class StaffResponseModel
{
    public int Id { get; set; }
    public string StaffCode { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string Position { get; set; } = string.Empty;
    public string Nrc { get; set; } = string.Empty;
    public DateOnly Dob { get; set; }
    public string Gender { get; set; } = string.Empty;
    public DateOnly JoinDate { get; set; }
    public string? Phone { get; set; }
    public string? Address { get; set; }
    public string? EmergencyContactName { get; set; }
    public string? EmergencyContactPhone { get; set; }
    public string? EmergencyContactRelation { get; set; }
    public string? EmergencyContactAddress { get; set; }
    public string? Remark { get; set; }
    public decimal BaseSalary { get; set; }

    public bool DelFg { get; set; }
    public DateTime CreatedDate { get; set; }
    public DateTime? ModifiedDate { get; set; }
}

public class StaffListRequestModel
{
    public string? SearchKeyword { get; set; }
    public bool IncludeDeleted { get; set; } = false;
    public PageSettingModel PageSetting { get; set; } = new();
}

/// <summary>
/// A live staff member for the forms' pickers; Position is the current job (the job-history
/// record in force today, else the staff member's position).
/// </summary>
public class StaffLookupResponseModel
{
    public int Id { get; set; }
    public string StaffCode { get; set; } = string.Empty;
    public string Name { get; set; } = string.Empty;
    public string Position { get; set; } = string.Empty;
    public string Nrc { get; set; } = string.Empty;
    public DateOnly Dob { get; set; }
    public string Gender { get; set; } = string.Empty;
}
