// The example host's part: its registrations and database, with the sign-in and session stand-ins.
using System.Security.Claims;
using System.Text.Encodings.Web;
using Dotnetsvcs.DbCtx.Abstractions;
using Microsoft.AspNetCore.Authentication;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using MyApp.Application.Features.CanalFeatures.Services;
using MyApp.Application.Features.CreditorFeatures.Services;
using MyApp.Application.Features.EmpresaFeatures.Services;
using MyApp.Application.Features.EnumFeatures.Services;
using MyApp.Application.Features.PaisFeatures.Services;
using MyApp.Application.Features.TipusIvaFeatures.Services;
using MyApp.Application.Infrastructure.Auth;
using MyApp.Canals.StdFormPlugin;
using MyApp.Canals.StdSharedPlugin.State;
using MyApp.Common.Services;

namespace MyApp.Canals.Example;

/// <summary>The host's part: the services the plugin is given, then the plugin's own registration.</summary>
public static class ExampleHost
{
    /// <summary>
    /// Registers what the plugin resolves from the container and finishes with the plugin's own
    /// registration, returning its result so the call chains in Program. The scoped services here
    /// live once per Blazor Server circuit, so each user connection gets its own page state and
    /// toast service.
    /// </summary>
    public static IServiceCollection AddCanalsExample(this IServiceCollection services, IConfiguration configuration)
    {
        services.AddLogging();
        services.AddLocalization();
        services.AddHttpContextAccessor();
        // The "Sessio" section is bound once at startup and shared by all requests; a missing
        // section binds to null, which the ! passes into SessioInfoService unchecked.
        services.AddSingleton<ISessioInfoService>(new SessioInfoService(configuration.GetSection("Sessio").Get<SessioDto>()!));
        services.AddDbContextFactory<CanalsDbContext>(o => o.UseSqlite(configuration.GetConnectionString("Canals")));
        // A singleton here may depend on the context factory because AddDbContextFactory registers
        // that factory as a singleton by default.
        services.AddSingleton<IDbCtxWrapperFactory, DbCtxWrapperFactory<CanalsDbContext>>();
        services.AddScoped<IObtenirCanalsSvc, ObtenirCanalsSvc>();
        services.AddScoped<IObtenirEmpresesSvc, ObtenirEmpresesSvc>();
        services.AddScoped<IObtenirPaisosSvc, ObtenirPaisosSvc>();
        services.AddScoped<IObtenirTipusIvasSvc, ObtenirTipusIvasSvc>();
        services.AddScoped<IObtenirCreditorsSvc, ObtenirCreditorsSvc>();
        services.AddScoped<IObtenirEnumsSvc, ObtenirEnumsSvc>();
        services.AddScoped<IAdsToastService, AdsToastService>();
        services.AddScoped<ICanalGridPageState, CanalGridPageState>();
        return services.AddCanalsStdFormPlugin();
    }

    /// <summary>Creates the database with its seed when it is not there.</summary>
    public static async Task CreaBaseDadesAsync(this IServiceProvider provider)
    {
        using var db = await provider.GetRequiredService<IDbContextFactory<CanalsDbContext>>().CreateDbContextAsync();
        // EnsureCreatedAsync builds the schema and writes the HasData seed only when the database
        // does not exist; on an existing database it changes nothing, so model or seed edits need
        // the database deleted first.
        await db.Database.EnsureCreatedAsync();
    }
}

/// <summary>Session stand-in: every session works for the configured company.</summary>
public class SessioInfoService(SessioDto sessio) : ISessioInfoService
{
    public SessioDto GetSessio() => sessio;
}

/// <summary>Sign-in stand-in: every request is the configured user, with role User.</summary>
public class UsuariAuthHandler(IOptionsMonitor<AuthenticationSchemeOptions> options, ILoggerFactory logger, UrlEncoder encoder, IConfiguration configuration)
    : AuthenticationHandler<AuthenticationSchemeOptions>(options, logger, encoder)
{
    public const string Esquema = "Usuari";

    protected override Task<AuthenticateResult> HandleAuthenticateAsync()
    {
        // A missing "Usuari" setting gives a null claim value, which the Claim constructor rejects
        // with an exception. Giving Esquema as the authentication type is what makes the identity
        // count as authenticated.
        var identity = new ClaimsIdentity([new Claim(ClaimTypes.Name, configuration["Usuari"]!), new Claim(ClaimTypes.Role, "User")], Esquema);
        return Task.FromResult(AuthenticateResult.Success(new AuthenticationTicket(new ClaimsPrincipal(identity), Esquema)));
    }
}
