/*
 * Maps the pricing-term POST routes onto IPricingTermService and turns each Result into an HTTP
 * response through the base controller's Execute. Input is read through GetData rather than the
 * declared untyped body argument.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Shared.Base;
using Shared.Models;

namespace Domain.Features.MasterSetupFeatures.PricingTermFeatures;

public class PricingTermController : BaseController
{
    private readonly IPricingTermService _pricingTermService;

    public PricingTermController(
        IOptionsMonitor<CustomSettingModel> setting,
        IPricingTermService pricingTermService) : base(setting)
    {
        _pricingTermService = pricingTermService;
    }

    /// <summary>
    /// Capitalised route names sit beside the lowercase getAllPaginated; ASP.NET Core matches
    /// routes without regard to case, so either form reaches the action.
    /// </summary>
    [HttpPost("Create")]
    public async Task<IActionResult> CreatePricingTermAsync([FromBody] object? request)
    {
        // One request model is read for both create and update.
        var data = GetData<PricingTermRequestModel>();
        var result = await _pricingTermService.CreatePricingTermAsync(data);
        return Execute(result);
    }

    [HttpPost("Update")]
    public async Task<IActionResult> UpdatePricingTermAsync([FromBody] object? request)
    {
        var data = GetData<PricingTermRequestModel>();
        var result = await _pricingTermService.UpdatePricingTermAsync(data);
        return Execute(result);
    }

    [HttpPost("GetById")]
    public async Task<IActionResult> GetPricingTermByIdAsync([FromBody] object? request)
    {
        // GetData yields only the numeric pricing-term id here.
        var data = GetData<int>();
        var result = await _pricingTermService.GetPricingTermByIdAsync(data);
        return Execute(result);
    }

    [HttpPost("GetAll")]
    public async Task<IActionResult> GetAllPricingTermsAsync([FromBody] object? request)
    {
        // Takes no input; whatever the service returns is passed straight to Execute.
        var result = await _pricingTermService.GetAllPricingTermsAsync();
        return Execute(result);
    }

    [HttpPost("getAllPaginated")]
    public async Task<IActionResult> GetAllPricingTermsPaginatedAsync([FromBody] object? request)
    {
        // The list model is read through GetData and handed to the service's paged query.
        var data = GetData<PricingTermListRequestModel>();
        var result = await _pricingTermService.GetPagination(data);
        return Execute(result);
    }

    [HttpPost("Delete")]
    public async Task<IActionResult> DeletePricingTermAsync([FromBody] object? request)
    {
        var data = GetData<int>();
        var result = await _pricingTermService.DeletePricingTermAsync(data);
        return Execute(result);
    }
}
