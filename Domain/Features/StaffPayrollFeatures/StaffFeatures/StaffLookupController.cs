using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Shared.Base;
using Shared.Models;

namespace Domain.Features.StaffPayrollFeatures.StaffFeatures;

/// <summary>
/// The staff pickers of the advance, job-history and salary forms read this route.
/// </summary>
[Route("api/StaffLookup")]
public class StaffLookupController : BaseController
{
    private readonly IStaffService _staffService;

    public StaffLookupController(
        IOptionsMonitor<CustomSettingModel> setting,
        IStaffService staffService) : base(setting)
    {
        _staffService = staffService;
    }

    [HttpPost("lookup")]
    public async Task<IActionResult> GetStaffLookupAsync([FromBody] object? request)
    {
        var result = await _staffService.GetStaffLookupAsync();
        return Execute(result);
    }
}
