/*
 * Picks the mode a channel form page opens in, using its route Id and query string. An empty Id
 * gives Alta. Otherwise a clone query value of true gives Clonar, and any other value, or no clone
 * value at all, gives Modificar.
 */
using Microsoft.AspNetCore.Components;
using MyApp.Canals.StdSharedPlugin.State;
using MyApp.Common.Enums;
using Microsoft.AspNetCore.WebUtilities;

namespace MyApp.Canals.StdFormPlugin.Pages
{
    public class CanalFormViewBase : ComponentBase
    {
        [Inject]
        public NavigationManager NavigationManager { get; set; } = null!;
        [Inject]
        public ICanalGridPageState PageStatus { get; set; } = null!;

        [Parameter]
        public Guid Id { get; set; }
        public FormAction FormAction { get; set; }
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            if (Guid.Empty == Id)
            {
                FormAction = FormAction.Alta;
            }
            else
            {
                // NavigationManager.Uri is turned into a Uri object so that its Query part can be
                // parsed; for example, with a non-empty Id, ...?clone=true sets Clonar and
                // ...?clone=false sets Modificar.
                Uri uri = NavigationManager.ToAbsoluteUri(NavigationManager.Uri);
                if (QueryHelpers.ParseQuery(uri.Query).TryGetValue("clone", out var _clone))
                {
                    FormAction = Convert.ToBoolean(_clone)
                        ? FormAction.Clonar
                        : FormAction.Modificar;
                }
                else
                {
                    FormAction = FormAction.Modificar;
                }
            }
        }

        public bool Skeleton = false;
    }
}
