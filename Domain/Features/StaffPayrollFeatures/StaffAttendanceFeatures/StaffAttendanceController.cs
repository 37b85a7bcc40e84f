/*
 * Exposes staff attendance as three POST actions: the weekly grid, batch marking and one staff
 * member's month detail. Each action reads its model from the body through GetData and returns the
 * IStaffAttendanceService Result through Execute. All rules, including checking each marked entry,
 * sit in the service.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Shared.Base;
using Shared.Models;

namespace Domain.Features.StaffPayrollFeatures.StaffAttendanceFeatures;

public class StaffAttendanceController : BaseController
{
    private readonly IStaffAttendanceService _service;

    public StaffAttendanceController(IOptionsMonitor<CustomSettingModel> setting, IStaffAttendanceService service) : base(setting)
    {
        _service = service;
    }

    [HttpPost("GetWeeklyGrid")]
    public async Task<IActionResult> GetWeeklyGridAsync([FromBody] object? request) =>
        Execute(await _service.GetWeeklyGridAsync(GetData<StaffAttendanceGridRequestModel>()));

    [HttpPost("Mark")]
    public async Task<IActionResult> MarkAsync([FromBody] object? request) =>
        Execute(await _service.MarkAsync(GetData<StaffAttendanceMarkBatchRequestModel>()));

    [HttpPost("GetStaffDetail")]
    public async Task<IActionResult> GetStaffDetailAsync([FromBody] object? request) =>
        Execute(await _service.GetStaffDetailAsync(GetData<StaffAttendanceDetailRequestModel>()));
}
