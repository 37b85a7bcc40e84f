/*
 * Declares the benefit and deduction operations: record a line, list one staff member's lines,
 * total them, summarise open amounts per staff member, and settle all of a staff member's open
 * lines.
 */
using Shared;

namespace Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures;

public interface IStaffBenefitDeductionService
{
    Task<Result<StaffBenefitDeductionLineResponseModel>> CreateAsync(StaffBenefitDeductionRequestModel request);
    Task<Result<List<StaffBenefitDeductionLineResponseModel>>> GetLinesAsync(StaffBenefitDeductionLineListRequestModel request);
    Task<Result<StaffBenefitDeductionTotalsResponseModel>> GetTotalsAsync(int staffId);
    Task<Result<List<StaffBenefitDeductionStaffSummaryResponseModel>>> GetStaffSummariesAsync(StaffBenefitDeductionStaffSummaryListRequestModel request);
    Task<Result<int>> SettleStaffAsync(StaffBenefitDeductionSettleRequestModel request);
}
