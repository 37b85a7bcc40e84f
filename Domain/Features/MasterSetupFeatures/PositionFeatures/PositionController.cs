/*
 * Maps the position POST routes onto IPositionService and turns each Result into an HTTP response
 * through the base controller's Execute. Every action reads its input through GetData, so the
 * declared untyped body argument is not used directly.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Shared.Base;
using Shared.Models;

namespace Domain.Features.MasterSetupFeatures.PositionFeatures;

public class PositionController : BaseController
{
    private readonly IPositionService _positionService;

    public PositionController(
        IOptionsMonitor<CustomSettingModel> setting,
        IPositionService positionService) : base(setting)
    {
        _positionService = positionService;
    }

    [HttpPost("create")]
    public async Task<IActionResult> CreatePositionAsync([FromBody] object? request)
    {
        // The same request model serves create and update; the service applies the name-clash and
        // existence checks.
        var data = GetData<PositionRequestModel>();
        var result = await _positionService.CreatePositionAsync(data);
        return Execute(result);
    }

    [HttpPost("update")]
    public async Task<IActionResult> UpdatePositionAsync([FromBody] object? request)
    {
        var data = GetData<PositionRequestModel>();
        var result = await _positionService.UpdatePositionAsync(data);
        return Execute(result);
    }

    [HttpPost("getById")]
    public async Task<IActionResult> GetPositionByIdAsync([FromBody] object? request)
    {
        // GetData yields only the numeric position id here.
        var data = GetData<int>();
        var result = await _positionService.GetPositionByIdAsync(data);
        return Execute(result);
    }

    [HttpPost("getAll")]
    public async Task<IActionResult> GetAllPositionsAsync([FromBody] object? request)
    {
        // Takes no input; every live position comes back, in name order.
        var result = await _positionService.GetAllPositionsAsync();
        return Execute(result);
    }

    [HttpPost("getAllPaginated")]
    public async Task<IActionResult> GetAllPositionsPaginatedAsync([FromBody] object? request)
    {
        // The list model supplies the paging settings and whether soft-deleted positions are
        // included.
        var data = GetData<PositionListRequestModel>();
        var result = await _positionService.GetPagination(data);
        return Execute(result);
    }

    [HttpPost("delete")]
    public async Task<IActionResult> DeletePositionAsync([FromBody] object? request)
    {
        // Delete only flags the row, so its id stops resolving in later reads.
        var data = GetData<int>();
        var result = await _positionService.DeletePositionAsync(data);
        return Execute(result);
    }
}
