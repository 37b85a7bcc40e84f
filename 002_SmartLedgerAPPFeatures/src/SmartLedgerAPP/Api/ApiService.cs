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

    // SalaryPayout
    public Task<Result<PagingResponse<Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutListResponseModel>>> GetSalaryPayoutListPaginated(Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutListRequestModel request) => PostAsync<PagingResponse<Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutListResponseModel>>(ApiEndpoints.GetSalaryPayoutListPaginated, request);
    public Task<Result<Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutResponseModel>> GetSalaryPayoutDetail(Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutResponseModel>(ApiEndpoints.GetSalaryPayoutDetail, request);
    public Task<Result<Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutResponseModel>> CalculateSalaryPayout(Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutResponseModel>(ApiEndpoints.CalculateSalaryPayout, request);
    public Task<Result<Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutResponseModel>> PayOutSalaryPayout(Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutResponseModel>(ApiEndpoints.PayOutSalaryPayout, request);
}
