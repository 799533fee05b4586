// Plain stand-in for the host shell's MyApp.BlazorServer.Abstractions: the form controller contracts.
using MyApp.CompositionRoot.Pages.Canals;

namespace MyApp.BlazorServer.Abstractions.ViewControllers;

public interface IBaseFormController<TModel, TRoot>
{
    TModel EditModel { get; set; }
    TRoot RootModel { get; set; }
    Task HandleValidSubmitAsync();
    Task HandleInvalidSubmitAsync();
}

/// <summary>Form state, toolbar, validation flyout and closing.</summary>
public interface IGuardarFormController
{
    bool IsLoadingForm { get; }
    int ActiveTabIndex { get; set; }
    bool ExpandGroups { get; }
    bool IsValidationFlyoutOpen { get; }
    bool IsValidationFlyoutButtonVisible { get; }
    string BuscarTrad(string trad);
    bool GetIsFormReadOnly();
    bool GetCanSave();
    bool GetTancarPopupVisible();
    void CanviarEstatGroups();
    void CanviarEstatValidationFlyout();
    void TancarValidationFlyout();
    Task TancarFormAsync();
    Task OnAcceptTancarAsync();
    Task OnRejectTancarAsync();
}

public interface IEliminarFormController
{
    bool IsEliminarModelButtonEnabled { get; }
    bool MostrarEliminarModelPopupVisible { get; }
    Task EliminarModelAsync();
    Task OnAcceptEliminarModelAsync();
    Task OnRejectEliminarModelAsync();
}

/// <summary>Host controller base: keeps its id, route name, container page and models.</summary>
public abstract class ControllerBase<TModel, TRoot>
{
    protected ControllerBase() { }

    protected ControllerBase(string id, string routeName, CanalContainerPageBase containerPage)
    {
        Id = id;
        RouteName = routeName;
        ContainerPage = containerPage;
    }

    public string Id { get; } = string.Empty;
    public string RouteName { get; } = string.Empty;
    public CanalContainerPageBase? ContainerPage { get; }
    public TModel EditModel { get; set; } = default!;
    public TRoot RootModel { get; set; } = default!;

    /// <summary>The host's submit hooks; nothing more to do here.</summary>
    protected Task OnValidSubmitAsync() => Task.CompletedTask;
    protected Task OnInvalidSubmitAsync() => Task.CompletedTask;
}
