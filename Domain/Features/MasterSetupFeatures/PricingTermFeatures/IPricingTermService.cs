/*
 * Declares the pricing-term service contract that PricingTermController depends on. Every
 * operation is asynchronous and answers with a Result that the controller passes to Execute; read
 * operations carry response models.
 */
using Shared;

namespace Domain.Features.MasterSetupFeatures.PricingTermFeatures;

public interface IPricingTermService
{
    Task<Result<List<PricingTermResponseModel>>> GetAllPricingTermsAsync();
    Task<Result<PagingResponse<PricingTermResponseModel>>> GetPagination(PricingTermListRequestModel request);
    Task<Result<PricingTermResponseModel>> GetPricingTermByIdAsync(int id);
    Task<Result<PricingTermResponseModel>> CreatePricingTermAsync(PricingTermRequestModel request);
    Task<Result<PricingTermResponseModel>> UpdatePricingTermAsync(PricingTermRequestModel request);
    Task<Result<PricingTermResponseModel>> DeletePricingTermAsync(int id);
}
