/*
 * Staff salary advance operations the controller calls; each one answers with a Result that
 * carries success, message and error type in one shape.
 */
using Shared;

namespace Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures;

public interface IStaffSalaryAdvanceService
{
    Task<Result<List<StaffSalaryAdvanceResponseModel>>> GetAllAdvancesAsync();
    Task<Result<PagingResponse<StaffSalaryAdvanceResponseModel>>> GetPagination(StaffSalaryAdvanceListRequestModel request);
    Task<Result<StaffSalaryAdvanceResponseModel>> GetAdvanceByIdAsync(int id);
    Task<Result<StaffSalaryAdvanceResponseModel>> CreateAdvanceAsync(StaffSalaryAdvanceRequestModel request);
    /// <summary>
    /// The Id inside the request picks the advance to change.
    /// </summary>
    Task<Result<StaffSalaryAdvanceResponseModel>> UpdateAdvanceAsync(StaffSalaryAdvanceRequestModel request);
    Task<Result<StaffSalaryAdvanceResponseModel>> DeleteAdvanceAsync(int id);
}
