/*
 * Contract for monthly staff payroll: a paged list, one staff member's detail, a calculation that
 * stores the month's payout, and payment of that payout.
 */
using Shared;

namespace Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures;

public interface ISalaryPayoutService
{
    Task<Result<PagingResponse<SalaryPayoutListResponseModel>>> GetPagination(SalaryPayoutListRequestModel request);
    Task<Result<SalaryPayoutResponseModel>> GetDetailAsync(SalaryPayoutRequestModel request);
    Task<Result<SalaryPayoutResponseModel>> CalculateAsync(SalaryPayoutRequestModel request);
    Task<Result<SalaryPayoutResponseModel>> PayOutAsync(SalaryPayoutRequestModel request);
}
