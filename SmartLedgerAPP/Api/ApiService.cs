/*
 * Client side of the POST-only API: every public method is a one-line wrapper that hands PostAsync
 * a route from ApiEndpoints, an optional body and the type expected in Data. PostAsync creates a
 * named HttpClient, sends the body as JSON and reads the reply as Result<T>. Callers therefore
 * check IsSuccess, Type and Message rather than HTTP status codes. The generic argument has to
 * match the Data type the server puts in its Result. Ids go out as bare JSON numbers and request
 * models as JSON objects, the shapes BaseController.GetData reads on the server.
 */
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Threading.Tasks;
using Domain.Features.MasterSetupFeatures.CategoryFeatures;
using Domain.Features.MasterSetupFeatures.ExchangeRateFeatures;
using Domain.Features.MasterSetupFeatures.PositionFeatures;
using Domain.Features.MasterSetupFeatures.PricingTermFeatures;
using Domain.Features.MasterSetupFeatures.ProductUnitFeatures;
using Domain.Features.MasterSetupFeatures.PurifiedWaterProductFeatures;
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
    /// <summary>
    /// The factory is stored instead of a client, so each call gets a fresh HttpClient from the
    /// factory, which manages the underlying handlers.
    /// </summary>
    private readonly IHttpClientFactory _httpClientFactory;

    public ApiService(IHttpClientFactory httpClientFactory)
    {
        _httpClientFactory = httpClientFactory;
    }

    /// <summary>
    /// The single path every call takes; T is the type of Data inside the server's Result, not the
    /// whole response.
    /// </summary>
    private async Task<Result<T>> PostAsync<T>(string route, object? body = null)
    {
        // The string is the registration name, so the base address and handlers come from whatever
        // was registered under that exact name. A different name gives a default, unconfigured
        // client.
        var client = _httpClientFactory.CreateClient("IHttpClientFactory");
        // A missing body is sent as an empty JSON object, so parameterless calls such as
        // PositionList still post a body. PostAsJsonAsync uses the web JSON defaults with
        // camelCase names, which GetData reads case-insensitively anyway.
        var response = await client.PostAsJsonAsync(route, body ?? new { });
        // The body is read whatever the status code, because the server writes a Result for 404,
        // 409 and 400 as well as 200. Only a JSON null body falls back to a BadRequest Result
        // naming the status; a body that is not JSON makes this call throw.
        return await response.Content.ReadFromJsonAsync<Result<T>>(JsonSerializerOptions.Web)
               ?? Result<T>.BadRequestError($"Server error: {response.StatusCode}");
    }

    // Serial
    public Task<Result<string>> GetNextSerialCode(string prefix) => PostAsync<string>(ApiEndpoints.SerialGetNextCode, prefix);

    // Category, Position, ExchangeRate, ProductUnit, PurifiedWaterProduct
    public Task<Result<CategoryResponseModel>> CategoryCreate(CategoryRequestModel request) => PostAsync<CategoryResponseModel>(ApiEndpoints.CreateCategory, request);
    /// <summary>
    /// The only argument is the request model, so the record to change has to be named inside it.
    /// </summary>
    public Task<Result<CategoryResponseModel>> CategoryUpdate(CategoryRequestModel request) => PostAsync<CategoryResponseModel>(ApiEndpoints.UpdateCategory, request);
    /// <summary>
    /// Delete and GetById post the bare id: for example, 5 becomes the JSON body 5, not an object
    /// with an Id field.
    /// </summary>
    public Task<Result<CategoryResponseModel>> CategoryDelete(int id) => PostAsync<CategoryResponseModel>(ApiEndpoints.DeleteCategory, id);
    /// <summary>
    /// Check IsSuccess before using Data, since error Results may carry no data.
    /// </summary>
    public Task<Result<CategoryResponseModel>> GetCategoryById(int id) => PostAsync<CategoryResponseModel>(ApiEndpoints.GetCategoryById, id);
    /// <summary>
    /// Paged lists send the list request model, whose paging and search settings the server reads.
    /// The reply's Data is a PagingResponse with DataList and TotalCount.
    /// </summary>
    public Task<Result<PagingResponse<CategoryResponseModel>>> CategoryListPaginated(CategoryListRequestModel request) => PostAsync<PagingResponse<CategoryResponseModel>>(ApiEndpoints.GetCategoriesPaginated, request);

    /// <summary>
    /// Position calls follow the same five-route pattern as categories, plus an unpaged list.
    /// </summary>
    public Task<Result<PositionResponseModel>> PositionCreate(PositionRequestModel request) => PostAsync<PositionResponseModel>(ApiEndpoints.CreatePosition, request);
    public Task<Result<PositionResponseModel>> PositionUpdate(PositionRequestModel request) => PostAsync<PositionResponseModel>(ApiEndpoints.UpdatePosition, request);
    public Task<Result<PositionResponseModel>> PositionDelete(int id) => PostAsync<PositionResponseModel>(ApiEndpoints.DeletePosition, id);
    public Task<Result<PositionResponseModel>> GetPositionById(int id) => PostAsync<PositionResponseModel>(ApiEndpoints.GetPositionById, id);
    public Task<Result<PagingResponse<PositionResponseModel>>> PositionListPaginated(PositionListRequestModel request) => PostAsync<PagingResponse<PositionResponseModel>>(ApiEndpoints.GetPositionsPaginated, request);
    /// <summary>
    /// This call takes no argument, so PostAsync sends {} as the body; the reply's Data is the full
    /// list rather than a page.
    /// </summary>
    public Task<Result<List<PositionResponseModel>>> PositionList() => PostAsync<List<PositionResponseModel>>(ApiEndpoints.GetAllPositions);

    /// <summary>
    /// Exchange rate calls mirror the category set: create, update, delete, get by id and a paged
    /// list.
    /// </summary>
    public Task<Result<ExchangeRateResponseModel>> ExchangeRateCreate(ExchangeRateRequestModel request) => PostAsync<ExchangeRateResponseModel>(ApiEndpoints.CreateExchangeRate, request);
    public Task<Result<ExchangeRateResponseModel>> ExchangeRateUpdate(ExchangeRateRequestModel request) => PostAsync<ExchangeRateResponseModel>(ApiEndpoints.UpdateExchangeRate, request);
    /// <summary>
    /// A delete the server rejects with a Result comes back with IsSuccess false and its Message,
    /// not as an exception.
    /// </summary>
    public Task<Result<ExchangeRateResponseModel>> ExchangeRateDelete(int id) => PostAsync<ExchangeRateResponseModel>(ApiEndpoints.DeleteExchangeRate, id);
    public Task<Result<ExchangeRateResponseModel>> GetExchangeRateById(int id) => PostAsync<ExchangeRateResponseModel>(ApiEndpoints.GetExchangeRateById, id);
    public Task<Result<PagingResponse<ExchangeRateResponseModel>>> ExchangeRateListPaginated(ExchangeRateListRequestModel request) => PostAsync<PagingResponse<ExchangeRateResponseModel>>(ApiEndpoints.GetExchangeRatesPaginated, request);

    /// <summary>
    /// Product unit calls add a lookup route to the usual five.
    /// </summary>
    public Task<Result<ProductUnitResponseModel>> ProductUnitCreate(ProductUnitRequestModel request) => PostAsync<ProductUnitResponseModel>(ApiEndpoints.CreateProductUnit, request);
    /// <summary>
    /// Update posts the full model, so every field it carries reaches the server, not just the
    /// changed ones.
    /// </summary>
    public Task<Result<ProductUnitResponseModel>> ProductUnitUpdate(ProductUnitRequestModel request) => PostAsync<ProductUnitResponseModel>(ApiEndpoints.UpdateProductUnit, request);
    public Task<Result<ProductUnitResponseModel>> ProductUnitDelete(int id) => PostAsync<ProductUnitResponseModel>(ApiEndpoints.DeleteProductUnit, id);
    public Task<Result<ProductUnitResponseModel>> GetProductUnitById(int id) => PostAsync<ProductUnitResponseModel>(ApiEndpoints.GetProductUnitById, id);
    public Task<Result<PagingResponse<ProductUnitResponseModel>>> ProductUnitListPaginated(ProductUnitListRequestModel request) => PostAsync<PagingResponse<ProductUnitResponseModel>>(ApiEndpoints.GetProductUnitsPaginated, request);
    /// <summary>
    /// Lookups post no body and return a plain list of UnitLookupResponseModel, not a page.
    /// </summary>
    public Task<Result<List<UnitLookupResponseModel>>> GetProductUnitLookup() => PostAsync<List<UnitLookupResponseModel>>(ApiEndpoints.GetProductUnitLookup);

    /// <summary>
    /// Purified water product calls follow the same pattern, with their own lookup list below.
    /// </summary>
    public Task<Result<PurifiedWaterProductResponseModel>> PurifiedWaterProductCreate(PurifiedWaterProductRequestModel request) => PostAsync<PurifiedWaterProductResponseModel>(ApiEndpoints.CreatePurifiedWaterProduct, request);
    public Task<Result<PurifiedWaterProductResponseModel>> PurifiedWaterProductUpdate(PurifiedWaterProductRequestModel request) => PostAsync<PurifiedWaterProductResponseModel>(ApiEndpoints.UpdatePurifiedWaterProduct, request);
    public Task<Result<PurifiedWaterProductResponseModel>> PurifiedWaterProductDelete(int id) => PostAsync<PurifiedWaterProductResponseModel>(ApiEndpoints.DeletePurifiedWaterProduct, id);
    public Task<Result<PurifiedWaterProductResponseModel>> GetPurifiedWaterProductById(int id) => PostAsync<PurifiedWaterProductResponseModel>(ApiEndpoints.GetPurifiedWaterProductById, id);
    /// <summary>
    /// Paged calls return Data as a PagingResponse, so the rows are in Data.DataList, not in Data
    /// itself.
    /// </summary>
    public Task<Result<PagingResponse<PurifiedWaterProductResponseModel>>> PurifiedWaterProductListPaginated(PurifiedWaterProductListRequestModel request) => PostAsync<PagingResponse<PurifiedWaterProductResponseModel>>(ApiEndpoints.GetPurifiedWaterProductsPaginated, request);
    /// <summary>
    /// Data is a list of ProductLookupResponseModel; an empty body {} is posted.
    /// </summary>
    public Task<Result<List<ProductLookupResponseModel>>> GetPurifiedWaterProductLookup() => PostAsync<List<ProductLookupResponseModel>>(ApiEndpoints.GetPurifiedWaterProductLookup);

    // TownshipList, PricingTerm, RawMaterial
    public Task<Result<TownshipListResponseModel>> TownshipListCreate(TownshipListRequestModel request) => PostAsync<TownshipListResponseModel>(ApiEndpoints.CreateTownshipList, request);
    /// <summary>
    /// Township list calls have no lookup or unpaged list, only the five standard routes.
    /// </summary>
    public Task<Result<TownshipListResponseModel>> TownshipListUpdate(TownshipListRequestModel request) => PostAsync<TownshipListResponseModel>(ApiEndpoints.UpdateTownshipList, request);
    public Task<Result<TownshipListResponseModel>> TownshipListDelete(int id) => PostAsync<TownshipListResponseModel>(ApiEndpoints.DeleteTownshipList, id);
    public Task<Result<TownshipListResponseModel>> GetTownshipListById(int id) => PostAsync<TownshipListResponseModel>(ApiEndpoints.GetTownshipListById, id);
    public Task<Result<PagingResponse<TownshipListResponseModel>>> TownshipListListPaginated(TownshipListListRequestModel request) => PostAsync<PagingResponse<TownshipListResponseModel>>(ApiEndpoints.GetTownshipListsPaginated, request);
    /// <summary>
    /// Pricing term calls start here in the same group, again with the five standard routes.
    /// </summary>
    public Task<Result<PricingTermResponseModel>> PricingTermCreate(PricingTermRequestModel request) => PostAsync<PricingTermResponseModel>(ApiEndpoints.CreatePricingTerm, request);
    public Task<Result<PricingTermResponseModel>> PricingTermUpdate(PricingTermRequestModel request) => PostAsync<PricingTermResponseModel>(ApiEndpoints.UpdatePricingTerm, request);
    public Task<Result<PricingTermResponseModel>> PricingTermDelete(int id) => PostAsync<PricingTermResponseModel>(ApiEndpoints.DeletePricingTerm, id);
    public Task<Result<PricingTermResponseModel>> GetPricingTermById(int id) => PostAsync<PricingTermResponseModel>(ApiEndpoints.GetPricingTermById, id);
    public Task<Result<PagingResponse<PricingTermResponseModel>>> PricingTermListPaginated(PricingTermListRequestModel request) => PostAsync<PagingResponse<PricingTermResponseModel>>(ApiEndpoints.GetPricingTermsPaginated, request);
    /// <summary>
    /// Raw material calls complete the group with the same five routes.
    /// </summary>
    public Task<Result<RawMaterialResponseModel>> RawMaterialCreate(RawMaterialRequestModel request) => PostAsync<RawMaterialResponseModel>(ApiEndpoints.CreateRawMaterial, request);
    public Task<Result<RawMaterialResponseModel>> RawMaterialUpdate(RawMaterialRequestModel request) => PostAsync<RawMaterialResponseModel>(ApiEndpoints.UpdateRawMaterial, request);
    public Task<Result<RawMaterialResponseModel>> RawMaterialDelete(int id) => PostAsync<RawMaterialResponseModel>(ApiEndpoints.DeleteRawMaterial, id);
    public Task<Result<RawMaterialResponseModel>> GetRawMaterialById(int id) => PostAsync<RawMaterialResponseModel>(ApiEndpoints.GetRawMaterialById, id);
    /// <summary>
    /// Each paged list call takes its own list request model type; these types are not shared
    /// between entities.
    /// </summary>
    public Task<Result<PagingResponse<RawMaterialResponseModel>>> RawMaterialListPaginated(RawMaterialListRequestModel request) => PostAsync<PagingResponse<RawMaterialResponseModel>>(ApiEndpoints.GetRawMaterialsPaginated, request);

    // Staff, StaffLookup, StaffJobHistory
    public Task<Result<PagingResponse<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffResponseModel>>> StaffListPaginated(Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffListRequestModel request) => PostAsync<PagingResponse<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffResponseModel>>(ApiEndpoints.GetStaffPaginated, request);
    /// <summary>
    /// Staff types are written with full namespaces from here on, since no using directive brings
    /// in the StaffPayrollFeatures namespaces.
    /// </summary>
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffResponseModel>> GetStaffById(int id) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffResponseModel>(ApiEndpoints.GetStaffById, id);
    /// <summary>
    /// Create and update post the whole staff request model as a JSON object.
    /// </summary>
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffResponseModel>> StaffCreate(Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffResponseModel>(ApiEndpoints.CreateStaff, request);
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffResponseModel>> StaffUpdate(Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffResponseModel>(ApiEndpoints.UpdateStaff, request);
    /// <summary>
    /// Delete posts the staff id as a bare number.
    /// </summary>
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffResponseModel>> StaffDelete(int id) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffResponseModel>(ApiEndpoints.DeleteStaff, id);
    /// <summary>
    /// The staff lookup posts no body and returns every lookup row as a plain list, not a page.
    /// </summary>
    public Task<Result<List<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffLookupResponseModel>>> GetStaffLookup() => PostAsync<List<Domain.Features.StaffPayrollFeatures.StaffFeatures.StaffLookupResponseModel>>(ApiEndpoints.GetStaffLookup);
    /// <summary>
    /// Job history uses the same five calls as staff, plus a per-staff summary list below.
    /// </summary>
    public Task<Result<PagingResponse<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryResponseModel>>> StaffJobHistoryListPaginated(Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryListRequestModel request) => PostAsync<PagingResponse<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryResponseModel>>(ApiEndpoints.GetStaffJobHistoriesPaginated, request);
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryResponseModel>> GetStaffJobHistoryById(int id) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryResponseModel>(ApiEndpoints.GetStaffJobHistoryById, id);
    /// <summary>
    /// Create and update post the whole request model, like the staff calls above.
    /// </summary>
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryResponseModel>> StaffJobHistoryCreate(Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryResponseModel>(ApiEndpoints.CreateStaffJobHistory, request);
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryResponseModel>> StaffJobHistoryUpdate(Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryResponseModel>(ApiEndpoints.UpdateStaffJobHistory, request);
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryResponseModel>> StaffJobHistoryDelete(int id) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryResponseModel>(ApiEndpoints.DeleteStaffJobHistory, id);
    /// <summary>
    /// Summaries take a list request model yet come back as a plain List, not a PagingResponse, so
    /// there is no TotalCount.
    /// </summary>
    public Task<Result<List<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryStaffSummaryResponseModel>>> StaffJobHistoryGetStaffSummaries(Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryStaffSummaryListRequestModel request) => PostAsync<List<Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures.StaffJobHistoryStaffSummaryResponseModel>>(ApiEndpoints.GetStaffJobHistoryStaffSummaries, request);

    // StaffSalaryAdvance
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>> StaffSalaryAdvanceCreate(Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>(ApiEndpoints.CreateStaffSalaryAdvance, request);
    /// <summary>
    /// Posts {} and returns every live advance ordered by AdvanceDate, since the server's GetAll
    /// ignores the body.
    /// </summary>
    public Task<Result<List<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>>> StaffSalaryAdvanceList() => PostAsync<List<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>>(ApiEndpoints.GetAllStaffSalaryAdvances);
    /// <summary>
    /// The server searches the columns StaffNo, StaffName, Position, NRCNo and Remark, then sorts
    /// and pages using the request's PageSetting.
    /// </summary>
    public Task<Result<PagingResponse<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>>> StaffSalaryAdvanceListPaginated(Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceListRequestModel request) => PostAsync<PagingResponse<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>>(ApiEndpoints.GetStaffSalaryAdvancesPaginated, request);
    /// <summary>
    /// An id that is unknown or soft-deleted comes back with Type NotFound. The server sends it as
    /// status 404, but it is still read as a Result here.
    /// </summary>
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>> GetStaffSalaryAdvanceById(int id) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>(ApiEndpoints.GetStaffSalaryAdvanceById, id);
    /// <summary>
    /// The request's Id names the advance. The server copies the request onto the stored row and
    /// returns only a message, so Data is null on success.
    /// </summary>
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>> StaffSalaryAdvanceUpdate(Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>(ApiEndpoints.UpdateStaffSalaryAdvance, request);
    /// <summary>
    /// The server only sets the row's delete flag; calling this again for the same id returns
    /// NotFound.
    /// </summary>
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>> StaffSalaryAdvanceDelete(int id) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures.StaffSalaryAdvanceResponseModel>(ApiEndpoints.DeleteStaffSalaryAdvance, id);

    // AttendanceBonusSetting, StaffAttendance
    public Task<Result<List<Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingResponseModel>>> AttendanceBonusSettingList() => PostAsync<List<Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingResponseModel>>(ApiEndpoints.GetAllAttendanceBonusSettings);
    /// <summary>
    /// Attendance bonus settings have an unpaged list instead of a paged one, plus get by id,
    /// create, update and delete.
    /// </summary>
    public Task<Result<Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingResponseModel>> GetAttendanceBonusSettingById(int id) => PostAsync<Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingResponseModel>(ApiEndpoints.GetAttendanceBonusSettingById, id);
    /// <summary>
    /// Create and update post the request model as a JSON object; delete below posts the bare id.
    /// </summary>
    public Task<Result<Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingResponseModel>> AttendanceBonusSettingCreate(Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingResponseModel>(ApiEndpoints.CreateAttendanceBonusSetting, request);
    public Task<Result<Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingResponseModel>> AttendanceBonusSettingUpdate(Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingResponseModel>(ApiEndpoints.UpdateAttendanceBonusSetting, request);
    public Task<Result<Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingResponseModel>> AttendanceBonusSettingDelete(int id) => PostAsync<Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures.AttendanceBonusSettingResponseModel>(ApiEndpoints.DeleteAttendanceBonusSetting, id);
    /// <summary>
    /// The weekly grid request goes in as a model and comes back as a PagingResponse of grid rows.
    /// </summary>
    public Task<Result<PagingResponse<Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures.StaffAttendanceGridRowResponseModel>>> GetStaffAttendanceWeeklyGrid(Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures.StaffAttendanceGridRequestModel request) => PostAsync<PagingResponse<Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures.StaffAttendanceGridRowResponseModel>>(ApiEndpoints.GetStaffAttendanceWeeklyGrid, request);
    /// <summary>
    /// One post carries the whole batch request model; Data is the batch response model.
    /// </summary>
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures.StaffAttendanceMarkBatchResponseModel>> MarkStaffAttendanceBatch(Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures.StaffAttendanceMarkBatchRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures.StaffAttendanceMarkBatchResponseModel>(ApiEndpoints.MarkStaffAttendance, request);
    /// <summary>
    /// The detail request is a model, not a bare id, so it posts as a JSON object.
    /// </summary>
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures.StaffAttendanceDetailResponseModel>> GetStaffAttendanceDetail(Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures.StaffAttendanceDetailRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures.StaffAttendanceDetailResponseModel>(ApiEndpoints.GetStaffAttendanceDetail, request);

    // StaffBenefitDeduction
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionLineResponseModel>> StaffBenefitDeductionCreate(Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionLineResponseModel>(ApiEndpoints.CreateStaffBenefitDeduction, request);
    /// <summary>
    /// Deduction lines come back as a plain list for the filters in the line list request.
    /// </summary>
    public Task<Result<List<Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionLineResponseModel>>> StaffBenefitDeductionGetLines(Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionLineListRequestModel request) => PostAsync<List<Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionLineResponseModel>>(ApiEndpoints.GetStaffBenefitDeductionLines, request);
    /// <summary>
    /// Posts the bare staffId number, as the delete and get by id calls do with ids.
    /// </summary>
    public Task<Result<Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionTotalsResponseModel>> StaffBenefitDeductionGetTotals(int staffId) => PostAsync<Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionTotalsResponseModel>(ApiEndpoints.GetStaffBenefitDeductionTotals, staffId);
    /// <summary>
    /// Per-staff summaries return a plain list, not a page.
    /// </summary>
    public Task<Result<List<Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionStaffSummaryResponseModel>>> StaffBenefitDeductionGetStaffSummaries(Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionStaffSummaryListRequestModel request) => PostAsync<List<Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionStaffSummaryResponseModel>>(ApiEndpoints.GetStaffBenefitDeductionStaffSummaries, request);
    /// <summary>
    /// Data is an int rather than a record, so the caller reads the number from Data.
    /// </summary>
    public Task<Result<int>> StaffBenefitDeductionSettleStaff(Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures.StaffBenefitDeductionSettleRequestModel request) => PostAsync<int>(ApiEndpoints.SettleStaffBenefitDeduction, request);

    // SalaryPayout
    public Task<Result<PagingResponse<Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutListResponseModel>>> GetSalaryPayoutListPaginated(Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutListRequestModel request) => PostAsync<PagingResponse<Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutListResponseModel>>(ApiEndpoints.GetSalaryPayoutListPaginated, request);
    /// <summary>
    /// Detail, calculate and pay-out all post the same SalaryPayoutRequestModel to different routes
    /// and read a SalaryPayoutResponseModel back.
    /// </summary>
    public Task<Result<Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutResponseModel>> GetSalaryPayoutDetail(Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutResponseModel>(ApiEndpoints.GetSalaryPayoutDetail, request);
    /// <summary>
    /// This call uses the same request and reply types as the detail call, sent to the calculate
    /// route.
    /// </summary>
    public Task<Result<Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutResponseModel>> CalculateSalaryPayout(Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutResponseModel>(ApiEndpoints.CalculateSalaryPayout, request);
    /// <summary>
    /// This call uses the pay-out route; only the route differs from the two calls above.
    /// </summary>
    public Task<Result<Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutResponseModel>> PayOutSalaryPayout(Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutRequestModel request) => PostAsync<Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures.SalaryPayoutResponseModel>(ApiEndpoints.PayOutSalaryPayout, request);
}
