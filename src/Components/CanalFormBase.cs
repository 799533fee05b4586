using Microsoft.AspNetCore.Components;
using MyApp.Canals.StdFormPlugin.Controllers;
using MyApp.Common.Enums;

namespace MyApp.Canals.StdFormPlugin.Components;

/// <summary>
/// Base of CanalForm. An edit or copy first checks that the record is one of the session company;
/// if not, the form closes.
/// </summary>
public class CanalFormBase : ComponentBase
{
    [Parameter]
    public Guid Id { get; set; }
    [Parameter]
    public FormAction FormAction { get; set; }
    [Inject]
    public ICanalFormController Controller { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        if (FormAction != FormAction.Alta && !await Controller.ValidaRegistreExisteixPerSessioAsync(Id))
        {
            await Controller.TancarFormAsync();
            return;
        }
        await Controller.InitFormAsync(FormAction, Id);
    }
}
