using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using Shared;
using Shared.Base;
using Shared.Models;

namespace Domain.Features.SerialTrackerFeatures;

public class SerialTrackerController : BaseController
{
    private readonly ISerialTrackerService _serialTrackerService;

    public SerialTrackerController(
        IOptionsMonitor<CustomSettingModel> setting,
        ISerialTrackerService serialTrackerService) : base(setting)
    {
        _serialTrackerService = serialTrackerService;
    }

    /// <summary>
    /// The body is the prefix; the answer is the code the next create will take, not taken here.
    /// </summary>
    [HttpPost("GetNextCode")]
    public async Task<IActionResult> GetNextCodeAsync([FromBody] object? request)
    {
        var prefix = GetData<string>();
        var code = await _serialTrackerService.GenerateSerialCodeAsync(prefix, false);
        if (string.IsNullOrEmpty(code))
            return Execute(Result<string>.BadRequestError("Invalid serial tracker code."));
        return Execute(Result<string>.Success(code, "Success"));
    }
}
