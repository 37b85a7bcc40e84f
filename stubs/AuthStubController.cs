// STAND-IN: a plain sign-in check, not a real identity service. It accepts the one account set in
// WebApi/appsettings.json ("StubLogin") and answers a new random token; the web service checks no
// token.
using Domain.Features.AuthFeatures;
using Microsoft.AspNetCore.Mvc;

namespace Stubs;

[ApiController]
[Route("api/auth")]
public class AuthStubController(IConfiguration configuration) : ControllerBase
{
    [HttpPost("login")]
    public IActionResult Login(LoginRequestModel request)
    {
        var account = configuration.GetSection("StubLogin");
        if (request.Username == account["Username"] && request.Password == account["Password"])
            return Ok(new LoginResponseModel { IsSuccess = true, Message = "Success", Token = Guid.NewGuid().ToString() });
        return Unauthorized(new LoginResponseModel { Message = "Invalid username or password." });
    }
}
