/*
 * Declares the job-history operations: list, page and fetch records, create, update and soft
 * delete them, and summarise each live staff member's record in force today.
 */
using Shared;

namespace Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;

public interface IStaffJobHistoryService
{
    Task<Result<List<StaffJobHistoryResponseModel>>> GetAllAsync();
    Task<Result<PagingResponse<StaffJobHistoryResponseModel>>> GetPagination(StaffJobHistoryListRequestModel request);
    Task<Result<StaffJobHistoryResponseModel>> GetByIdAsync(int id);
    Task<Result<StaffJobHistoryResponseModel>> CreateAsync(StaffJobHistoryRequestModel request);
    Task<Result<StaffJobHistoryResponseModel>> UpdateAsync(StaffJobHistoryRequestModel request);
    Task<Result<StaffJobHistoryResponseModel>> DeleteAsync(int id);
    Task<Result<List<StaffJobHistoryStaffSummaryResponseModel>>> GetStaffSummariesAsync(StaffJobHistoryStaffSummaryListRequestModel request);
}
