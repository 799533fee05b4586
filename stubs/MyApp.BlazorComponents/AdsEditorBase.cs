// Stand-in for the product's MyApp.BlazorComponents package: what its editors share.
using System.Globalization;
using Microsoft.AspNetCore.Components;

namespace MyApp.BlazorComponents;

public abstract class AdsEditorBase : ComponentBase
{
    /// <summary>Attributes such as name, put on the input element.</summary>
    [Parameter(CaptureUnmatchedValues = true)] public Dictionary<string, object>? Attributes { get; set; }
    [Parameter] public bool ReadOnly { get; set; }

    /// <summary>Raises changed with the typed value, when the text converts to it.</summary>
    protected static Task ChangeAsync<T>(EventCallback<T> changed, ChangeEventArgs e)
        => BindConverter.TryConvertTo<T>(e.Value, CultureInfo.InvariantCulture, out var value)
            ? changed.InvokeAsync(value!)
            : Task.CompletedTask;
}
