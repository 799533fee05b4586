// Stand-in for the Blazored.FluentValidation package: validates the EditForm's model with the
// IValidator<model type> registered in DI and puts each failure on the EditContext.
using FluentValidation;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;

namespace Blazored.FluentValidation;

public class FluentValidationValidator : ComponentBase, IDisposable
{
    private ValidationMessageStore messages = default!;

    [CascadingParameter] private EditContext EditContext { get; set; } = default!;
    [Inject] private IServiceProvider ServiceProvider { get; set; } = default!;
    /// <summary>Validators come from DI only; no assembly is scanned either way.</summary>
    [Parameter] public bool DisableAssemblyScanning { get; set; }

    protected override void OnInitialized()
    {
        messages = new ValidationMessageStore(EditContext);
        EditContext.OnValidationRequested += Validate;
    }

    private void Validate(object? sender, ValidationRequestedEventArgs e)
    {
        var model = EditContext.Model;
        var validator = (IValidator)ServiceProvider.GetRequiredService(typeof(IValidator<>).MakeGenericType(model.GetType()));
        messages.Clear();
        foreach (var error in validator.Validate(new ValidationContext<object>(model)).Errors)
        {
            messages.Add(EditContext.Field(error.PropertyName), error.ErrorMessage);
        }
        EditContext.NotifyValidationStateChanged();
    }

    public void Dispose() => EditContext.OnValidationRequested -= Validate;
}
