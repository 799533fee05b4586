/*
 * Builds each test's services the way the example app does, on a SQLite file in the temp folder
 * that is unique to each test instance. The constructor creates and seeds the database and Dispose
 * deletes the file. Subclasses choose the session company through the constructor argument. Obrir
 * renders the page and records its controller, so Controller always refers to the form opened
 * last.
 */
using Bunit;
using MediatR;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using MyApp.Canals.Example;
using MyApp.Canals.StdFormPlugin.Components;
using MyApp.Canals.StdFormPlugin.Controllers;
using MyApp.Canals.StdFormPlugin.Data.Requests;
using MyApp.Canals.StdFormPlugin.Pages;
using MyApp.Common.Enums;
using MyApp.Domain.Entities;

namespace MyApp.Canals.StdFormPlugin.Tests;

/// <summary>
/// The plugin joined as the example joins it, on a SQLite database of the example's own, seeded.
/// </summary>
public abstract class CanalsTestBase : BunitContext
{
    /// <summary>
    /// A new GUID per instance gives every test its own database, so rows from one test never reach
    /// another.
    /// </summary>
    private readonly string _dbPath = Path.Combine(Path.GetTempPath(), $"canals-{Guid.NewGuid()}.db");

    protected CanalsTestBase(int codiEmpresa = 1)
    {
        // SQLite foreign key checks are turned off in the connection string, so rows need no
        // matching parent row.
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["ConnectionStrings:Canals"] = $"Data Source={_dbPath};Foreign Keys=False",
            ["Sessio:CodiEmpresa"] = codiEmpresa.ToString(),
            ["Sessio:NomEmpresa"] = "Empresa de la sessió",
        }).Build();
        Services.AddCanalsExample(configuration);
        // Blocks until the database is created and seeded, since a constructor cannot await.
        Services.CreaBaseDadesAsync().GetAwaiter().GetResult();
    }

    /// <summary>The controller of the form last opened.</summary>
    protected CanalFormController Controller { get; private set; } = null!;
    protected IMediator Mediator => Services.GetRequiredService<IMediator>();
    protected NavigationManager Navigation => Services.GetRequiredService<NavigationManager>();

    protected List<Canal> Canals()
    {
        // Reads through a new context each time, so it sees what the handlers committed; ordering
        // by company and then code lets tests compare lists such as [7, 8].
        using var db = Services.GetRequiredService<IDbContextFactory<CanalsDbContext>>().CreateDbContext();
        return db.Set<Canal>().OrderBy(c => c.CodiEmpresa).ThenBy(c => c.CodiCanal).ToList();
    }

    /// <summary>
    /// Fills every field the form requires, with a name derived from the code: NouCanal(7) gives
    /// "Canal 7".
    /// </summary>
    protected static AltaCanalReq NouCanal(int codiCanal) => new()
    {
        CodiEmpresa = 1, CodiCanal = codiCanal, NomCanal = $"Canal {codiCanal}", CodiClasseCanal = ClasseTercerEnum.Client,
        CodiPais = "ES", CodiTipusIvaPorts = 1, CodiCreditorAutoFac = 2,
    };

    protected async Task<Guid> AltaAsync(int codiCanal) => (await Mediator.Send(NouCanal(codiCanal))).Data.Id;

    /// <summary>Opens the page at this address, as the router does, and waits for the form to load or close.</summary>
    protected IRenderedComponent<CanalFormView> Obrir(string uri, Guid id = default)
    {
        // Navigates first, so the page reads the address and any clone query as the router would
        // have set them.
        Navigation.NavigateTo(uri);
        var cut = Render<CanalFormView>(p => p.Add(x => x.Id, id));
        Controller = (CanalFormController)cut.FindComponent<CanalForm>().Instance.Controller;
        // Returns once the form has either left for the list or finished loading with its class
        // list set; if neither happens, WaitForState times out.
        cut.WaitForState(() => Navigation.Uri.Contains("/canals") || (Controller.ClasseTercerEnumDataSource != null && !Controller.IsLoadingForm));
        return cut;
    }

    protected override void Dispose(bool disposing)
    {
        base.Dispose(disposing);
        File.Delete(_dbPath);
    }
}
