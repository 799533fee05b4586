// Plain stand-in for the host shell's MyApp.CompositionRoot types: the channel container page and route names.
using Microsoft.AspNetCore.Components;

namespace MyApp.CompositionRoot.Pages.Canals
{
    /// <summary>Page of the host that holds the channel plugins.</summary>
    public abstract class CanalContainerPageBase : ComponentBase { }

    public static class CanalRouteInfo
    {
        public const string CanalsColumnsSelector_RouteName = "canals";
    }
}

namespace MyApp.CompositionRoot.Pages.Canals.StdFormPlugin
{
    public static class CanalPluginRouteInfo
    {
        public const string CanalDataController_TabLabel = "canal_form";
    }
}
