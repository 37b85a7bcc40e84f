/*
 * Exposes product-unit operations under api/ProductUnits, all as POST endpoints, reads included.
 * Each action takes its typed payload from the base controller's GetData and calls the matching
 * IProductUnitService method. It then passes the Result to Execute, which builds the IActionResult
 * outside this class.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Shared.Base;
using Shared.Models;

namespace Domain.Features.MasterSetupFeatures.ProductUnitFeatures;

[Route("api/ProductUnits")]
public class ProductUnitController : BaseController
{
    private readonly IProductUnitService _productUnitService;

    public ProductUnitController(
        IOptionsMonitor<CustomSettingModel> setting,
        IProductUnitService productUnitService) : base(setting)
    {
        _productUnitService = productUnitService;
    }

    [HttpPost("Create")]
    public async Task<IActionResult> CreateUnitAsync([FromBody] object? request)
    {
        var data = GetData<ProductUnitRequestModel>();
        var result = await _productUnitService.CreateUnitAsync(data);
        return Execute(result);
    }

    [HttpPost("Update")]
    public async Task<IActionResult> UpdateUnitAsync([FromBody] object? request)
    {
        var data = GetData<ProductUnitRequestModel>();
        var result = await _productUnitService.UpdateUnitAsync(data);
        return Execute(result);
    }

    [HttpPost("GetById")]
    public async Task<IActionResult> GetUnitByIdAsync([FromBody] object? request)
    {
        // GetById and Delete take a bare integer id as their payload rather than an object.
        var data = GetData<int>();
        var result = await _productUnitService.GetUnitByIdAsync(data);
        return Execute(result);
    }

    [HttpPost("GetAll")]
    public async Task<IActionResult> GetAllUnitsAsync([FromBody] object? request)
    {
        // GetAll and lookup read no payload at all.
        var result = await _productUnitService.GetAllUnitsAsync();
        return Execute(result);
    }

    /// <summary>
    /// The paged list expects a ProductUnitListRequestModel that carries the page settings and the
    /// IncludeDeleted switch. The templates mix cases, and ASP.NET Core matches routes without
    /// regard to case.
    /// </summary>
    [HttpPost("getAllPaginated")]
    public async Task<IActionResult> GetAllUnitsPaginatedAsync([FromBody] object? request)
    {
        var data = GetData<ProductUnitListRequestModel>();
        var result = await _productUnitService.GetPagination(data);
        return Execute(result);
    }

    [HttpPost("Delete")]
    public async Task<IActionResult> DeleteUnitAsync([FromBody] object? request)
    {
        var data = GetData<int>();
        var result = await _productUnitService.DeleteUnitAsync(data);
        return Execute(result);
    }

    [HttpPost("lookup")]
    public async Task<IActionResult> GetUnitLookupAsync([FromBody] object? request)
    {
        var result = await _productUnitService.GetUnitLookupAsync();
        return Execute(result);
    }
}
