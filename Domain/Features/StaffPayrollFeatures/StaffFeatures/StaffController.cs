/*
 * Exposes the staff service as POST endpoints. Each action takes its typed input from GetData
 * rather than from the bound request parameter, calls one service method and returns the Result
 * through Execute.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Shared.Base;
using Shared.Models;

namespace Domain.Features.StaffPayrollFeatures.StaffFeatures;

public class StaffController : BaseController
{
    private readonly IStaffService _staffService;

    public StaffController(
        IOptionsMonitor<CustomSettingModel> setting,
        IStaffService staffService) : base(setting)
    {
        _staffService = staffService;
    }

    [HttpPost("Create")]
    public async Task<IActionResult> CreateStaffAsync([FromBody] object? request)
    {
        var data = GetData<StaffRequestModel>();
        var result = await _staffService.CreateStaffAsync(data);
        return Execute(result);
    }

    [HttpPost("Update")]
    public async Task<IActionResult> UpdateStaffAsync([FromBody] object? request)
    {
        var data = GetData<StaffRequestModel>();
        var result = await _staffService.UpdateStaffAsync(data);
        return Execute(result);
    }

    [HttpPost("GetById")]
    public async Task<IActionResult> GetStaffByIdAsync([FromBody] object? request)
    {
        // GetById and Delete read a bare staff id, not an object.
        var data = GetData<int>();
        var result = await _staffService.GetStaffByIdAsync(data);
        return Execute(result);
    }

    [HttpPost("GetAll")]
    public async Task<IActionResult> GetAllStaffAsync([FromBody] object? request)
    {
        // No input is read here; the service returns every live staff member ordered by StaffCode.
        var result = await _staffService.GetAllStaffAsync();
        return Execute(result);
    }

    [HttpPost("getAllPaginated")]
    public async Task<IActionResult> GetAllStaffPaginatedAsync([FromBody] object? request)
    {
        // The IncludeDeleted flag in this model is how soft-deleted staff get listed.
        var data = GetData<StaffListRequestModel>();
        var result = await _staffService.GetPagination(data);
        return Execute(result);
    }

    [HttpPost("Delete")]
    public async Task<IActionResult> DeleteStaffAsync([FromBody] object? request)
    {
        // Delete only sets DelFg, so the row and its job-history records stay in the database.
        var data = GetData<int>();
        var result = await _staffService.DeleteStaffAsync(data);
        return Execute(result);
    }
}
