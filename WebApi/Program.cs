/*
 * Hosts the web service. It binds the custom settings, registers a SQLite AppDbContext, registers
 * every concrete class in BaseService's assembly that has a matching interface, and adds
 * controllers from two assemblies. Before serving requests it creates the database schema.
 */
using Database.AppDbContextModels;
using Microsoft.EntityFrameworkCore;
using Shared.Base;
using Shared.Models;

var builder = WebApplication.CreateBuilder(args);

builder.Services.Configure<CustomSettingModel>(builder.Configuration.GetSection("CustomSetting"));
builder.Services.AddDbContext<AppDbContext>(options =>
    options.UseSqlite(builder.Configuration.GetConnectionString("DefaultConnection")));

// Every Domain service is registered under its interface IXService.
foreach (var service in typeof(BaseService).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract))
{
    // The interface is found by name, so a class called StaffService is registered as
    // IStaffService. A class without such an interface is skipped.
    var contract = service.GetInterface("I" + service.Name);
    if (contract != null)
        builder.Services.AddScoped(contract, service);
}

builder.Services.AddControllers()
    .AddApplicationPart(typeof(BaseController).Assembly)
    .AddApplicationPart(typeof(Program).Assembly);

var app = builder.Build();

using (var scope = app.Services.CreateScope())
{
    // Creates the schema only when the database does not exist yet; it does not change an existing
    // database.
    scope.ServiceProvider.GetRequiredService<AppDbContext>().Database.EnsureCreated();
}

app.MapControllers();
app.Run();

public partial class Program
{
}
