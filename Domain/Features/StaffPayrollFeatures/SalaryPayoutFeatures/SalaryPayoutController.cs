/*
 * Exposes the monthly salary payout operations as POST actions: a paged staff list with net pay,
 * one staff member's detail, Calculate and PayOut. Each action reads the body through GetData as
 * the model the service takes, and returns the service's Result through Execute. The service
 * enforces that Calculate runs for a staff member and month before PayOut. GetDetail and the list
 * can be called at any time and show the stored figures once they exist.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Shared.Base;
using Shared.Models;

namespace Domain.Features.StaffPayrollFeatures.SalaryPayoutFeatures;

public class SalaryPayoutController : BaseController
{
    private readonly ISalaryPayoutService _payoutService;

    public SalaryPayoutController(
        IOptionsMonitor<CustomSettingModel> setting,
        ISalaryPayoutService payoutService) : base(setting)
    {
        _payoutService = payoutService;
    }

    [HttpPost("GetAllPaginated")]
    public async Task<IActionResult> GetAllPaginatedAsync([FromBody] object? request)
    {
        var data = GetData<SalaryPayoutListRequestModel>();
        var result = await _payoutService.GetPagination(data);
        return Execute(result);
    }

    [HttpPost("GetDetail")]
    public async Task<IActionResult> GetDetailAsync([FromBody] object? request)
    {
        var data = GetData<SalaryPayoutRequestModel>();
        var result = await _payoutService.GetDetailAsync(data);
        return Execute(result);
    }

    [HttpPost("Calculate")]
    public async Task<IActionResult> CalculateAsync([FromBody] object? request)
    {
        var data = GetData<SalaryPayoutRequestModel>();
        var result = await _payoutService.CalculateAsync(data);
        return Execute(result);
    }

    [HttpPost("PayOut")]
    public async Task<IActionResult> PayOutAsync([FromBody] object? request)
    {
        var data = GetData<SalaryPayoutRequestModel>();
        var result = await _payoutService.PayOutAsync(data);
        return Execute(result);
    }
}
