/*
 * Exposes the job-history service as POST endpoints. Each action takes its typed input from
 * GetData rather than from the bound request parameter, calls one service method and hands the
 * Result to Execute.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Shared.Base;
using Shared.Models;

namespace Domain.Features.StaffPayrollFeatures.StaffJobHistoryFeatures;

public class StaffJobHistoryController : BaseController
{
    private readonly IStaffJobHistoryService _staffJobHistoryService;

    public StaffJobHistoryController(
        IOptionsMonitor<CustomSettingModel> setting,
        IStaffJobHistoryService staffJobHistoryService) : base(setting)
    {
        _staffJobHistoryService = staffJobHistoryService;
    }

    [HttpPost("Create")]
    public async Task<IActionResult> CreateAsync([FromBody] object? request)
    {
        // Create and Update take the same request model: Create ignores any Id sent, and Update
        // looks the record up by its Id.
        var data = GetData<StaffJobHistoryRequestModel>();
        var result = await _staffJobHistoryService.CreateAsync(data);
        return Execute(result);
    }

    [HttpPost("Update")]
    public async Task<IActionResult> UpdateAsync([FromBody] object? request)
    {
        var data = GetData<StaffJobHistoryRequestModel>();
        var result = await _staffJobHistoryService.UpdateAsync(data);
        return Execute(result);
    }

    [HttpPost("GetById")]
    public async Task<IActionResult> GetByIdAsync([FromBody] object? request)
    {
        // GetById and Delete read a bare record id.
        var data = GetData<int>();
        var result = await _staffJobHistoryService.GetByIdAsync(data);
        return Execute(result);
    }

    [HttpPost("GetAll")]
    public async Task<IActionResult> GetAllAsync([FromBody] object? request)
    {
        var result = await _staffJobHistoryService.GetAllAsync();
        return Execute(result);
    }

    [HttpPost("getAllPaginated")]
    public async Task<IActionResult> GetAllPaginatedAsync([FromBody] object? request)
    {
        // A positive StaffId in the model narrows the page to one staff member, and IncludeDeleted
        // adds soft-deleted records.
        var data = GetData<StaffJobHistoryListRequestModel>();
        var result = await _staffJobHistoryService.GetPagination(data);
        return Execute(result);
    }

    [HttpPost("Delete")]
    public async Task<IActionResult> DeleteAsync([FromBody] object? request)
    {
        var data = GetData<int>();
        var result = await _staffJobHistoryService.DeleteAsync(data);
        return Execute(result);
    }

    [HttpPost("GetStaffSummaries")]
    public async Task<IActionResult> GetStaffSummariesAsync([FromBody] object? request)
    {
        // Returns one row per live staff member, with the search keyword taken from the model
        // rather than from page settings.
        var data = GetData<StaffJobHistoryStaffSummaryListRequestModel>();
        var result = await _staffJobHistoryService.GetStaffSummariesAsync(data);
        return Execute(result);
    }
}
