/*
 * Exposes the staff salary advance operations as POST routes. Each action reads its JSON body
 * through GetData, passes it to the service and turns the Result into a status code with Execute.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Shared.Base;
using Shared.Models;

namespace Domain.Features.StaffPayrollFeatures.StaffSalaryAdvanceFeatures;

public class StaffSalaryAdvanceController : BaseController
{
    private readonly IStaffSalaryAdvanceService _advanceService;

    public StaffSalaryAdvanceController(
        IOptionsMonitor<CustomSettingModel> setting,
        IStaffSalaryAdvanceService advanceService) : base(setting)
    {
        _advanceService = advanceService;
    }

    [HttpPost("Create")]
    public async Task<IActionResult> CreateAdvanceAsync([FromBody] object? request)
    {
        // The request parameter makes MVC bind the JSON body into the action arguments.
        // BaseController picks it up there before this action runs, and GetData then turns it into
        // the request model.
        var data = GetData<StaffSalaryAdvanceRequestModel>();
        var result = await _advanceService.CreateAdvanceAsync(data);
        return Execute(result);
    }

    [HttpPost("Update")]
    public async Task<IActionResult> UpdateAdvanceAsync([FromBody] object? request)
    {
        var data = GetData<StaffSalaryAdvanceRequestModel>();
        var result = await _advanceService.UpdateAdvanceAsync(data);
        return Execute(result);
    }

    [HttpPost("GetById")]
    public async Task<IActionResult> GetAdvanceByIdAsync([FromBody] object? request)
    {
        // The body is a bare JSON number such as 12. An empty or null body gives 0, which is then
        // looked up like any other id.
        var data = GetData<int>();
        var result = await _advanceService.GetAdvanceByIdAsync(data);
        return Execute(result);
    }

    [HttpPost("GetAll")]
    public async Task<IActionResult> GetAllAdvancesAsync([FromBody] object? request)
    {
        // The body is not read here; every live advance comes back, oldest advance date first.
        var result = await _advanceService.GetAllAdvancesAsync();
        return Execute(result);
    }

    [HttpPost("getAllPaginated")]
    public async Task<IActionResult> GetAllAdvancesPaginatedAsync([FromBody] object? request)
    {
        var data = GetData<StaffSalaryAdvanceListRequestModel>();
        var result = await _advanceService.GetPagination(data);
        return Execute(result);
    }

    [HttpPost("Delete")]
    public async Task<IActionResult> DeleteAdvanceAsync([FromBody] object? request)
    {
        var data = GetData<int>();
        var result = await _advanceService.DeleteAdvanceAsync(data);
        return Execute(result);
    }
}
