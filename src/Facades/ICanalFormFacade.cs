/*
 * Defines the facade contract that the canal form uses. It combines create, modify and delete
 * operations on CanalModel with a session existence check and initial models for create, modify
 * and clone by id. It also supplies the lists for the form's país, IVA type, creditor and class
 * dropdowns.
 */
using MyApp.Canals.StdFormPlugin.Data.Models;
using MyApp.Canals.StdFormPlugin.Data.Responses;
using MyApp.Facade.UI.Abstractions.Infrastructure;
using MyApp.Common.Enums;
using MyApp.Application.Features.CreditorFeatures.Projections;
using MyApp.Application.Features.PaisFeatures.Projections;
using MyApp.Application.Features.TipusIvaFeatures.Projections;

namespace MyApp.Canals.StdFormPlugin.Facades;

public interface ICanalFormFacade : IAltaFormFacade<AltaCanalRes, CanalModel>, IModificarFormFacade<ModificarCanalRes, CanalModel>, IEliminarFormFacade<EliminarCanalRes, CanalModel>
{
    Task<bool> ValidaRegistreExisteixPerSessioAsync(Guid id);
    Task<CanalModel> InitAltaModelAsync();
    Task<CanalModel> InitModificarModelAsync(Guid id);
    /// <summary>
    /// Takes the id of an existing canal as the source of the clone.
    /// </summary>
    Task<CanalModel> InitClonarModelAsync(Guid id);
    Task<List<PaisMinimalRes>> PaisCmbDataAsync();
    Task<List<TipusIvaMinimalRes>> TipusIvaCmbDataAsync();
    Task<IEnumerable<CreditorMinimalRes>> CreditorCmbDataAsync();
    Task<List<ClasseTercerTypeWrapper>> ClasseTercerEnumCmbDataAsync();
}
