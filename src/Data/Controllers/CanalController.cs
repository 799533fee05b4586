/*
 * Form controller for CanalModel that leaves its behavior to ControllerBase. The page constructor
 * gives each instance a distinct id by joining the tab label with a new GUID, and both submit
 * handlers just await the base's valid and invalid submit methods.
 */
using MyApp.BlazorServer.Abstractions.ViewControllers;
using MyApp.Canals.StdFormPlugin.Data.Models;
using MyApp.Common.Enums;
using MyApp.CompositionRoot.Pages.Canals;
using MyApp.CompositionRoot.Pages.Canals.StdFormPlugin;

namespace MyApp.Canals.StdFormPlugin.Data.Controllers;

public class CanalController : ControllerBase<CanalModel, CanalRootModel>, IBaseFormController<CanalModel, CanalRootModel>
{
    public CanalController(CanalContainerPageBase containerPage) : base($"{CanalPluginRouteInfo.CanalDataController_TabLabel}_{System.Guid.NewGuid()}", CanalRouteInfo.CanalsColumnsSelector_RouteName, containerPage)
    {
    }

    public CanalController() : base()
    {
    }
    public async Task HandleValidSubmitAsync()
    {
        await base.OnValidSubmitAsync();
    }

    public async Task HandleInvalidSubmitAsync()
    {
        await base.OnInvalidSubmitAsync();
    }
}
