/*
 * Configures and runs the example: components with server interactivity, the Usuari sign-in scheme
 * as the default, authorization and the example's services. It creates the database before
 * serving, then maps the root component together with the plugin's routable pages.
 */
using MyApp.Canals.Example;
using MyApp.Canals.Example.Components;
using MyApp.Canals.StdFormPlugin.Pages;

var builder = WebApplication.CreateBuilder(args);
// Serves the framework script and the libraries' assets from the build output, as in development.
builder.WebHost.UseStaticWebAssets();

builder.Services.AddRazorComponents().AddInteractiveServerComponents();
builder.Services.AddAuthentication(UsuariAuthHandler.Esquema)
    .AddScheme<Microsoft.AspNetCore.Authentication.AuthenticationSchemeOptions, UsuariAuthHandler>(UsuariAuthHandler.Esquema, null);
builder.Services.AddAuthorization();
builder.Services.AddCascadingAuthenticationState();
builder.Services.AddCanalsExample(builder.Configuration);

var app = builder.Build();
// Awaited before Run, so the first request already finds the tables.
await app.Services.CreaBaseDadesAsync();

app.UseAuthentication();
app.UseAuthorization();
app.UseAntiforgery();
app.MapStaticAssets();
app.MapRazorComponents<App>()
    .AddInteractiveServerRenderMode()
    .AddAdditionalAssemblies(typeof(CanalFormView).Assembly);

app.Run();
