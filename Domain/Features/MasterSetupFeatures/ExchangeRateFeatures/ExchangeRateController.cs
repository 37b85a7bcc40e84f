/*
 * Maps the exchange-rate POST routes onto IExchangeRateService and turns each Result into an HTTP
 * response through the base controller's Execute. Input is read through GetData rather than the
 * declared untyped body argument.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Shared.Base;
using Shared.Models;

namespace Domain.Features.MasterSetupFeatures.ExchangeRateFeatures;

public class ExchangeRateController : BaseController
{
    private readonly IExchangeRateService _exchangeRateService;

    public ExchangeRateController(
        IOptionsMonitor<CustomSettingModel> setting,
        IExchangeRateService exchangeRateService) : base(setting)
    {
        _exchangeRateService = exchangeRateService;
    }

    /// <summary>
    /// Capitalised route names sit beside the lowercase getAllPaginated; ASP.NET Core route
    /// matching ignores case, so clients may send either form.
    /// </summary>
    [HttpPost("Create")]
    public async Task<IActionResult> CreateExchangeRateAsync([FromBody] object? request)
    {
        // One request model serves create and update, with Id 0 as the create case.
        var data = GetData<ExchangeRateRequestModel>();
        var result = await _exchangeRateService.CreateExchangeRateAsync(data);
        return Execute(result);
    }

    [HttpPost("Update")]
    public async Task<IActionResult> UpdateExchangeRateAsync([FromBody] object? request)
    {
        var data = GetData<ExchangeRateRequestModel>();
        var result = await _exchangeRateService.UpdateExchangeRateAsync(data);
        return Execute(result);
    }

    [HttpPost("GetById")]
    public async Task<IActionResult> GetExchangeRateByIdAsync([FromBody] object? request)
    {
        // GetData yields only the numeric rate id here.
        var data = GetData<int>();
        var result = await _exchangeRateService.GetExchangeRateByIdAsync(data);
        return Execute(result);
    }

    [HttpPost("GetAll")]
    public async Task<IActionResult> GetAllExchangeRatesAsync([FromBody] object? request)
    {
        // Takes no input; every live rate comes back, newest start date first.
        var result = await _exchangeRateService.GetAllExchangeRatesAsync();
        return Execute(result);
    }

    [HttpPost("getAllPaginated")]
    public async Task<IActionResult> GetAllExchangeRatesPaginatedAsync([FromBody] object? request)
    {
        // The list model supplies the paging settings and whether soft-deleted rates are included.
        var data = GetData<ExchangeRateListRequestModel>();
        var result = await _exchangeRateService.GetPagination(data);
        return Execute(result);
    }

    [HttpPost("Delete")]
    public async Task<IActionResult> DeleteExchangeRateAsync([FromBody] object? request)
    {
        var data = GetData<int>();
        var result = await _exchangeRateService.DeleteExchangeRateAsync(data);
        return Execute(result);
    }
}
