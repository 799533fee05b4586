using FluentValidation;
using MyApp.Canals.StdFormPlugin.Data.Requests;

namespace MyApp.Canals.StdFormPlugin.Data.ValidateRules;

/// <summary>
/// Validation of the channel commands: both keys must be set, so a channel with code 0 is refused.
/// </summary>
public class AltaCanalReqValidateRules : AbstractValidator<AltaCanalReq>
{
    public AltaCanalReqValidateRules()
    {
        RuleFor(x => x.CodiEmpresa).GreaterThan(0);
        RuleFor(x => x.CodiCanal).GreaterThan(0);
    }
}

public class ModificarCanalReqValidateRules : AbstractValidator<ModificarCanalReq>
{
    public ModificarCanalReqValidateRules()
    {
        RuleFor(x => x.CodiEmpresa).GreaterThan(0);
        RuleFor(x => x.CodiCanal).GreaterThan(0);
    }
}

public class EliminarCanalReqValidateRules : AbstractValidator<EliminarCanalReq>
{
    public EliminarCanalReqValidateRules()
    {
        RuleFor(x => x.CodiEmpresa).GreaterThan(0);
        RuleFor(x => x.CodiCanal).GreaterThan(0);
    }
}
