/*
 * Relays village delivery-list requests to ITownshipListService. Each action pulls its typed
 * payload through the base controller's GetData, awaits the service and returns Execute of the
 * Result. Every operation, reads included, is a POST endpoint.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Shared.Base;
using Shared.Models;

namespace Domain.Features.MasterSetupFeatures.TownshipListFeatures;

public class TownshipListController : BaseController
{
    private readonly ITownshipListService _townshipListService;

    public TownshipListController(
        IOptionsMonitor<CustomSettingModel> setting,
        ITownshipListService townshipListService) : base(setting)
    {
        _townshipListService = townshipListService;
    }

    [HttpPost("Create")]
    public async Task<IActionResult> CreateTownshipListAsync([FromBody] object? request)
    {
        // Create and update both send a TownshipListRequestModel. On create the service replaces
        // the VillageCode with a generated one, and on update it uses the Id to exclude the row
        // itself from the duplicate check.
        var data = GetData<TownshipListRequestModel>();
        var result = await _townshipListService.CreateTownshipListAsync(data);
        return Execute(result);
    }

    [HttpPost("Update")]
    public async Task<IActionResult> UpdateTownshipListAsync([FromBody] object? request)
    {
        var data = GetData<TownshipListRequestModel>();
        var result = await _townshipListService.UpdateTownshipListAsync(data);
        return Execute(result);
    }

    [HttpPost("GetById")]
    public async Task<IActionResult> GetTownshipListByIdAsync([FromBody] object? request)
    {
        // GetById and Delete read a bare integer id.
        var data = GetData<int>();
        var result = await _townshipListService.GetTownshipListByIdAsync(data);
        return Execute(result);
    }

    [HttpPost("GetAll")]
    public async Task<IActionResult> GetAllTownshipListsAsync([FromBody] object? request)
    {
        var result = await _townshipListService.GetAllTownshipListsAsync();
        return Execute(result);
    }

    [HttpPost("getAllPaginated")]
    public async Task<IActionResult> GetAllTownshipListsPaginatedAsync([FromBody] object? request)
    {
        // The paged list passes IncludeDeleted through, so retired villages can be listed here
        // even though every other read hides them.
        var data = GetData<TownshipListListRequestModel>();
        var result = await _townshipListService.GetPagination(data);
        return Execute(result);
    }

    [HttpPost("Delete")]
    public async Task<IActionResult> DeleteTownshipListAsync([FromBody] object? request)
    {
        var data = GetData<int>();
        var result = await _townshipListService.DeleteTownshipListAsync(data);
        return Execute(result);
    }
}
