/*
 * Relays raw-material requests to IRawMaterialService. Each action reads its typed payload through
 * the base controller's GetData, awaits the service and hands the Result to Execute, which builds
 * the IActionResult. Reads use POST just as writes do.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Shared.Base;
using Shared.Models;

namespace Domain.Features.MasterSetupFeatures.RawMaterialFeatures;

public class RawMaterialController : BaseController
{
    private readonly IRawMaterialService _rawMaterialService;

    public RawMaterialController(
        IOptionsMonitor<CustomSettingModel> setting,
        IRawMaterialService rawMaterialService) : base(setting)
    {
        _rawMaterialService = rawMaterialService;
    }

    /// <summary>
    /// ASP.NET Core matches these lower camel case templates without regard to case.
    /// </summary>
    [HttpPost("create")]
    public async Task<IActionResult> CreateRawMaterialAsync([FromBody] object? request)
    {
        var data = GetData<RawMaterialRequestModel>();
        var result = await _rawMaterialService.CreateRawMaterialAsync(data);
        return Execute(result);
    }

    [HttpPost("update")]
    public async Task<IActionResult> UpdateRawMaterialAsync([FromBody] object? request)
    {
        var data = GetData<RawMaterialRequestModel>();
        var result = await _rawMaterialService.UpdateRawMaterialAsync(data);
        return Execute(result);
    }

    [HttpPost("getById")]
    public async Task<IActionResult> GetRawMaterialByIdAsync([FromBody] object? request)
    {
        // getById and delete read a bare integer id as the payload.
        var data = GetData<int>();
        var result = await _rawMaterialService.GetRawMaterialByIdAsync(data);
        return Execute(result);
    }

    [HttpPost("getAll")]
    public async Task<IActionResult> GetAllRawMaterialsAsync([FromBody] object? request)
    {
        // getAll takes no payload. The paged list expects page settings and the IncludeDeleted
        // switch in a RawMaterialListRequestModel.
        var result = await _rawMaterialService.GetAllRawMaterialsAsync();
        return Execute(result);
    }

    [HttpPost("getAllPaginated")]
    public async Task<IActionResult> GetAllRawMaterialsPaginatedAsync([FromBody] object? request)
    {
        var data = GetData<RawMaterialListRequestModel>();
        var result = await _rawMaterialService.GetPagination(data);
        return Execute(result);
    }

    [HttpPost("delete")]
    public async Task<IActionResult> DeleteRawMaterialAsync([FromBody] object? request)
    {
        var data = GetData<int>();
        var result = await _rawMaterialService.DeleteRawMaterialAsync(data);
        return Execute(result);
    }
}
