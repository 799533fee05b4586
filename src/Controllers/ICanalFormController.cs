/*
 * Defines the controller contract for the canal form. It combines the base form, save and delete
 * contracts with a check that a record exists for the session and form initialization by
 * FormAction and id. It also exposes the data sources for the país, creditor, IVA type and class
 * dropdowns, along with handlers for selecting a país and for each dropdown's visibility changing.
 */
using MyApp.BlazorServer.Abstractions.ViewControllers;
using MyApp.Canals.StdFormPlugin.Data.Models;
using MyApp.Common.Enums;
using MyApp.Application.Features.CreditorFeatures.Projections;
using MyApp.Application.Features.PaisFeatures.Projections;
using MyApp.Application.Features.TipusIvaFeatures.Projections;

namespace MyApp.Canals.StdFormPlugin.Controllers;

public interface ICanalFormController : IBaseFormController<CanalModel, CanalRootModel>, IGuardarFormController, IEliminarFormController
{
    Task<bool> ValidaRegistreExisteixPerSessioAsync(Guid id);
    Task InitFormAsync(FormAction formAction, Guid id);
    /// <summary>
    /// Returns whether the code fields should be locked in the current form.
    /// </summary>
    bool GetIsCodiReadOnly();
    string SetejaToolbarTitle();

    List<PaisMinimalRes> PaisosDataSource { get; }
    IEnumerable<CreditorMinimalRes> CreditorsDataSource { get; }
    List<TipusIvaMinimalRes> TipusIvasDataSource { get; }
    List<ClasseTercerTypeWrapper> ClasseTercerEnumDataSource { get; }

    Task OnSelectedPaisEventHandlerAsync(PaisMinimalRes pais);

    Task OnDropDownPaisVisibleChangedAsync(bool value);
    Task OnDropDownCreditorVisibleChangedAsync(bool value);
    Task OnDropDownTipusIvaVisibleChangedAsync(bool value);
    Task OnDropDownClasseVisibleChangedAsync(bool value);
} 
