/*
 * Exposes the benefit and deduction service as POST endpoints. Each action takes its typed input
 * from GetData, passes it to the matching service method and turns the returned Result into a
 * response through Execute, so the status and message come from the service.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Shared.Base;
using Shared.Models;

namespace Domain.Features.StaffPayrollFeatures.StaffBenefitDeductionFeatures;

public class StaffBenefitDeductionController : BaseController
{
    private readonly IStaffBenefitDeductionService _service;

    public StaffBenefitDeductionController(
        IOptionsMonitor<CustomSettingModel> setting,
        IStaffBenefitDeductionService service) : base(setting)
    {
        _service = service;
    }

    [HttpPost("Create")]
    public async Task<IActionResult> CreateAsync([FromBody] object? request)
    {
        // The request parameter is never read in these actions; each one takes its input from
        // GetData instead.
        var data = GetData<StaffBenefitDeductionRequestModel>();
        var result = await _service.CreateAsync(data);
        return Execute(result);
    }

    [HttpPost("GetLines")]
    public async Task<IActionResult> GetLinesAsync([FromBody] object? request)
    {
        var data = GetData<StaffBenefitDeductionLineListRequestModel>();
        var result = await _service.GetLinesAsync(data);
        return Execute(result);
    }

    /// <summary>
    /// The body is the bare staff id.
    /// </summary>
    [HttpPost("GetTotals")]
    public async Task<IActionResult> GetTotalsAsync([FromBody] object? request)
    {
        var data = GetData<int>();
        var result = await _service.GetTotalsAsync(data);
        return Execute(result);
    }

    [HttpPost("GetStaffSummaries")]
    public async Task<IActionResult> GetStaffSummariesAsync([FromBody] object? request)
    {
        var data = GetData<StaffBenefitDeductionStaffSummaryListRequestModel>();
        var result = await _service.GetStaffSummariesAsync(data);
        return Execute(result);
    }

    [HttpPost("SettleStaff")]
    public async Task<IActionResult> SettleStaffAsync([FromBody] object? request)
    {
        var data = GetData<StaffBenefitDeductionSettleRequestModel>();
        // Settling marks every open line of the staff member, whether benefit or deduction, daily
        // or monthly, and the result carries how many lines changed.
        var result = await _service.SettleStaffAsync(data);
        return Execute(result);
    }
}
