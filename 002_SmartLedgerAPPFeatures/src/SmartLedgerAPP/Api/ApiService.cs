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
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>> StaffSalaryAdvanceCreate(Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>(ApiEndpoints.CreateStaffSalaryAdvance, request);
    public Task<Result<List<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>>> StaffSalaryAdvanceList() => PostAsync<List<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>>(ApiEndpoints.GetAllStaffSalaryAdvances);
    public Task<Result<PagingResponse<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>>> StaffSalaryAdvanceListPaginated(Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceListRequestModel request) => PostAsync<PagingResponse<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>>(ApiEndpoints.GetStaffSalaryAdvancesPaginated, request);
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>> GetStaffSalaryAdvanceById(int id) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>(ApiEndpoints.GetStaffSalaryAdvanceById, id);
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>> StaffSalaryAdvanceUpdate(Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>(ApiEndpoints.UpdateStaffSalaryAdvance, request);
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>> StaffSalaryAdvanceDelete(int id) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>(ApiEndpoints.DeleteStaffSalaryAdvance, id);

    // AttendanceBonusSetting, StaffAttendance

    // StaffBenefitDeduction

    // SalaryPayout
}
