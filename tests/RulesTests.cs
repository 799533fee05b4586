/*
 * Exercises the layers under the form directly instead of through clicks: the mediator handlers
 * for insert, modify and delete, the controller's save flags, the view's choice of action from the
 * address, the model's selection-to-code properties and the builder. Handler tests use the base's
 * per-test database and read rows back through Canals or a fetch request. SenseEmpresaTests reuses
 * the base with session company 3 to check what a new model gets when no company row exists.
 */
using Bunit;
using Microsoft.Extensions.DependencyInjection;
using MyApp.Application.Features.CreditorFeatures.Projections;
using MyApp.Application.Features.PaisFeatures.Projections;
using MyApp.Application.Features.TipusIvaFeatures.Projections;
using MyApp.Canals.StdFormPlugin.Builders;
using MyApp.Canals.StdFormPlugin.Data.Models;
using MyApp.Canals.StdFormPlugin.Data.Requests;
using MyApp.Canals.StdFormPlugin.Facades;
using MyApp.Canals.StdFormPlugin.Pages;
using MyApp.Common.Enums;
using MyApp.Common.Services;

namespace MyApp.Canals.StdFormPlugin.Tests;

/// <summary>The rules and error paths under the form: handlers, controller, view, model and builder.</summary>
public class RulesTests : CanalsTestBase
{
    [Fact]
    public async Task Handlers_AnswerAnExceptionAsAFailureAndRollBack()
    {
        await AltaAsync(7);

        // Inserting code 7 a second time fails in the database; the handler returns a failed
        // result with a negative code and rolls back, so the first row keeps its name.
        var result = await Mediator.Send(NouCanal(7) with { NomCanal = "Repetit" });

        Assert.False(result.Succeeded);
        Assert.True(result.Data.ResultCode < 0);
        Assert.Equal("Error de base de dades!", result.Messages.Single());
        Assert.Equal("Canal 7", Assert.Single(Canals(), c => c.CodiEmpresa == 1).NomCanal);
    }

    [Fact]
    public async Task Handlers_RefuseCodeZeroWithMinusOne()
    {
        // All three handlers refuse code 0 with -1 and the invalid-record message, and nothing is
        // written; the one row left is the seeded one.
        var alta = await Mediator.Send(NouCanal(0));
        var modificar = await Mediator.Send(new ModificarCanalReq { CodiEmpresa = 1, CodiCanal = 0 });
        var eliminar = await Mediator.Send(new EliminarCanalReq { CodiEmpresa = 1, CodiCanal = 0 });

        Assert.Equal([-1, -1, -1], [alta.Data.ResultCode, modificar.Data.ResultCode, eliminar.Data.ResultCode]);
        Assert.All([alta.Messages, modificar.Messages, eliminar.Messages], m => Assert.Equal("Registre invàlid, revisa els camps!", m.Single()));
        Assert.Single(Canals());
    }

    [Fact]
    public async Task Handlers_AnswerNotFoundForAMissingChannel()
    {
        // A missing code gives ResultCode 0, which is distinct from the -1 returned for a refused
        // code.
        var modificar = await Mediator.Send(new ModificarCanalReq { CodiEmpresa = 1, CodiCanal = 9 });
        var eliminar = await Mediator.Send(new EliminarCanalReq { CodiEmpresa = 1, CodiCanal = 9 });

        Assert.False(modificar.Succeeded || eliminar.Succeeded);
        Assert.Equal([0, 0], [modificar.Data.ResultCode, eliminar.Data.ResultCode]);
        Assert.Equal("Registre no trobat!", modificar.Messages.Single());
    }

    [Fact]
    public async Task Handlers_StoreEveryValueUnderItsOwnName()
    {
        // Every string property gets its prefix plus its own name, so two fields stored in each
        // other's column would differ on read-back; the country is set back to a real code.
        var alta = Distinct(NouCanal(5), "a") with { CodiPais = "ES" };
        var id = (await Mediator.Send(alta)).Data.Id;
        AssertSameValues(alta, (await Mediator.Send(new ObtenirCanalModificarReq { Id = id })).Data);

        // The numeric, flag and class values differ from NouCanal's (VAT 1 becomes 2, creditor 2
        // becomes 1, Client becomes Proveidor), so each change is visible on read-back.
        var modificar = Distinct(new ModificarCanalReq { CodiEmpresa = 1, CodiCanal = 5, CodiTipusIvaPorts = 2, CodiCreditorAutoFac = 1, EfacFirma = false, CodiClasseCanal = ClasseTercerEnum.Proveidor }, "m") with { CodiPais = "FR" };
        Assert.True((await Mediator.Send(modificar)).Succeeded);
        AssertSameValues(modificar, (await Mediator.Send(new ObtenirCanalModificarReq { Id = id })).Data);
    }

    /// <summary>Each text its own name, so a swapped argument shows.</summary>
    private static T Distinct<T>(T req, string prefix)
    {
        // Only string properties are written, through reflection on the instance passed in.
        foreach (var p in typeof(T).GetProperties().Where(p => p.PropertyType == typeof(string)))
            p.SetValue(req, prefix + p.Name);
        return req;
    }

    private static void AssertSameValues(object req, CanalModel model)
    {
        // EqualityContract, which C# records carry, is skipped because it is not a stored value.
        // Pairing each value with its name makes a failure report the property that differs, and a
        // request property absent from CanalModel throws at GetProperty.
        foreach (var p in req.GetType().GetProperties().Where(p => p.Name != "EqualityContract"))
            Assert.Equal((p.Name, p.GetValue(req)), (p.Name, typeof(CanalModel).GetProperty(p.Name)!.GetValue(model)));
    }

    [Fact]
    public async Task Controller_SavesOnlyWhileDirtyAndStaysDirtyAfterAFailedSave()
    {
        await AltaAsync(7);
        var toasts = new List<string>();
        // Collects every toast message, so the test can check both which messages were shown and
        // in what order.
        Services.GetRequiredService<IAdsToastService>().OnShow += (message, _) => toasts.Add(message);
        Obrir("/canal_form/");
        var controller = Controller;

        // A clean new form cannot save, and calling the valid-submit handler then does nothing,
        // not even show a toast.
        Assert.False(controller.GetCanSave());
        await controller.HandleValidSubmitAsync();
        Assert.Empty(toasts);

        // An invalid submit shows the invalid-record toast and makes the Errors button visible.
        await controller.HandleInvalidSubmitAsync();
        Assert.True(controller.IsValidationFlyoutButtonVisible);

        // Code 7 already exists, so this save fails in the database: the error toast follows, the
        // form stays dirty and savable, and the Errors button is hidden again.
        controller.EditModel.CodiCanal = 7;
        Assert.True(controller.GetCanSave());
        await controller.HandleValidSubmitAsync();

        Assert.Equal(["Registre invàlid, revisa els camps!", "Error de base de dades!"], toasts);
        Assert.True(controller.IsDirty && controller.GetCanSave());
        Assert.False(controller.IsValidationFlyoutButtonVisible);
        Assert.Single(Canals(), c => c.CodiEmpresa == 1);
    }

    [Theory]
    [InlineData("/canal_form/", FormAction.Alta)]
    [InlineData("/canal_form/{0}", FormAction.Modificar)]
    [InlineData("/canal_form/{0}?clone=false", FormAction.Modificar)]
    [InlineData("/canal_form/{0}?clone=true", FormAction.Clonar)]
    public void View_PicksTheActionFromTheAddress(string uri, FormAction expected)
    {
        // Only addresses with a placeholder get an id; the action depends on that id and the clone
        // query, and clone=false counts as a plain modify.
        var id = uri.Contains("{0}") ? Guid.NewGuid() : Guid.Empty;
        Navigation.NavigateTo(string.Format(uri, id));

        // The base view is rendered with the address already set, so that its FormAction can be
        // read.
        var cut = Render<CanalFormViewBase>(p => p.Add(x => x.Id, id));

        Assert.Equal(expected, cut.Instance.FormAction);
    }

    [Fact]
    public void Model_SelectionWritesItsCode()
    {
        // Setting each selection object writes its code into the matching code property.
        var model = new CanalModel
        {
            Pais = new PaisMinimalRes { CodiPais = "FR" },
            TipusIva = new TipusIvaMinimalRes { CodiTipusIva = 2 },
            Creditor = new CreditorMinimalRes { CodiCreditor = 3 },
            CanalClasse = new ClasseTercerTypeWrapper { Type = ClasseTercerEnum.Client },
        };
        Assert.Equal(("FR", 2, 3, ClasseTercerEnum.Client), (model.CodiPais, model.CodiTipusIvaPorts, model.CodiCreditorAutoFac, model.CodiClasseCanal));

        // Clearing a selection resets its code: empty text for the country, 0 for the numbers, and
        // Proveidor for the class.
        model.Pais = null!;
        model.TipusIva = null!;
        model.Creditor = null!;
        model.CanalClasse = null!;
        Assert.Equal(("", 0, 0, ClasseTercerEnum.Proveidor), (model.CodiPais, model.CodiTipusIvaPorts, model.CodiCreditorAutoFac, model.CodiClasseCanal));
    }

    [Fact]
    public void Builder_StartsAfreshAfterGetModel()
    {
        // AssignaDadesTreball sets the company on the model being built; GetModel hands over that
        // model and starts a new one, so the second call returns company 0.
        var builder = new CanalModelBuilder();
        builder.AssignaDadesTreball(1);
        var first = builder.GetModel();

        var second = builder.GetModel();

        Assert.NotSame(first, second);
        Assert.Equal((1, 0), (first.CodiEmpresa, second.CodiEmpresa));
    }
}

/// <summary>A session company with no company row.</summary>
public class SenseEmpresaTests() : CanalsTestBase(codiEmpresa: 3)
{
    [Fact]
    public async Task Nou_TakesTheSessionNameAndLeavesTheRestEmpty()
    {
        // With no company row for code 3, the new model takes its name from the session settings
        // and leaves Adreca and Nif empty.
        var model = await Services.GetRequiredService<ICanalFormFacade>().InitAltaModelAsync();

        Assert.Equal((3, "Empresa de la sessió", "", ""), (model.CodiEmpresa, model.NomEmpresa, model.Adreca, model.Nif));
    }
}
