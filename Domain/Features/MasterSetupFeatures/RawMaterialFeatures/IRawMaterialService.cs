/*
 * Contract for raw-material master data: full and paged lists, lookup by id, create, update and
 * delete, each returned as a Result. Delete and lookup by id take only the integer id.
 */
using Shared;

namespace Domain.Features.MasterSetupFeatures.RawMaterialFeatures;

public interface IRawMaterialService
{
    Task<Result<List<RawMaterialResponseModel>>> GetAllRawMaterialsAsync();
    Task<Result<PagingResponse<RawMaterialResponseModel>>> GetPagination(RawMaterialListRequestModel request);
    Task<Result<RawMaterialResponseModel>> GetRawMaterialByIdAsync(int id);
    Task<Result<RawMaterialResponseModel>> CreateRawMaterialAsync(RawMaterialRequestModel request);
    Task<Result<RawMaterialResponseModel>> UpdateRawMaterialAsync(RawMaterialRequestModel request);
    Task<Result<RawMaterialResponseModel>> DeleteRawMaterialAsync(int id);
}
