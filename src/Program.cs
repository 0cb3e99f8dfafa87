/*
 * Hosts an ASP.NET Core Web API that can also run as a Windows service, serving controllers whose
 * JSON writes enums as names and leaves out null properties. It publishes an OpenAPI document with
 * a Scalar reference page. It binds the SQLServerConfiguration section to ConfigurationClass and
 * runs galdevelService in the background alongside request handling.
 */
using galdevel.Configuration;
using Scalar.AspNetCore;

namespace galdevel;

internal class Program
{
    private static void Main(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);

        // Add services to the container.
        builder.Services.AddControllers().AddJsonOptions(options =>
        {
            // Enums are written as their member names, and incoming JSON may use names as well as
            // numbers.
            options.JsonSerializerOptions.Converters.Add(new System.Text.Json.Serialization.JsonStringEnumConverter());
            options.JsonSerializerOptions.DefaultIgnoreCondition = System.Text.Json.Serialization.JsonIgnoreCondition.WhenWritingNull;
        });

        builder.Services.Configure<Microsoft.AspNetCore.Mvc.ApiBehaviorOptions>(options =>
        {
            // Invalid model state no longer produces an automatic 400 response, so each action
            // must check ModelState itself.
            options.SuppressModelStateInvalidFilter = true;
        });

        builder.Services.AddEndpointsApiExplorer();

        builder.Services.AddSwaggerGen();

        // Under the Windows Service Control Manager the host uses the service lifetime; started
        // from a console it runs as a normal process.
        builder.Services.AddWindowsService(options =>
        {
            options.ServiceName = "Evtelin Report API Service";
        });

        builder.Services.AddHostedService<galdevelService>();

        // For Sql Server
        builder.Services.Configure<ConfigurationClass>(builder.Configuration.GetSection("SQLServerConfiguration"));

        var app = builder.Build();

        app.UseSwagger(options =>
        {
            // The document is served at /openapi/{documentName}.json, the path that
            // MapScalarApiReference reads by default.
            options.RouteTemplate = "/openapi/{documentName}.json";
        });

        app.MapScalarApiReference();

        // Configure the HTTP request pipeline.
        app.UseHttpsRedirection();

        app.UseAuthorization();

        app.MapControllers();

        // Blocks until the host shuts down, which also stops galdevelService.
        app.Run();
    }
}
