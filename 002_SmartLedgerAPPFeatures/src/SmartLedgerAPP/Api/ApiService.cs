using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Domain.Features.MasterSetupFeatures.PricingTermFeatures;
using Domain.Features.MasterSetupFeatures.RawMaterialFeatures;
using Domain.Features.MasterSetupFeatures.TownshipListFeatures;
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
    public Task<Result<TownshipListResponseModel>> TownshipListCreate(TownshipListRequestModel request) => PostAsync<TownshipListResponseModel>(ApiEndpoints.CreateTownshipList, request);
    public Task<Result<TownshipListResponseModel>> TownshipListUpdate(TownshipListRequestModel request) => PostAsync<TownshipListResponseModel>(ApiEndpoints.UpdateTownshipList, request);
    public Task<Result<TownshipListResponseModel>> TownshipListDelete(int id) => PostAsync<TownshipListResponseModel>(ApiEndpoints.DeleteTownshipList, id);
    public Task<Result<TownshipListResponseModel>> GetTownshipListById(int id) => PostAsync<TownshipListResponseModel>(ApiEndpoints.GetTownshipListById, id);
    public Task<Result<PagingResponse<TownshipListResponseModel>>> TownshipListListPaginated(TownshipListListRequestModel request) => PostAsync<PagingResponse<TownshipListResponseModel>>(ApiEndpoints.GetTownshipListsPaginated, request);
    public Task<Result<PricingTermResponseModel>> PricingTermCreate(PricingTermRequestModel request) => PostAsync<PricingTermResponseModel>(ApiEndpoints.CreatePricingTerm, request);
    public Task<Result<PricingTermResponseModel>> PricingTermUpdate(PricingTermRequestModel request) => PostAsync<PricingTermResponseModel>(ApiEndpoints.UpdatePricingTerm, request);
    public Task<Result<PricingTermResponseModel>> PricingTermDelete(int id) => PostAsync<PricingTermResponseModel>(ApiEndpoints.DeletePricingTerm, id);
    public Task<Result<PricingTermResponseModel>> GetPricingTermById(int id) => PostAsync<PricingTermResponseModel>(ApiEndpoints.GetPricingTermById, id);
    public Task<Result<PagingResponse<PricingTermResponseModel>>> PricingTermListPaginated(PricingTermListRequestModel request) => PostAsync<PagingResponse<PricingTermResponseModel>>(ApiEndpoints.GetPricingTermsPaginated, request);
    public Task<Result<RawMaterialResponseModel>> RawMaterialCreate(RawMaterialRequestModel request) => PostAsync<RawMaterialResponseModel>(ApiEndpoints.CreateRawMaterial, request);
    public Task<Result<RawMaterialResponseModel>> RawMaterialUpdate(RawMaterialRequestModel request) => PostAsync<RawMaterialResponseModel>(ApiEndpoints.UpdateRawMaterial, request);
    public Task<Result<RawMaterialResponseModel>> RawMaterialDelete(int id) => PostAsync<RawMaterialResponseModel>(ApiEndpoints.DeleteRawMaterial, id);
    public Task<Result<RawMaterialResponseModel>> GetRawMaterialById(int id) => PostAsync<RawMaterialResponseModel>(ApiEndpoints.GetRawMaterialById, id);
    public Task<Result<PagingResponse<RawMaterialResponseModel>>> RawMaterialListPaginated(RawMaterialListRequestModel request) => PostAsync<PagingResponse<RawMaterialResponseModel>>(ApiEndpoints.GetRawMaterialsPaginated, request);

    // Staff, StaffLookup, StaffJobHistory

    // StaffSalaryAdvance

    // AttendanceBonusSetting, StaffAttendance

    // StaffBenefitDeduction

    // SalaryPayout
}
