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
    public Task<Result<List<Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingResponseModel>>> AttendanceBonusSettingList() => PostAsync<List<Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingResponseModel>>(ApiEndpoints.GetAllAttendanceBonusSettings);
    public Task<Result<Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingResponseModel>> GetAttendanceBonusSettingById(int id) => PostAsync<Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingResponseModel>(ApiEndpoints.GetAttendanceBonusSettingById, id);
    public Task<Result<Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingResponseModel>> AttendanceBonusSettingCreate(Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingResponseModel>(ApiEndpoints.CreateAttendanceBonusSetting, request);
    public Task<Result<Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingResponseModel>> AttendanceBonusSettingUpdate(Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingResponseModel>(ApiEndpoints.UpdateAttendanceBonusSetting, request);
    public Task<Result<Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingResponseModel>> AttendanceBonusSettingDelete(int id) => PostAsync<Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingResponseModel>(ApiEndpoints.DeleteAttendanceBonusSetting, id);
    public Task<Result<PagingResponse<Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures.StaffAttendanceGridRowResponseModel>>> GetStaffAttendanceWeeklyGrid(Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures.StaffAttendanceGridRequestModel request) => PostAsync<PagingResponse<Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures.StaffAttendanceGridRowResponseModel>>(ApiEndpoints.GetStaffAttendanceWeeklyGrid, request);
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures.StaffAttendanceMarkBatchResponseModel>> MarkStaffAttendanceBatch(Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures.StaffAttendanceMarkBatchRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures.StaffAttendanceMarkBatchResponseModel>(ApiEndpoints.MarkStaffAttendance, request);
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures.StaffAttendanceDetailResponseModel>> GetStaffAttendanceDetail(Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures.StaffAttendanceDetailRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures.StaffAttendanceDetailResponseModel>(ApiEndpoints.GetStaffAttendanceDetail, request);

    // StaffBenefitDeduction

    // SalaryPayout
}
