/*
 * Declares the staff operations: list, page, fetch and lookup reads, plus create, update and soft
 * delete, each returning a Result that carries either the data or the failure.
 */
using Shared;

namespace Domain.Features.StaffPayrollFeatures.StaffFeatures;

public interface IStaffService
{
    Task<Result<List<StaffResponseModel>>> GetAllStaffAsync();
    Task<Result<PagingResponse<StaffResponseModel>>> GetPagination(StaffListRequestModel request);
    Task<Result<StaffResponseModel>> GetStaffByIdAsync(int id);
    Task<Result<StaffResponseModel>> CreateStaffAsync(StaffRequestModel request);
    Task<Result<StaffResponseModel>> UpdateStaffAsync(StaffRequestModel request);
    Task<Result<StaffResponseModel>> DeleteStaffAsync(int id);
    Task<Result<List<StaffLookupResponseModel>>> GetStaffLookupAsync();
}
