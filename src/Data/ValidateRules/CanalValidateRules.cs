/*
 * Requires CanalClasse to be non-empty only when CodiCanal is not 0; with CodiCanal 0, an empty
 * class passes.
 */
using FluentValidation;
using MyApp.Canals.StdFormPlugin.Data.Models;
using MyApp.Common.Enums;

namespace MyApp.Canals.StdFormPlugin.Data.ValidateRules;

public class CanalValidateRules : AbstractValidator<CanalModel>
{
	public CanalValidateRules()
	{
        RuleFor(x => x.CanalClasse).NotEmpty()
           .When(e => e.CodiCanal != 0, ApplyConditionTo.CurrentValidator);
    }   
}
