/*
 * Declares the position operations the controller calls. Each returns a Result carrying either
 * data or a message with a not-found or duplicate outcome.
 */
using Shared;

namespace Domain.Features.MasterSetupFeatures.PositionFeatures;

public interface IPositionService
{
    Task<Result<List<PositionResponseModel>>> GetAllPositionsAsync();
    Task<Result<PagingResponse<PositionResponseModel>>> GetPagination(PositionListRequestModel request);
    Task<Result<PositionResponseModel>> GetPositionByIdAsync(int id);
    Task<Result<PositionResponseModel>> CreatePositionAsync(PositionRequestModel request);
    Task<Result<PositionResponseModel>> UpdatePositionAsync(PositionRequestModel request);
    Task<Result<PositionResponseModel>> DeletePositionAsync(int id);
}
