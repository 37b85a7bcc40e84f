/*
 * Contract for purified water product master data: full and paged lists, lookup by id, create,
 * update and delete, each wrapped in a Result. GetProductDropdownListAsync returns a list of
 * ProductLookupResponseModel instead of the full response model.
 */
using Shared;

namespace Domain.Features.MasterSetupFeatures.PurifiedWaterProductFeatures
{
    public interface IPurifiedWaterProductService
    {
        Task<Result<List<PurifiedWaterProductResponseModel>>> GetAllProductsAsync();
        Task<Result<PagingResponse<PurifiedWaterProductResponseModel>>> GetPagination(PurifiedWaterProductListRequestModel request);
        Task<Result<PurifiedWaterProductResponseModel>> GetProductByIdAsync(int id);
        Task<Result<PurifiedWaterProductResponseModel>> CreateProductAsync(PurifiedWaterProductRequestModel request);
        Task<Result<PurifiedWaterProductResponseModel>> UpdateProductAsync(PurifiedWaterProductRequestModel request);
        Task<Result<PurifiedWaterProductResponseModel>> DeleteProductAsync(int id);
        Task<Result<List<ProductLookupResponseModel>>> GetProductDropdownListAsync();
    }
}
