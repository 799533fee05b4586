// Stand-in for the sibling MyApp.Canals.StdSharedPlugin package: translation marker, channel keys, grid page state.
namespace MyApp.Canals.StdSharedPlugin.App.Translations
{
    /// <summary>Localizer marker; with no resource files a key shows as written.</summary>
    public class CanalsTranslation { }
}

namespace MyApp.Canals.StdSharedPlugin.Data.Requests
{
    public record CanalPkeysReq
    {
        public int CodiEmpresa { get; init; }
        public int CodiCanal { get; init; }
    }
}

namespace MyApp.Canals.StdSharedPlugin.State
{
    /// <summary>State of the channel grid page, kept for the circuit.</summary>
    public interface ICanalGridPageState { }

    public class CanalGridPageState : ICanalGridPageState { }
}
