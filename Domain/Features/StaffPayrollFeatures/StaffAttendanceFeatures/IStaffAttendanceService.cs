/*
 * Contract for staff attendance: a paged weekly grid with month totals, batch marking of daily
 * statuses, and one staff member's month detail.
 */
using Shared;

namespace Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures;

public interface IStaffAttendanceService
{
    Task<Result<PagingResponse<StaffAttendanceGridRowResponseModel>>> GetWeeklyGridAsync(StaffAttendanceGridRequestModel request);
    Task<Result<StaffAttendanceMarkBatchResponseModel>> MarkAsync(StaffAttendanceMarkBatchRequestModel request);
    Task<Result<StaffAttendanceDetailResponseModel>> GetStaffDetailAsync(StaffAttendanceDetailRequestModel request);
}
