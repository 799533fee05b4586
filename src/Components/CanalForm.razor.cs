/*
 * Builds the edit form for a CanalModel by hand with RenderTreeBuilder, drawing every value, label
 * and callback from the inherited Controller. BuildRenderTree emits three siblings: a loading
 * panel that wraps the EditForm, and two confirmation popups. It reaches the rest through nested
 * RenderFragment delegates: EditForm, toolbar, validation flyout, form layout, one tab page, five
 * groups and their items. Editors read EditModel through lambdas evaluated at render time and
 * write back through EventCallbacks whose receiver is this component, so edits land directly in
 * the controller's model. Nothing renders until Controller and its EditModel exist, and the nested
 * builders rely on that guard.
 */
using Microsoft.AspNetCore.Components.Forms;
using System.Linq.Expressions;
using Blazored.FluentValidation;
using DevExpress.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MyApp.Application.Features.CreditorFeatures.Projections;
using MyApp.Application.Features.PaisFeatures.Projections;
using MyApp.Application.Features.TipusIvaFeatures.Projections;
using MyApp.BlazorComponents;
using MyApp.BlazorComponents.DialogsWindows;
using MyApp.BlazorComponents.Navigation;
using MyApp.Common.Enums;

namespace MyApp.Canals.StdFormPlugin.Components;

/// <summary>
/// Controller comes from CanalFormBase, and every helper below dereferences it and its EditModel
/// without a null check.
/// </summary>
public class CanalForm: CanalFormBase
{
    /// <summary>
    /// Renders nothing while Controller or its EditModel is null. Once both exist, the loading
    /// panel and both popups are emitted on every render, and the controller's flags decide whether
    /// the popups are visible.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Controller is not null && Controller.EditModel is not null)
        {
            // Sequence numbers here and in every builder are fixed literals tied to their source
            // position, which Blazor's diffing uses to match frames between renders. Helpers
            // restart at 0 only inside their own region.
            builder.OpenComponent<DxLoadingPanel>(0);
            builder.AddComponentParameter(1, "Visible", Controller.IsLoadingForm);
            builder.AddComponentParameter(2, "Text", Controller.BuscarTrad("Carregant"));
            builder.AddComponentParameter(3, "CssClass", "w-100 h-75");
            builder.AddComponentParameter(4, "IsContentVisible", false);
            // The whole EditForm is passed as the panel's ChildContent, so the form renders inside
            // the loading panel.
            builder.AddAttribute(5, "ChildContent", (RenderFragment)BuildEditForm);
            builder.CloseComponent();

            // The two popups are siblings of the loading panel rather than part of the EditForm,
            // so form validation does not touch them. Each routes its yes/no answer to the
            // controller through bool callbacks.
            builder.OpenComponent<AdsMessagePopup>(6);
            builder.AddComponentParameter(7, "Visible", Controller.GetTancarPopupVisible());
            builder.AddComponentParameter(8, "HeaderText", Controller.BuscarTrad("Tancar"));
            builder.AddComponentParameter(9, "BodyText", Controller.BuscarTrad("Hi han canvis sense guardar, està segur que vol sortir?"));
            builder.AddComponentParameter(10, "PrimaryText", Controller.BuscarTrad("Si"));
            builder.AddComponentParameter(11, "SecondaryText", Controller.BuscarTrad("No"));
            // Creating the callback with this as receiver dispatches the popup's answer through
            // this component before it reaches the controller.
            builder.AddComponentParameter(12, "OnClickPrimary", EventCallback.Factory.Create<bool>(this, Controller.OnAcceptTancarAsync));
            builder.AddComponentParameter(13, "OnClickSecondary", EventCallback.Factory.Create<bool>(this, Controller.OnRejectTancarAsync));
            builder.CloseComponent();

            builder.OpenComponent<AdsDeleteMessagePopup>(14);
            builder.AddComponentParameter(15, "Visible", Controller.MostrarEliminarModelPopupVisible);
            builder.AddComponentParameter(16, "HeaderText", Controller.BuscarTrad("Eliminar"));
            builder.AddComponentParameter(17, "BodyText", Controller.BuscarTrad("Vol eliminar aquest registre?"));
            builder.AddComponentParameter(18, "PrimaryText", Controller.BuscarTrad("Si"));
            builder.AddComponentParameter(19, "SecondaryText", Controller.BuscarTrad("No"));
            builder.AddComponentParameter(20, "OnClickPrimary", EventCallback.Factory.Create<bool>(this, Controller.OnAcceptEliminarModelAsync));
            builder.AddComponentParameter(21, "OnClickSecondary", EventCallback.Factory.Create<bool>(this, Controller.OnRejectEliminarModelAsync));
            builder.CloseComponent();
        }
    }

    /// <summary>
    /// Binds an EditForm to EditModel. The EditForm supplies the EditContext that the validator and
    /// the ValidationSummary below depend on, so both must stay inside it.
    /// </summary>
    private void BuildEditForm(RenderTreeBuilder builder)
    {
        builder.OpenComponent<EditForm>(0);
        builder.AddComponentParameter(1, "name", "canal_form");
        builder.AddComponentParameter(2, "Model", Controller.EditModel);
        // Both submit handlers take no argument; the factory wraps them so the EditContext the
        // form passes is dropped.
        builder.AddComponentParameter(3, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, Controller.HandleValidSubmitAsync));
        builder.AddComponentParameter(4, "OnInvalidSubmit", EventCallback.Factory.Create<EditContext>(this, Controller.HandleInvalidSubmitAsync));
        // The EditContext argument is ignored; the content reaches the model through
        // Controller.EditModel instead.
        builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(_ => BuildFormContent));
        builder.CloseComponent();
    }

    /// <summary>
    /// Lays out the page toolbar, the validation flyout and the form layout in that order. The
    /// toolbar sits inside the EditForm, which the Guardar item's SubmitFormOnClick relies on to
    /// submit this form.
    /// </summary>
    private void BuildFormContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AdsPageToolbar>(0);
        builder.AddComponentParameter(1, "Title", Controller.SetejaToolbarTitle());
        builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildToolbarItems);
        builder.CloseComponent();

        builder.OpenComponent<ValidationFlyout>(3);
        builder.AddComponentParameter(4, "IsOpen", Controller.IsValidationFlyoutOpen);
        builder.AddComponentParameter(5, "FlyoutIsClosed", EventCallback.Factory.Create(this, Controller.TancarValidationFlyout));
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(summary =>
        {
            // ValidationSummary lists the messages held by the enclosing EditContext, so the
            // flyout shows whatever the FluentValidation validator recorded there.
            summary.OpenComponent<Microsoft.AspNetCore.Components.Forms.ValidationSummary>(0);
            summary.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<DxFormLayout>(7);
        builder.AddComponentParameter(8, "CaptionPosition", CaptionPosition.Horizontal);
        builder.AddComponentParameter(9, "CssClass", "w-100");
        builder.AddAttribute(10, "ChildContent", (RenderFragment)BuildFormLayout);
        builder.CloseComponent();
    }

    /// <summary>
    /// On tab 0 shows the groups toggle, Errors, Guardar, Eliminar and Tancar; on any other tab
    /// only Tancar. The choice is remade on every render from Controller.ActiveTabIndex.
    /// </summary>
    private void BuildToolbarItems(RenderTreeBuilder builder)
    {
        if (Controller.ActiveTabIndex == 0)
        {
            builder.OpenComponent<DxToolbarItem>(0);
            builder.AddComponentParameter(1, "BeginGroup", true);
            builder.AddComponentParameter(2, "Name", "Activar/Desactivar Groups");
            builder.AddComponentParameter(3, "IconCssClass", "tb-icon fa-solid fa-eye");
            builder.AddComponentParameter(4, "Tooltip", Controller.BuscarTrad("Activar/Desactivar grups"));
            builder.AddComponentParameter(5, "AdaptiveText", Controller.BuscarTrad("A/D grups"));
            builder.AddComponentParameter(6, "Alignment", ToolbarItemAlignment.Default);
            builder.AddComponentParameter(7, "Click", EventCallback.Factory.Create<ToolbarItemClickEventArgs>(this, Controller.CanviarEstatGroups));
            builder.CloseComponent();

            builder.OpenComponent<DxToolbarItem>(8);
            builder.AddComponentParameter(9, "Id", "ValidationFlyoutTarget");
            builder.AddComponentParameter(10, "BeginGroup", true);
            builder.AddComponentParameter(11, "Name", "Errors");
            builder.AddComponentParameter(12, "IconCssClass", "tb-icon fa-solid fa-circle-exclamation");
            builder.AddComponentParameter(13, "Tooltip", Controller.BuscarTrad("Errors"));
            builder.AddComponentParameter(14, "AdaptiveText", Controller.BuscarTrad("Errors"));
            builder.AddComponentParameter(15, "Alignment", ToolbarItemAlignment.Right);
            // The Errors button's click goes to CanviarEstatValidationFlyout, while the flyout's
            // IsOpen reads IsValidationFlyoutOpen from the controller.
            builder.AddComponentParameter(16, "Click", EventCallback.Factory.Create<ToolbarItemClickEventArgs>(this, Controller.CanviarEstatValidationFlyout));
            builder.AddComponentParameter(17, "RenderStyle", ButtonRenderStyle.Danger);
            builder.AddComponentParameter(18, "RenderStyleMode", ToolbarItemRenderStyleMode.Outline);
            // The Errors button appears only while IsValidationFlyoutButtonVisible is true.
            builder.AddComponentParameter(19, "Visible", Controller.IsValidationFlyoutButtonVisible);
            builder.CloseComponent();

            builder.OpenComponent<DxToolbarItem>(20);
            builder.AddComponentParameter(21, "BeginGroup", true);
            builder.AddComponentParameter(22, "Name", "Guardar");
            builder.AddComponentParameter(23, "Text", Controller.BuscarTrad("Guardar"));
            builder.AddComponentParameter(24, "RenderStyle", ButtonRenderStyle.Success);
            builder.AddComponentParameter(25, "AdaptiveText", Controller.BuscarTrad("Guardar"));
            builder.AddComponentParameter(26, "Alignment", ToolbarItemAlignment.Right);
            // GetCanSave decides whether Guardar is enabled on each render.
            builder.AddComponentParameter(27, "Enabled", Controller.GetCanSave());
            // Guardar has no Click handler: SubmitFormOnClick submits the enclosing EditForm,
            // which then calls HandleValidSubmitAsync or HandleInvalidSubmitAsync depending on
            // validation.
            builder.AddComponentParameter(28, "SubmitFormOnClick", true);
            builder.CloseComponent();

            builder.OpenComponent<DxToolbarItem>(29);
            builder.AddComponentParameter(30, "BeginGroup", true);
            builder.AddComponentParameter(31, "Name", "Eliminar");
            builder.AddComponentParameter(32, "Text", Controller.BuscarTrad("Eliminar"));
            builder.AddComponentParameter(33, "RenderStyle", ButtonRenderStyle.Danger);
            builder.AddComponentParameter(34, "AdaptiveText", Controller.BuscarTrad("Eliminar"));
            builder.AddComponentParameter(35, "Alignment", ToolbarItemAlignment.Right);
            builder.AddComponentParameter(36, "Enabled", Controller.IsEliminarModelButtonEnabled);
            // Eliminar only calls EliminarModelAsync. The delete popup in BuildRenderTree shows
            // while MostrarEliminarModelPopupVisible is true.
            builder.AddComponentParameter(37, "Click", EventCallback.Factory.Create<ToolbarItemClickEventArgs>(this, Controller.EliminarModelAsync));
            builder.CloseComponent();

            // The two Tancar calls use different sequence values, 38 and 39, so each branch's
            // frames stay distinct and switching tabs does not diff one branch's item against the
            // other's.
            AddTancarItem(builder, 38);
        }
        else
        {
            AddTancarItem(builder, 39);
        }
    }

    /// <summary>
    /// Wraps the Tancar item in a region so its inner sequence numbers can start at 0 without
    /// clashing with the caller's. AddExpandableGroup, AddItem and AddSpacer use the same pattern.
    /// </summary>
    private void AddTancarItem(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<DxToolbarItem>(0);
        builder.AddComponentParameter(1, "BeginGroup", true);
        builder.AddComponentParameter(2, "Name", "Tancar");
        builder.AddComponentParameter(3, "Text", Controller.BuscarTrad("Tancar"));
        builder.AddComponentParameter(4, "RenderStyle", ButtonRenderStyle.Secondary);
        builder.AddComponentParameter(5, "AdaptiveText", Controller.BuscarTrad("Tancar"));
        builder.AddComponentParameter(6, "Alignment", ToolbarItemAlignment.Right);
        builder.AddComponentParameter(7, "Click", EventCallback.Factory.Create<ToolbarItemClickEventArgs>(this, Controller.TancarFormAsync));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void BuildFormLayout(RenderTreeBuilder builder)
    {
        // Placed inside the EditForm so it picks up the cascaded EditContext. With
        // DisableAssemblyScanning true, Blazored.FluentValidation does not search assemblies for a
        // validator such as CanalValidateRules, so the validator has to reach it another way, such
        // as dependency injection.
        builder.OpenComponent<FluentValidationValidator>(0);
        builder.AddComponentParameter(1, "DisableAssemblyScanning", true);
        builder.CloseComponent();

        builder.OpenComponent<DxFormLayoutTabPages>(2);
        // OnDemand renders a tab's content only once that tab is shown.
        builder.AddComponentParameter(3, "RenderMode", TabsRenderMode.OnDemand);
        builder.AddComponentParameter(4, "ActiveTabIndex", Controller.ActiveTabIndex);
        // Writing the new index back keeps Controller.ActiveTabIndex current, and
        // BuildToolbarItems reads it to choose its items.
        builder.AddComponentParameter(5, "ActiveTabIndexChanged", EventCallback.Factory.Create<int>(this, index => Controller.ActiveTabIndex = index));
        builder.AddAttribute(6, "ChildContent", (RenderFragment)BuildTabPage);
        builder.CloseComponent();
    }

    private void BuildTabPage(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DxFormLayoutTabPage>(0);
        builder.AddComponentParameter(1, "Caption", Controller.BuscarTrad("Formulari"));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildGroups);
        builder.CloseComponent();
    }

    /// <summary>
    /// General spans 12 columns and sets no expand options. The four other groups span 6 columns
    /// each, so two fit side by side in the 12 columns, and their expanded state follows
    /// Controller.ExpandGroups.
    /// </summary>
    private void BuildGroups(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DxFormLayoutGroup>(0);
        builder.AddComponentParameter(1, "ColSpanMd", 12);
        builder.AddAttribute(2, "HeaderTemplate", GroupHeader("General"));
        builder.AddAttribute(3, "Items", (RenderFragment)BuildGeneralItems);
        builder.CloseComponent();

        AddExpandableGroup(builder, 4, "Dades empresa per canal", BuildEmpresaItems);
        AddExpandableGroup(builder, 5, "Dades models AEAT - DECLARANT", BuildAeatItems);
        AddExpandableGroup(builder, 6, "Llistats factura", BuildFacturesItems);
        AddExpandableGroup(builder, 7, "E-Factura", BuildEfacturaItems);
    }

    /// <summary>
    /// Caption is left empty and the visible header comes from HeaderTemplate. Expanded is read
    /// from Controller.ExpandGroups on every render, so that single flag drives all four groups at
    /// once.
    /// </summary>
    private void AddExpandableGroup(RenderTreeBuilder builder, int sequence, string title, RenderFragment items)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<DxFormLayoutGroup>(0);
        builder.AddComponentParameter(1, "ColSpanMd", 6);
        builder.AddComponentParameter(2, "Caption", "");
        builder.AddComponentParameter(3, "ExpandButtonDisplayMode", GroupExpandButtonDisplayMode.Always);
        builder.AddComponentParameter(4, "AnimationType", LayoutAnimationType.Fade);
        builder.AddComponentParameter(5, "Expanded", Controller.ExpandGroups);
        builder.AddAttribute(6, "HeaderTemplate", GroupHeader(title));
        builder.AddAttribute(7, "Items", items);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Returns a header template that ignores the group info it receives and renders the translated
    /// title in an em element inside a padded div with a bottom border.
    /// </summary>
    private RenderFragment<IFormLayoutGroupInfo> GroupHeader(string title) => _ => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "p-2 border-bottom");
        builder.OpenElement(2, "em");
        builder.AddContent(3, Controller.BuscarTrad(title));
        builder.CloseElement();
        builder.CloseElement();
    };

    /// <summary>
    /// Spans fill exactly one 12-column row: Codi 1 + Nom 3 + spacer 2 + Iva ports 2 + spacer 1 +
    /// Cred. autofact. 3 = 12. Both combo boxes pass withReadOnly true, so they follow the form's
    /// read-only state.
    /// </summary>
    private void BuildGeneralItems(RenderTreeBuilder builder)
    {
        AddItem(builder, 0, "Codi", 1, BuildCodiSpinEdit);
        AddItem(builder, 1, "Nom", 3, TextBox("nomcanal_textbox", () => Controller.EditModel.NomCanal, value => Controller.EditModel.NomCanal = value, () => Controller.EditModel.NomCanal));
        AddSpacer(builder, 2, 2);
        AddItem(builder, 3, "Iva ports", 2, ComboBox<TipusIvaMinimalRes>("iva_combobox", () => Controller.TipusIvasDataSource,
            value => Controller.OnDropDownTipusIvaVisibleChangedAsync(value), true,
            () => Controller.EditModel.TipusIva, value => Controller.EditModel.TipusIva = value, () => Controller.EditModel.TipusIva,
            ListColumns("CodiTipusIva", "NomIva")));
        AddSpacer(builder, 4, 1);
        AddItem(builder, 5, "Cred. autofact.", 3, ComboBox<CreditorMinimalRes>("creditor_combobox", () => Controller.CreditorsDataSource,
            value => Controller.OnDropDownCreditorVisibleChangedAsync(value), true,
            () => Controller.EditModel.Creditor, value => Controller.EditModel.Creditor = value, () => Controller.EditModel.Creditor,
            ListColumns("CodiCreditor", "NomFiscal")));
    }

    /// <summary>
    /// Nom 5 + spacer 2 + Activitat 5 make the first 12; every later item spans 4, three per 12.
    /// País passes withReadOnly false, so its ReadOnly parameter is never set and it does not
    /// follow GetIsFormReadOnly. Classe id uses its own builder.
    /// </summary>
    private void BuildEmpresaItems(RenderTreeBuilder builder)
    {
        AddItem(builder, 0, "Nom", 5, TextBox("nomempresa_textbox", () => Controller.EditModel.NomEmpresa, value => Controller.EditModel.NomEmpresa = value, () => Controller.EditModel.NomEmpresa));
        AddSpacer(builder, 1, 2);
        AddItem(builder, 2, "Activitat", 5, TextBox("activitat_textbox", () => Controller.EditModel.Activitat, value => Controller.EditModel.Activitat = value, () => Controller.EditModel.Activitat));
        AddItem(builder, 3, "Adreça", 4, TextBox("adreca_textbox", () => Controller.EditModel.Adreca, value => Controller.EditModel.Adreca = value, () => Controller.EditModel.Adreca));
        AddItem(builder, 4, "País", 4, ComboBox<PaisMinimalRes>("pais_combobox", () => Controller.PaisosDataSource,
            value => Controller.OnDropDownPaisVisibleChangedAsync(value), false,
            () => Controller.EditModel.Pais, value => Controller.EditModel.Pais = value, () => Controller.EditModel.Pais,
            ListColumns("CodiPais", "NomPais")));
        AddItem(builder, 5, "Codi postal", 4, TextBox("codipostal_textbox", () => Controller.EditModel.CodiPostal, value => Controller.EditModel.CodiPostal = value, () => Controller.EditModel.CodiPostal));
        AddItem(builder, 6, "Població", 4, TextBox("poblacio_textbox", () => Controller.EditModel.Poblacio, value => Controller.EditModel.Poblacio = value, () => Controller.EditModel.Poblacio));
        AddItem(builder, 7, "Provincia", 4, TextBox("provincia_textbox", () => Controller.EditModel.Provincia, value => Controller.EditModel.Provincia = value, () => Controller.EditModel.Provincia));
        AddItem(builder, 8, "Classe id", 4, BuildClasseComboBox);
        AddItem(builder, 9, "Nif / Dni", 4, TextBox("nif_textbox", () => Controller.EditModel.Nif, value => Controller.EditModel.Nif = value, () => Controller.EditModel.Nif));
        AddItem(builder, 10, "Telèfon", 4, TextBox("telefon_textbox", () => Controller.EditModel.Telefon, value => Controller.EditModel.Telefon = value, () => Controller.EditModel.Telefon));
        AddItem(builder, 11, "Fax", 4, TextBox("fax_textbox", () => Controller.EditModel.Fax, value => Controller.EditModel.Fax = value, () => Controller.EditModel.Fax));
    }

    /// <summary>
    /// Spans group into twelves: Nif 2 + name 6 + spacer 4, then Nif representant 2 + contact 6 +
    /// spacer 1 + telephone 3, then Ruta alone at 12.
    /// </summary>
    private void BuildAeatItems(RenderTreeBuilder builder)
    {
        AddItem(builder, 0, "Nif", 2, TextBox("aeatnif_textbox", () => Controller.EditModel.AeatNif, value => Controller.EditModel.AeatNif = value, () => Controller.EditModel.AeatNif));
        AddItem(builder, 1, "Cognoms i nom, denominació o raó social", 6, TextBox("aeatno,_textbox", () => Controller.EditModel.AeatNomEmpresa, value => Controller.EditModel.AeatNomEmpresa = value, () => Controller.EditModel.AeatNomEmpresa));
        AddSpacer(builder, 2, 4);
        AddItem(builder, 3, "Nif representant legal", 2, TextBox("aeatnifrep_textbox", () => Controller.EditModel.AeatNifRepresentant, value => Controller.EditModel.AeatNifRepresentant = value, () => Controller.EditModel.AeatNifRepresentant));
        AddItem(builder, 4, "Cognoms i no´m de la persona amb qui relacionar-se", 6, TextBox("aeatpcont_textbox", () => Controller.EditModel.AeatPersonaContacte, value => Controller.EditModel.AeatPersonaContacte = value, () => Controller.EditModel.AeatPersonaContacte));
        AddSpacer(builder, 5, 1);
        AddItem(builder, 6, "Telèf. contacte", 3, BuildAeatTelefonInput);
        AddItem(builder, 7, "Ruta", 12, TextBox("aeatrutadir_textbox", () => Controller.EditModel.AeatRutaDirectori, value => Controller.EditModel.AeatRutaDirectori = value, () => Controller.EditModel.AeatRutaDirectori));
    }

    /// <summary>
    /// Logo takes all 12 columns; the two memos then share 12 at 6 + 6.
    /// </summary>
    private void BuildFacturesItems(RenderTreeBuilder builder)
    {
        AddItem(builder, 0, "Logo", 12, TextBox("factlogo_textbox", () => Controller.EditModel.FacturesLogo, value => Controller.EditModel.FacturesLogo = value, () => Controller.EditModel.FacturesLogo));
        AddItem(builder, 1, "Text peu factura", 6, Memo("factextpeu_memo", () => Controller.EditModel.FacturesTextPeu, value => Controller.EditModel.FacturesTextPeu = value, () => Controller.EditModel.FacturesTextPeu));
        AddItem(builder, 2, "Text registre mercantil", 6, Memo("factextreg_memo", () => Controller.EditModel.FacturesTextRegistre, value => Controller.EditModel.FacturesTextRegistre = value, () => Controller.EditModel.FacturesTextRegistre));
    }

    /// <summary>
    /// Spans group into twelves: Signar 2 + Certificat 10, then Contrasenya 4 + spacer 8, then the
    /// three name fields at 4 each.
    /// </summary>
    private void BuildEfacturaItems(RenderTreeBuilder builder)
    {
        AddItem(builder, 0, "Signar E-Factura", 2, BuildEfacFirmaCheckBox);
        AddItem(builder, 1, "Certificat", 10, TextBox("efaccert_textbox", () => Controller.EditModel.Certificat, value => Controller.EditModel.Certificat = value, () => Controller.EditModel.Certificat));
        AddItem(builder, 2, "Contrasenya", 4, TextBox("efacpwd_textbox", () => Controller.EditModel.ContrasenyaCertificat, value => Controller.EditModel.ContrasenyaCertificat = value, () => Controller.EditModel.ContrasenyaCertificat));
        AddSpacer(builder, 3, 8);
        AddItem(builder, 4, "Nom", 4, TextBox("efacnom_textbox", () => Controller.EditModel.EfacNom, value => Controller.EditModel.EfacNom = value, () => Controller.EditModel.EfacNom));
        AddItem(builder, 5, "Cognom 1", 4, TextBox("efaccog1_textbox", () => Controller.EditModel.EfacCognom1, value => Controller.EditModel.EfacCognom1 = value, () => Controller.EditModel.EfacCognom1));
        AddItem(builder, 6, "Cognom 2", 4, TextBox("efaccog2_textbox", () => Controller.EditModel.EfacCognom2, value => Controller.EditModel.EfacCognom2 = value, () => Controller.EditModel.EfacCognom2));
    }

    /// <summary>
    /// The region lets every call restart sequence numbers at 0, while the caller's sequence
    /// argument keeps the items apart. Callers pass a different literal for each call, as the
    /// builders do with 0, 1, 2 and so on. The caption is translated through BuscarTrad, and the
    /// item's context parameter is ignored.
    /// </summary>
    private void AddItem(RenderTreeBuilder builder, int sequence, string caption, int colSpan, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<AdsFormLayoutItem>(0);
        builder.AddComponentParameter(1, "Caption", Controller.BuscarTrad(caption));
        builder.AddComponentParameter(2, "ColSpanMd", colSpan);
        builder.AddAttribute(3, "ChildContent", (RenderFragment<object>)(_ => content));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Adds an item with no caption or content that only takes up colSpan columns, padding the
    /// group so the spans add to 12.
    /// </summary>
    private void AddSpacer(RenderTreeBuilder builder, int sequence, int colSpan)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<AdsFormLayoutItem>(0);
        builder.AddComponentParameter(1, "ColSpanMd", colSpan);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The getter, setter and expression are lambdas, so the model is read when the fragment
    /// renders rather than when TextBox is called, and each render shows the current EditModel
    /// value. TextExpression points at the same property, the usual way a bound Blazor editor
    /// identifies its field for validation messages.
    /// </summary>
    private RenderFragment TextBox(string name, Func<string?> getText, Action<string?> setText, Expression<Func<string?>> textExpression) => builder =>
    {
        builder.OpenComponent<AdsTextBox>(0);
        builder.AddComponentParameter(1, "name", name);
        builder.AddComponentParameter(2, "ReadOnly", Controller.GetIsFormReadOnly());
        builder.AddComponentParameter(3, "Text", getText());
        builder.AddComponentParameter(4, "TextChanged", EventCallback.Factory.Create<string?>(this, setText));
        builder.AddComponentParameter(5, "TextExpression", textExpression);
        builder.CloseComponent();
    };

    /// <summary>
    /// Uses the same binding as TextBox, but renders a fixed four-row memo that cannot be resized.
    /// </summary>
    private RenderFragment Memo(string name, Func<string?> getText, Action<string?> setText, Expression<Func<string?>> textExpression) => builder =>
    {
        builder.OpenComponent<AdsMemo>(0);
        builder.AddComponentParameter(1, "name", name);
        builder.AddComponentParameter(2, "ResizeMode", MemoResizeMode.Disabled);
        builder.AddComponentParameter(3, "Rows", 4);
        builder.AddComponentParameter(4, "ReadOnly", Controller.GetIsFormReadOnly());
        builder.AddComponentParameter(5, "Text", getText());
        builder.AddComponentParameter(6, "TextChanged", EventCallback.Factory.Create<string?>(this, setText));
        builder.AddComponentParameter(7, "TextExpression", textExpression);
        builder.CloseComponent();
    };

    /// <summary>
    /// T serves as both the data item type and the value type. getData is called at render time,
    /// and DropDownVisibleChanged forwards the open or closed flag to the controller. ReadOnly is
    /// emitted only when withReadOnly is true; otherwise sequence 5 is simply skipped, which is
    /// allowed because sequence numbers only need to increase.
    /// </summary>
    private RenderFragment ComboBox<T>(string name, Func<object?> getData, Func<bool, Task> onDropDownVisibleChanged, bool withReadOnly,
        Func<T?> getValue, Action<T?> setValue, Expression<Func<T?>> valueExpression, RenderFragment columns) => builder =>
    {
        builder.OpenComponent<AdsComboBox<T, T>>(0);
        builder.AddComponentParameter(1, "name", name);
        builder.AddComponentParameter(2, "Data", getData());
        builder.AddComponentParameter(3, "DropDownVisibleChanged", EventCallback.Factory.Create<bool>(this, onDropDownVisibleChanged));
        // The format has two placeholders, one for each of the two columns ListColumns adds.
        builder.AddComponentParameter(4, "EditFormat", "{0} {1}");
        if (withReadOnly)
        {
            builder.AddComponentParameter(5, "ReadOnly", Controller.GetIsFormReadOnly());
        }
        builder.AddComponentParameter(6, "Value", getValue());
        builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<T?>(this, setValue));
        builder.AddComponentParameter(8, "ValueExpression", valueExpression);
        builder.AddAttribute(9, "ChildContent", columns);
        builder.CloseComponent();
    };

    /// <summary>
    /// Builds the two drop-down columns shared by every ComboBox call: the code field at 15px
    /// captioned Codi, and the name field at 50px captioned Descripció, both captions translated.
    /// </summary>
    private RenderFragment ListColumns(string codeField, string nameField) => builder =>
    {
        builder.OpenComponent<DxListEditorColumn>(0);
        builder.AddComponentParameter(1, "FieldName", codeField);
        builder.AddComponentParameter(2, "Caption", Controller.BuscarTrad("Codi"));
        builder.AddComponentParameter(3, "Width", "15px");
        builder.CloseComponent();

        builder.OpenComponent<DxListEditorColumn>(4);
        builder.AddComponentParameter(5, "FieldName", nameField);
        builder.AddComponentParameter(6, "Caption", Controller.BuscarTrad("Descripció"));
        builder.AddComponentParameter(7, "Width", "50px");
        builder.CloseComponent();
    };

    /// <summary>
    /// ReadOnly comes from GetIsCodiReadOnly rather than GetIsFormReadOnly, so the code can be
    /// locked independently of the other fields. BoundedMode true limits entered values to the
    /// editor's minimum and maximum.
    /// </summary>
    private void BuildCodiSpinEdit(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AdsSpinEdit<int>>(0);
        builder.AddComponentParameter(1, "name", "codi_spinedit");
        builder.AddComponentParameter(2, "SpinButtonsShowMode", SpinButtonsShowMode.OnTouchScreen);
        builder.AddComponentParameter(3, "BoundedMode", true);
        builder.AddComponentParameter(4, "ReadOnly", Controller.GetIsCodiReadOnly());
        builder.AddComponentParameter(5, "Value", Controller.EditModel.CodiCanal);
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<int>(this, value => Controller.EditModel.CodiCanal = value));
        builder.AddComponentParameter(7, "ValueExpression", (Expression<Func<int>>)(() => Controller.EditModel.CodiCanal));
        builder.CloseComponent();
    }

    /// <summary>
    /// Unlike ComboBox, this shows items by their DisplayText property instead of list columns and
    /// sets no ReadOnly parameter. Its value, CanalClasse, is the field CanalValidateRules requires
    /// whenever CodiCanal is not 0.
    /// </summary>
    private void BuildClasseComboBox(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AdsComboBox<ClasseTercerTypeWrapper, ClasseTercerTypeWrapper>>(0);
        builder.AddComponentParameter(1, "name", "classeid_combobox");
        builder.AddComponentParameter(2, "Data", Controller.ClasseTercerEnumDataSource);
        builder.AddComponentParameter(3, "TextFieldName", "DisplayText");
        builder.AddComponentParameter(4, "DropDownVisibleChanged", EventCallback.Factory.Create<bool>(this, value => Controller.OnDropDownClasseVisibleChangedAsync(value)));
        builder.AddComponentParameter(5, "Value", Controller.EditModel.CanalClasse);
        builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<ClasseTercerTypeWrapper>(this, value => Controller.EditModel.CanalClasse = value));
        builder.AddComponentParameter(7, "ValueExpression", (Expression<Func<ClasseTercerTypeWrapper>>)(() => Controller.EditModel.CanalClasse));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses a mask of nine 0 positions, and ReadOnly follows the form like the text boxes.
    /// </summary>
    private void BuildAeatTelefonInput(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AdsMaskedInput<string>>(0);
        builder.AddComponentParameter(1, "name", "aeattelef_textbox");
        builder.AddComponentParameter(2, "Mask", "000000000");
        builder.AddComponentParameter(3, "ReadOnly", Controller.GetIsFormReadOnly());
        builder.AddComponentParameter(4, "Value", Controller.EditModel.AeatTelefon);
        builder.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<string?>(this, value => Controller.EditModel.AeatTelefon = value));
        builder.AddComponentParameter(6, "ValueExpression", (Expression<Func<string?>>)(() => Controller.EditModel.AeatTelefon));
        builder.CloseComponent();
    }

    /// <summary>
    /// Binds EfacFirma through Checked, CheckedChanged and CheckedExpression, the checkbox
    /// counterparts of the Value, ValueChanged and ValueExpression trios used elsewhere.
    /// </summary>
    private void BuildEfacFirmaCheckBox(RenderTreeBuilder builder)
    {
        builder.OpenComponent<AdsCheckBox<bool>>(0);
        builder.AddComponentParameter(1, "name", "efacsignar_checkbox");
        builder.AddComponentParameter(2, "ReadOnly", Controller.GetIsFormReadOnly());
        builder.AddComponentParameter(3, "Checked", Controller.EditModel.EfacFirma);
        builder.AddComponentParameter(4, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Controller.EditModel.EfacFirma = value));
        builder.AddComponentParameter(5, "CheckedExpression", (Expression<Func<bool>>)(() => Controller.EditModel.EfacFirma));
        builder.CloseComponent();
    }
}
