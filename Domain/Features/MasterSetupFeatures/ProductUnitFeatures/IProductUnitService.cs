/*
 * Contract for product-unit master data: listing, paging, lookup by id, create, update and delete,
 * each returned as a Result. GetUnitLookupAsync gives a slimmer shape for picking a unit.
 */
using Shared;

namespace Domain.Features.MasterSetupFeatures.ProductUnitFeatures;

public interface IProductUnitService
{
    Task<Result<List<ProductUnitResponseModel>>> GetAllUnitsAsync();
    Task<Result<PagingResponse<ProductUnitResponseModel>>> GetPagination(ProductUnitListRequestModel request);
    Task<Result<ProductUnitResponseModel>> GetUnitByIdAsync(int id);
    Task<Result<ProductUnitResponseModel>> CreateUnitAsync(ProductUnitRequestModel request);
    Task<Result<ProductUnitResponseModel>> UpdateUnitAsync(ProductUnitRequestModel request);
    Task<Result<ProductUnitResponseModel>> DeleteUnitAsync(int id);
    Task<Result<List<UnitLookupResponseModel>>> GetUnitLookupAsync();
}
