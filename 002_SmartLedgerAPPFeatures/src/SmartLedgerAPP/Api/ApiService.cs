using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Shared;
using SmartLedgerAPP.Api;

namespace Admin.App.Apis;

/// <summary>
/// One method for each web service call the view models make. Each posts its body as JSON to the
/// ApiEndpoints route and reads the Result body whatever the status code.
/// </summary>
public class ApiService
{
    private readonly IHttpClientFactory _httpClientFactory;

    public ApiService(IHttpClientFactory httpClientFactory)
    {
        _httpClientFactory = httpClientFactory;
    }

    private async Task<Result<T>> PostAsync<T>(string route, object? body = null)
    {
        var client = _httpClientFactory.CreateClient("IHttpClientFactory");
        var response = await client.PostAsJsonAsync(route, body ?? new { });
        return await response.Content.ReadFromJsonAsync<Result<T>>(JsonSerializerOptions.Web)
               ?? Result<T>.BadRequestError($"Server error: {response.StatusCode}");
    }

    // Serial
    public Task<Result<string>> GetNextSerialCode(string prefix) => PostAsync<string>(ApiEndpoints.SerialGetNextCode, prefix);

    // Auth

    // Category, Position, ExchangeRate, ProductUnit, PurifiedWaterProduct

    // TownshipList, PricingTerm, RawMaterial

    // Staff, StaffLookup, StaffJobHistory

    // StaffSalaryAdvance

    // AttendanceBonusSetting, StaffAttendance

    // StaffBenefitDeduction
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionLineResponseModel>> StaffBenefitDeductionCreate(Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionLineResponseModel>(ApiEndpoints.CreateStaffBenefitDeduction, request);
    public Task<Result<List<Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionLineResponseModel>>> StaffBenefitDeductionGetLines(Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionLineListRequestModel request) => PostAsync<List<Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionLineResponseModel>>(ApiEndpoints.GetStaffBenefitDeductionLines, request);
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionTotalsResponseModel>> StaffBenefitDeductionGetTotals(int staffId) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionTotalsResponseModel>(ApiEndpoints.GetStaffBenefitDeductionTotals, staffId);
    public Task<Result<List<Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionStaffSummaryResponseModel>>> StaffBenefitDeductionGetStaffSummaries(Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionStaffSummaryListRequestModel request) => PostAsync<List<Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionStaffSummaryResponseModel>>(ApiEndpoints.GetStaffBenefitDeductionStaffSummaries, request);
    public Task<Result<int>> StaffBenefitDeductionSettleStaff(Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionSettleRequestModel request) => PostAsync<int>(ApiEndpoints.SettleStaffBenefitDeduction, request);

    // SalaryPayout
}
