using FluentValidation;
using Microsoft.Extensions.DependencyInjection;
using MyApp.Canals.StdFormPlugin.Controllers;
using MyApp.Canals.StdFormPlugin.Data.ValidateRules;
using MyApp.Canals.StdFormPlugin.Facades;
using MyApp.Canals.StdFormPlugin.Mappings;

namespace MyApp.Canals.StdFormPlugin;

/// <summary>
/// Registration of the plugin, called by the host: handlers, mappings, validators, facade and the
/// form controller, a new one for every form.
/// </summary>
public static class CanalsStdFormPluginExtensions
{
    public static IServiceCollection AddCanalsStdFormPlugin(this IServiceCollection services)
    {
        services.AddMediatR(cfg => cfg.RegisterServicesFromAssemblyContaining<CanalModelProfile>());
        services.AddAutoMapper(typeof(CanalModelProfile));
        services.AddValidatorsFromAssemblyContaining<CanalValidateRules>();
        services.AddScoped<ICanalFormFacade, CanalFormFacade>();
        services.AddTransient<ICanalFormController, CanalFormController>();
        return services;
    }
}
