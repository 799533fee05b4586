/*
 * Drives the channel form page through bUnit the way a user would. Each test opens the page with
 * the base class's Obrir, changes inputs, selects and toolbar buttons found by their name
 * attributes, and then checks the rendered markup, the toast text, the navigation address and the
 * rows read back from the database. The private helpers below are the only way the tests read and
 * change fields, so a renamed name attribute breaks every test that uses it. Rows are created
 * through the mediator with AltaAsync before a page is opened, because Obrir waits until the form
 * has loaded its data.
 */
using Bunit;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using MyApp.Canals.Example;
using MyApp.Canals.StdFormPlugin.Data.Requests;
using MyApp.Domain.Entities;
using MyApp.Canals.StdFormPlugin.Pages;
using Microsoft.AspNetCore.Components;

namespace MyApp.Canals.StdFormPlugin.Tests;

/// <summary>What a user does on the form, through the rendered page.</summary>
public class CanalFormViewTests : CanalsTestBase
{
    /// <summary>
    /// Reads the value attribute of the element with that name and gives an empty string when the
    /// attribute is absent, so an unset field compares equal to "".
    /// </summary>
    private static string Valor(IRenderedComponent<CanalFormView> cut, string name) => cut.Find($"[name={name}]").GetAttribute("value") ?? "";
    /// <summary>
    /// Returns the visible text of the chosen option, such as "ES Espanya", not its value; it
    /// throws through the null-forgiving operator when no option carries the select's current
    /// value.
    /// </summary>
    private static string Seleccio(IRenderedComponent<CanalFormView> cut, string name)
    {
        var select = cut.Find($"select[name={name}]");
        var index = select.GetAttribute("value");
        return select.QuerySelector($"option[value='{index}']")!.TextContent;
    }
    /// <summary>
    /// Raises a change event with the raw string, which is how bUnit sets a bound input; numeric
    /// fields such as the code also get text, like "10".
    /// </summary>
    private static void Canvia(IRenderedComponent<CanalFormView> cut, string name, string value) => cut.Find($"[name={name}]").Change(value);
    /// <summary>
    /// Picks an option by its exact visible text and sends that option's value as the change; a
    /// missing or repeated text fails inside Single.
    /// </summary>
    private static void Tria(IRenderedComponent<CanalFormView> cut, string name, string text)
        => cut.Find($"select[name={name}]").Change(cut.FindAll($"select[name={name}] option").Single(o => o.TextContent == text).GetAttribute("value"));
    /// <summary>
    /// A button counts as active when it has no disabled attribute; Find throws if no button of
    /// that name is rendered.
    /// </summary>
    private static bool Actiu(IRenderedComponent<CanalFormView> cut, string button) => !cut.Find($"button[name='{button}']").HasAttribute("disabled");

    [Fact]
    public void Nou_PrefillsFromTheSessionCompany()
    {
        var cut = Obrir("/canal_form/");

        // The expected name differs from the configured session name, so it comes from the seeded
        // company row for code 1 and not from the session setting; SenseEmpresaTests covers a
        // company with no row.
        Assert.Equal("Empresa u", Valor(cut, "nomempresa_textbox"));
        Assert.Equal("Girona", Valor(cut, "poblacio_textbox"));
        Assert.Equal(["", "AD Andorra", "ES Espanya", "FR França"], cut.FindAll("select[name=pais_combobox] option").Select(o => o.TextContent));
        Assert.Equal(["", "1 Transports Costa SL", "2 Embalatges Pla SA"], cut.FindAll("select[name=creditor_combobox] option").Select(o => o.TextContent));
        // In a new form the code is editable and Eliminar is off, because no row exists yet to
        // delete.
        Assert.False(cut.Find("input[name=codi_spinedit]").HasAttribute("readonly"));
        Assert.False(Actiu(cut, "Eliminar"));
    }

    [Fact]
    public void GuardarNou_CreatesTheRowAndMovesToEditMode()
    {
        var cut = Obrir("/canal_form/");
        // Both the code and the class must be set for validation to pass; GuardarSenseClasse shows
        // what happens when the class is missing.
        Canvia(cut, "codi_spinedit", "10");
        Tria(cut, "classeid_combobox", "Client");
        Assert.True(Actiu(cut, "Guardar"));

        cut.Find("button[name=Guardar]").Click();

        // The save runs asynchronously, so the test waits until the code field turns readonly,
        // which is the sign that the form switched to edit mode.
        cut.WaitForAssertion(() => Assert.True(cut.Find("input[name=codi_spinedit]").HasAttribute("readonly")));
        var canal = Canals().Single(c => c.CodiEmpresa == 1);
        Assert.Equal(10, canal.CodiCanal);
        // After the insert the address carries the new row's id, so the page now stands for that
        // row.
        Assert.EndsWith($"/canal_form/{canal.Id}", Navigation.Uri);
        Assert.Equal("Operació realitzada correctament!", cut.Find(".toast").TextContent.Trim());
        // Once saved, the form is clean: Eliminar is enabled and Guardar stays disabled until the
        // next change.
        Assert.True(Actiu(cut, "Eliminar"));
        Assert.False(Actiu(cut, "Guardar"));
    }

    [Fact]
    public void GuardarSenseClasse_ShowsTheErrorsButtonAndTheFlyoutListsTheMessage()
    {
        var cut = Obrir("/canal_form/");
        Canvia(cut, "codi_spinedit", "10");
        // The Errors button is absent before any failed validation.
        Assert.Empty(cut.FindAll("button[name=Errors]"));

        cut.Find("button[name=Guardar]").Click();

        cut.WaitForAssertion(() => Assert.Contains("Registre invàlid, revisa els camps!", cut.Find(".toast").TextContent));
        Assert.Contains("text-bg-danger", cut.Find(".toast").ClassName);
        cut.Find("button[name=Errors]").Click();
        // The flyout opens only on the Errors click and names the missing class field.
        Assert.Contains("Canal Classe", cut.Find(".validation-flyout .validation-message").TextContent);
        // A failed validation writes no row for company 1.
        Assert.DoesNotContain(Canals(), c => c.CodiEmpresa == 1);
    }

    [Fact]
    public async Task Modificar_LoadsTheSelectionsAndSavesTheChange()
    {
        // AltaAsync(7) stores country ES, VAT type 1, creditor 2 and class Client (see NouCanal);
        // the combos must show these as option texts.
        var id = await AltaAsync(7);
        var cut = Obrir($"/canal_form/{id}", id);
        Assert.Equal("ES Espanya", Seleccio(cut, "pais_combobox"));
        Assert.Equal("1 General", Seleccio(cut, "iva_combobox"));
        Assert.Equal("2 Embalatges Pla SA", Seleccio(cut, "creditor_combobox"));
        Assert.Equal("Client", Seleccio(cut, "classeid_combobox"));
        // A freshly loaded row is clean, so Guardar starts disabled.
        Assert.False(Actiu(cut, "Guardar"));

        Canvia(cut, "nomcanal_textbox", "Canal set");
        Assert.True(Actiu(cut, "Guardar"));
        // While there are unsaved edits, Eliminar is disabled.
        Assert.False(Actiu(cut, "Eliminar"));
        cut.Find("button[name=Guardar]").Click();

        cut.WaitForAssertion(() => Assert.True(Actiu(cut, "Eliminar")));
        Assert.Equal("Canal set", Canals().Single(c => c.Id == id).NomCanal);
        Assert.Equal("Operació realitzada correctament!", cut.Find(".toast").TextContent.Trim());
        Assert.False(Actiu(cut, "Guardar"));

        Canvia(cut, "nomcanal_textbox", "Canal vuit");
        // Deletes the row outside the form, so the next save finds nothing to modify.
        await Mediator.Send(new EliminarCanalReq { CodiEmpresa = 1, CodiCanal = 7 });
        cut.Find("button[name=Guardar]").Click();

        // A save against a missing row shows the not-found toast and keeps the typed value and the
        // dirty state, so Guardar stays enabled.
        cut.WaitForAssertion(() => Assert.Equal("Registre no trobat!", cut.Find(".toast").TextContent.Trim()));
        Assert.Equal("Canal vuit", Valor(cut, "nomcanal_textbox"));
        Assert.True(Actiu(cut, "Guardar"));
    }

    [Fact]
    public async Task Clonar_SavesANewRowAndKeepsTheSource()
    {
        var id = await AltaAsync(7);
        // With clone=true the form loads the source row but clears its code to 0 and its id to
        // empty, so saving inserts a new row.
        var cut = Obrir($"/canal_form/{id}?clone=true", id);
        Assert.Equal("0", Valor(cut, "codi_spinedit"));
        Assert.Equal(Guid.Empty, Controller.EditModel.Id);
        Assert.Equal("Canal 7", Valor(cut, "nomcanal_textbox"));

        Canvia(cut, "codi_spinedit", "8");
        cut.Find("button[name=Guardar]").Click();

        // Both rows now exist under company 1 with the same name, and the source keeps its id, so
        // the clone did not overwrite it.
        cut.WaitForAssertion(() => Assert.Equal([7, 8], Canals().Where(c => c.CodiEmpresa == 1).Select(c => c.CodiCanal)));
        Assert.All(Canals().Where(c => c.CodiEmpresa == 1), c => Assert.Equal("Canal 7", c.NomCanal));
        Assert.Equal(id, Canals().Single(c => c.CodiCanal == 7).Id);
    }

    [Fact]
    public async Task Eliminar_AsksThenDeletesTheRow()
    {
        var id = await AltaAsync(7);
        var cut = Obrir($"/canal_form/{id}", id);

        // The first attempt is cancelled with the secondary button: the modal closes and the row
        // stays.
        cut.Find("button[name=Eliminar]").Click();
        cut.Find(".modal .btn-secondary").Click();
        Assert.Empty(cut.FindAll(".modal"));
        Assert.Single(Canals(), c => c.Id == id);

        cut.Find("button[name=Eliminar]").Click();
        Assert.Equal("Vol eliminar aquest registre?", cut.Find(".modal-body").TextContent);
        // Confirming with the primary button deletes the row and returns to the list with
        // reloadSettings=true.
        cut.Find(".modal .btn-primary").Click();

        cut.WaitForAssertion(() => Assert.EndsWith("/canals?reloadSettings=true", Navigation.Uri));
        Assert.DoesNotContain(Canals(), c => c.Id == id);
        Assert.Equal("Operació realitzada correctament!", cut.Find(".toast").TextContent.Trim());
    }

    [Fact]
    public void Tancar_ClosesAtOnceWhenCleanAndAsksWhenDirty()
    {
        var cut = Obrir("/canal_form/");
        // A clean form closes straight to the list, with no question asked.
        cut.Find("button[name=Tancar]").Click();
        Assert.EndsWith("/canals?reloadSettings=true", Navigation.Uri);

        cut = Obrir("/canal_form/");
        // After an edit, Tancar asks first; cancelling keeps both the form and its address.
        Canvia(cut, "nomcanal_textbox", "Canvi");
        cut.Find("button[name=Tancar]").Click();
        Assert.Equal("Hi han canvis sense guardar, està segur que vol sortir?", cut.Find(".modal-body").TextContent);
        cut.Find(".modal .btn-secondary").Click();
        Assert.Empty(cut.FindAll(".modal"));
        Assert.EndsWith("/canal_form/", Navigation.Uri);

        cut.Find("button[name=Tancar]").Click();
        // Confirming discards the edit and leaves for the list.
        cut.Find(".modal .btn-primary").Click();
        Assert.EndsWith("/canals?reloadSettings=true", Navigation.Uri);
    }

    [Fact]
    public async Task FormDespresDUnTancamentBrut_OpensClean()
    {
        var id = await AltaAsync(7);
        var cut = Obrir($"/canal_form/{id}", id);
        Canvia(cut, "nomcanal_textbox", "Canvi");
        cut.Find("button[name=Tancar]").Click();
        cut.Find(".modal .btn-primary").Click();

        // The form opened after a dirty close must show no modal and have both Guardar and
        // Eliminar off, so nothing carries over from the previous form.
        cut = Obrir("/canal_form/");

        Assert.Empty(cut.FindAll(".modal"));
        Assert.False(Actiu(cut, "Guardar"));
        Assert.False(Actiu(cut, "Eliminar"));
    }

    [Fact]
    public void Toolbar_FoldsTheGroupsAndTogglesTheErrorsFlyout()
    {
        var cut = Obrir("/canal_form/");
        // The page renders five layout groups; the toggle hides the group holding
        // nomempresa_textbox while nomcanal_textbox stays visible, and a second click restores it.
        Assert.Equal(5, cut.FindAll(".dx-form-layout-group").Count);
        Assert.NotEmpty(cut.FindAll("input[name=nomempresa_textbox]"));

        cut.Find("button[name='Activar/Desactivar Groups']").Click();
        Assert.Empty(cut.FindAll("input[name=nomempresa_textbox]"));
        Assert.NotEmpty(cut.FindAll("input[name=nomcanal_textbox]"));
        cut.Find("button[name='Activar/Desactivar Groups']").Click();
        Assert.NotEmpty(cut.FindAll("input[name=nomempresa_textbox]"));

        Canvia(cut, "codi_spinedit", "10");
        cut.Find("button[name=Guardar]").Click();
        // A save without a class fails validation and makes Errors appear; WaitForElement covers
        // the async save, and each click on Errors toggles the flyout.
        cut.WaitForElement("button[name=Errors]").Click();
        Assert.NotEmpty(cut.FindAll(".validation-flyout"));
        cut.Find("button[name=Errors]").Click();
        Assert.Empty(cut.FindAll(".validation-flyout"));
    }

    [Fact]
    public async Task Combo_ReloadsItsListWhenItOpens()
    {
        var cut = Obrir("/canal_form/");
        await AltaPaisAsync();
        // A country added after rendering is not listed yet: the count is still the empty option
        // plus the three seeded countries.
        Assert.Equal(4, cut.FindAll("select[name=pais_combobox] option").Count);

        // Focusing the select opens the combo, and that reload is what brings in the new country.
        cut.Find("select[name=pais_combobox]").Focus();

        cut.WaitForAssertion(() => Assert.Contains("IT Itàlia", cut.FindAll("select[name=pais_combobox] option").Select(o => o.TextContent)));
    }

    private async Task AltaPaisAsync()
    {
        // Writes the country through its own context, outside the form, so only a reload of the
        // list can show it.
        using var db = await Services.GetRequiredService<IDbContextFactory<CanalsDbContext>>().CreateDbContextAsync();
        db.Add(new Pais { CodiPais = "IT", NomPais = "Itàlia" });
        await db.SaveChangesAsync();
    }

    [Theory]
    [InlineData("2b7e1c52-4f0a-4d36-9a51-0c2d9e7f8a10", "")]
    [InlineData("2b7e1c52-4f0a-4d36-9a51-0c2d9e7f8a10", "?clone=true")]
    [InlineData("00000000-0000-0000-0000-000000000001", "")]
    public void CanalDAltraEmpresaOInexistent_ClosesTheForm(string id, string query)
    {
        // Obrir's wait also accepts a move to /canals, so it returns here without the form
        // loading; every case, with or without clone, must end at the list with the class data
        // source never set.
        Obrir($"/canal_form/{id}{query}", Guid.Parse(id));

        Assert.EndsWith("/canals?reloadSettings=true", Navigation.Uri);
        Assert.Null(Controller.ClasseTercerEnumDataSource);
    }
}
