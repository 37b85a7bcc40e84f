/*
 * Data shapes for purified water products: the create/update request with its validation rules,
 * the full response row, the paged list request and a slim dropdown item. The service maps the
 * request onto the entity with Mapster, projects entities into the response model for paging, and
 * selects four columns into the lookup model.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Shared;

namespace Domain.Features.MasterSetupFeatures.PurifiedWaterProductFeatures
{
    public class PurifiedWaterProductRequestModel
    {
        /// <summary>
        /// An Id of 0 marks a create. On update, a positive Id selects the row and is also excluded
        /// from the duplicate-code check.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// On create the service replaces this value with a generated serial code. On update the
        /// stored code is restored after mapping, so the client value only takes part in the
        /// duplicate check.
        /// </summary>
        [Required(ErrorMessage = "ထုတ်ကုန် အမှတ် ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
        [StringLength(50, ErrorMessage = "ထုတ်ကုန် အမှတ် သည် စာလုံးရေ ၅၀ ထက် မကျော်လွန်ရပါ။")]
        public string ProductCode { get; set; } = string.Empty;

        [Required(ErrorMessage = "ကုန်ပစ္စည်း (Eng) ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
        [StringLength(150, ErrorMessage = "ကုန်ပစ္စည်း (Eng) သည် စာလုံးရေ ၁၅၀ ထက် မကျော်လွန်ရပါ။")]
        public string ProductNameEng { get; set; } = string.Empty;

        [Required(ErrorMessage = "ကုန်ပစ္စည်း ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
        [StringLength(150, ErrorMessage = "ကုန်ပစ္စည်း သည် စာလုံးရေ ၁၅၀ ထက် မကျော်လွန်ရပါ။")]
        public string ProductName { get; set; } = string.Empty;

        [Required(ErrorMessage = "အမျိုးအစား ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
        [StringLength(100, ErrorMessage = "အမျိုးအစား သည် စာလုံးရေ ၁၀၀ ထက် မကျော်လွန်ရပါ။")]
        public string ProductType { get; set; } = string.Empty;

        [Required(ErrorMessage = "ယူနစ် ထည့်သွင်းရန် လိုအပ်ပါသည်။")]
        [StringLength(50, ErrorMessage = "ယူနစ် သည် စာလုံးရေ ၅၀ ထက် မကျော်လွန်ရပါ။")]
        public string Unit { get; set; } = string.Empty;

        public string? Remark { get; set; }
        /// <summary>
        /// On update the service keeps CreatedBy from the stored row, while ModifiedBy is copied
        /// from the request as sent.
        /// </summary>
        public int CreatedBy { get; set; }
        public int? ModifiedBy { get; set; }
    }

    public class PurifiedWaterProductResponseModel
    {
        public int Id { get; set; }

        public string ProductCode { get; set; } = string.Empty;
        public string ProductNameEng { get; set; } = string.Empty;
        public string ProductName { get; set; } = string.Empty;
        public string ProductType { get; set; } = string.Empty;
        public string Unit { get; set; } = string.Empty;
        public string? Remark { get; set; }

        public bool DelFg { get; set; }
        public DateTime CreatedDate { get; set; }
        /// <summary>
        /// The paging projection fills this with 0 when the stored CreatedBy is null.
        /// </summary>
        public int CreatedBy { get; set; }
        public DateTime? ModifiedDate { get; set; }
        public int? ModifiedBy { get; set; }
    }

    public class PurifiedWaterProductListRequestModel
    {
        public string? SearchKeyword { get; set; }
        /// <summary>
        /// False by default, so paging leaves out soft-deleted rows unless the caller asks for
        /// them.
        /// </summary>
        public bool IncludeDeleted { get; set; } = false;
        public PageSettingModel PageSetting { get; set; } = new();
    }

    public class ProductLookupResponseModel
    {
        public int Id { get; set; }
        public string ProductCode { get; set; } = string.Empty;
        public string ProductNameEng { get; set; } = string.Empty;
        /// <summary>
        /// DisplayText below is derived on every read. For example, code "A1" and name "Water" give
        /// "A1 - Water".
        /// </summary>
        public string ProductName { get; set; } = string.Empty;

        /// <summary>
        /// Composite display text for dropdown: "ProductCode - ProductName"
        /// </summary>
        public string DisplayText => $"{ProductCode} - {ProductName}";
    }
}
