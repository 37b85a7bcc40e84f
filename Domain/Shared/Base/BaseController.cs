/*
 * Base for the API controllers. Acting as an action filter, it grabs the bound body before each
 * action runs. GetData deserializes that body, and Execute maps the Result's Type to an HTTP
 * status.
 */
using System.Text.Json;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;
using Microsoft.Extensions.Options;
using Shared.Models;

namespace Shared.Base;

/// <summary>
/// Every route is a POST whose JSON body the action reads through GetData, and whose answer is the
/// Result written by Execute.
/// </summary>
[ApiController]
[Route("api/[controller]")]
public abstract class BaseController : ControllerBase, IActionFilter
{
    protected readonly CustomSettingModel Setting;
    /// <summary>
    /// ASP.NET Core creates a controller per request, so this field holds only the current
    /// request's body.
    /// </summary>
    private object? _body;

    protected BaseController(IOptionsMonitor<CustomSettingModel> setting)
    {
        Setting = setting.CurrentValue;
    }

    [NonAction]
    public void OnActionExecuting(ActionExecutingContext context)
    {
        _body = context.ActionArguments.Values.FirstOrDefault();
    }

    [NonAction]
    public void OnActionExecuted(ActionExecutedContext context)
    {
    }

    protected T GetData<T>()
    {
        // Uses the web defaults, so property names match case-insensitively. An absent or JSON
        // null body gives default(T), which is 0 for an id and null for a model.
        if (_body is JsonElement json && json.ValueKind is not (JsonValueKind.Undefined or JsonValueKind.Null))
            return json.Deserialize<T>(JsonSerializerOptions.Web)!;
        return default!;
    }

    protected IActionResult Execute<T>(Result<T> result)
    {
        var status = result.Type switch
        {
            EnumRespType.NotFound => StatusCodes.Status404NotFound,
            EnumRespType.Duplicate => StatusCodes.Status409Conflict,
            EnumRespType.BadRequest => StatusCodes.Status400BadRequest,
            _ => StatusCodes.Status200OK
        };
        return StatusCode(status, result);
    }
}
