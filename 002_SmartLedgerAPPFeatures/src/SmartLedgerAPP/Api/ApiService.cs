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
    public Task<Result<PagingResponse<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffResponseModel>>> StaffListPaginated(Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffListRequestModel request) => PostAsync<PagingResponse<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffResponseModel>>(ApiEndpoints.GetStaffPaginated, request);
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffResponseModel>> GetStaffById(int id) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffResponseModel>(ApiEndpoints.GetStaffById, id);
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffResponseModel>> StaffCreate(Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffResponseModel>(ApiEndpoints.CreateStaff, request);
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffResponseModel>> StaffUpdate(Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffResponseModel>(ApiEndpoints.UpdateStaff, request);
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffResponseModel>> StaffDelete(int id) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffResponseModel>(ApiEndpoints.DeleteStaff, id);
    public Task<Result<List<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffLookupResponseModel>>> GetStaffLookup() => PostAsync<List<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffLookupResponseModel>>(ApiEndpoints.GetStaffLookup);
    public Task<Result<PagingResponse<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryResponseModel>>> StaffJobHistoryListPaginated(Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryListRequestModel request) => PostAsync<PagingResponse<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryResponseModel>>(ApiEndpoints.GetStaffJobHistoriesPaginated, request);
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryResponseModel>> GetStaffJobHistoryById(int id) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryResponseModel>(ApiEndpoints.GetStaffJobHistoryById, id);
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryResponseModel>> StaffJobHistoryCreate(Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryResponseModel>(ApiEndpoints.CreateStaffJobHistory, request);
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryResponseModel>> StaffJobHistoryUpdate(Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryResponseModel>(ApiEndpoints.UpdateStaffJobHistory, request);
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryResponseModel>> StaffJobHistoryDelete(int id) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryResponseModel>(ApiEndpoints.DeleteStaffJobHistory, id);
    public Task<Result<List<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryStaffSummaryResponseModel>>> StaffJobHistoryGetStaffSummaries(Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryStaffSummaryListRequestModel request) => PostAsync<List<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryStaffSummaryResponseModel>>(ApiEndpoints.GetStaffJobHistoryStaffSummaries, request);

    // StaffSalaryAdvance

    // AttendanceBonusSetting, StaffAttendance

    // StaffBenefitDeduction

    // SalaryPayout
}
