/*
 * Contract for the village delivery list: full and paged lists, lookup by id, create, update and
 * delete, each wrapped in a Result.
 */
using Shared;

namespace Domain.Features.MasterSetupFeatures.TownshipListFeatures;

public interface ITownshipListService
{
    Task<Result<List<TownshipListResponseModel>>> GetAllTownshipListsAsync();
    Task<Result<PagingResponse<TownshipListResponseModel>>> GetPagination(TownshipListListRequestModel request);
    Task<Result<TownshipListResponseModel>> GetTownshipListByIdAsync(int id);
    Task<Result<TownshipListResponseModel>> CreateTownshipListAsync(TownshipListRequestModel request);
    Task<Result<TownshipListResponseModel>> UpdateTownshipListAsync(TownshipListRequestModel request);
    Task<Result<TownshipListResponseModel>> DeleteTownshipListAsync(int id);
}
