/*
 * Exposes the attendance bonus rule operations as POST actions named Create, Update, GetById,
 * GetAll and Delete. Each action reads the request body through GetData, using the type the
 * service expects: a rule model for Create and Update, and a plain int id for GetById and Delete.
 * It then awaits IAttendanceBonusSettingService and passes the returned Result to Execute. GetAll
 * takes no input.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Shared.Base;
using Shared.Models;

namespace Domain.Features.StaffPayrollFeatures.AttendanceBonusSettingFeatures;

public class AttendanceBonusSettingController : BaseController
{
    private readonly IAttendanceBonusSettingService _service;

    public AttendanceBonusSettingController(IOptionsMonitor<CustomSettingModel> setting, IAttendanceBonusSettingService service) : base(setting)
    {
        _service = service;
    }

    [HttpPost("Create")]
    public async Task<IActionResult> CreateAsync([FromBody] object? request) =>
        Execute(await _service.CreateAsync(GetData<AttendanceBonusSettingRequestModel>()));

    [HttpPost("Update")]
    public async Task<IActionResult> UpdateAsync([FromBody] object? request) =>
        Execute(await _service.UpdateAsync(GetData<AttendanceBonusSettingRequestModel>()));

    [HttpPost("GetById")]
    public async Task<IActionResult> GetByIdAsync([FromBody] object? request) =>
        Execute(await _service.GetByIdAsync(GetData<int>()));

    [HttpPost("GetAll")]
    public async Task<IActionResult> GetAllAsync([FromBody] object? request) =>
        Execute(await _service.GetAllAsync());

    [HttpPost("Delete")]
    public async Task<IActionResult> DeleteAsync([FromBody] object? request) =>
        Execute(await _service.DeleteAsync(GetData<int>()));
}
