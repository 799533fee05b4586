/*
 * Backs the channel create, modify, clone and delete form. It prepares a CanalModel for each mode,
 * sends create, modify and delete commands through MediatR, and supplies lookup data for the
 * form's combo boxes. For a new channel, a director/builder pair fills in the company data. Modify
 * and clone models come from mediator queries keyed by the channel id. The session's company code
 * from the base class scopes the existence check, the creditor list and the delete request.
 */
using AutoMapper;
using MediatR;
using Microsoft.AspNetCore.Http;
using MyApp.Application.Features.CanalFeatures.Services;
using MyApp.Application.Features.CreditorFeatures.Projections;
using MyApp.Application.Features.CreditorFeatures.Services;
using MyApp.Application.Features.EmpresaFeatures.Services;
using MyApp.Application.Features.EnumFeatures.Services;
using MyApp.Application.Features.PaisFeatures.Projections;
using MyApp.Application.Features.PaisFeatures.Services;
using MyApp.Application.Features.TipusIvaFeatures.Projections;
using MyApp.Application.Features.TipusIvaFeatures.Services;
using MyApp.Application.Infrastructure.Auth;
using MyApp.Canals.StdFormPlugin.Builders;
using MyApp.Canals.StdFormPlugin.Data.Models;
using MyApp.Canals.StdFormPlugin.Data.Requests;
using MyApp.Canals.StdFormPlugin.Data.Responses;
using MyApp.Common.Enums;
using MyApp.Common.Wrapper;
using MyApp.Facade.UI;
using MyApp.Facade.UI.Abstractions.Infrastructure;

namespace MyApp.Canals.StdFormPlugin.Facades;

/// <summary>
/// Formulari d'alta/modificació/eliminació de canals.
/// </summary>
public class CanalFormFacade : BaseFacade, ICanalFormFacade
{
    #region Native inject services...
    /// <summary>
    /// Lookup services and messaging dependencies, all set once in the constructor and only read
    /// afterwards.
    /// </summary>
    private IMediator _mediator { get; set; } = default!;
    private IMapper _mapper { get; set; } = default!;
    private IObtenirCanalsSvc _obtenirCanalsSvc { get; set; } = default!;
    private IObtenirEmpresesSvc _obtenirEmpresesSvc { get; set; } = default!;
    private IObtenirPaisosSvc _obtenirPaisosSvc { get; set; } = default!;
    private IObtenirTipusIvasSvc _obtenirTipusIvasSvc { get; set; } = default!;
    private IObtenirCreditorsSvc _obtenirCreditorsSvc { get; set; } = default!;
    private IObtenirEnumsSvc _obtenirEnumsSvc { get; set; } = default!;


    #endregion

    #region Constructors...
    public CanalFormFacade(
        IMediator mediator,
        IMapper mapper,
        IServiceProvider provider,
        IHttpContextAccessor ctxAccessor,
        ISessioInfoService sessioInfoService,
        IObtenirCanalsSvc obtenirCanalsSvc,
        IObtenirEmpresesSvc obtenirEmpresesSvc,
        IObtenirPaisosSvc obtenirPaisosSvc,
        IObtenirTipusIvasSvc obtenirTipusIvasSvc,
        IObtenirCreditorsSvc obtenirCreditorsSvc,
        IObtenirEnumsSvc obtenirEnumsSvc
    )
        :base(provider, ctxAccessor, sessioInfoService)
    {
        // Each dependency is checked for null, so a missing registration fails when the facade is
        // built rather than on the first call that needs it.
        if (mediator == null) throw new ArgumentNullException("Mediator not injected!");
        _mediator = mediator;

        _mapper = mapper ?? throw new ArgumentNullException("Mapper not injected!");

        if (provider == null) throw new ArgumentNullException("ServiceProvider not injected!");
        if (ctxAccessor == null) throw new ArgumentNullException("HttpContextAccessor not injected!");
        if(sessioInfoService == null) throw new ArgumentNullException("SessioInfoService not injected!");
        _obtenirCanalsSvc = obtenirCanalsSvc ?? throw new ArgumentNullException("CanalsSvc not injected!");
        _obtenirEmpresesSvc = obtenirEmpresesSvc ?? throw new ArgumentNullException("EmpresesSvc not injected!");
        _obtenirPaisosSvc = obtenirPaisosSvc ?? throw new ArgumentNullException("PaisosSvc not injected!");
        _obtenirTipusIvasSvc = obtenirTipusIvasSvc ?? throw new ArgumentNullException("TipusIvasSvc not injected!");
        _obtenirCreditorsSvc = obtenirCreditorsSvc ?? throw new ArgumentNullException("CreditorsSvc not injected!");
        _obtenirEnumsSvc = obtenirEnumsSvc ?? throw new ArgumentNullException("EnumsSvc not injected!");
    }


    #endregion


    #region Validacions...

    /// <summary>
    /// Comprova si existeix el registre amb id donat per aquesta
    /// empresa de la sessio actual.
    /// </summary>
    public async Task<bool> ValidaRegistreExisteixPerSessioAsync(Guid id)
    {
        // The lookup is scoped to the session's company, so an id that exists only under another
        // company returns false.
        return await _obtenirCanalsSvc.GetRegistreExisteixPerSessioAsync(
            sessioDto.CodiEmpresa,
            id
        );
    }

    #endregion


    #region Obtenir model...

    /// <summary>
    /// Init CanalModel data for Alta command.
    /// </summary>
    public async Task<CanalModel> InitAltaModelAsync()
    {
        // The director sets the build order and the builder holds the result; the builder must be
        // assigned to the director before BuildMinimal is called, and the model is then read from
        // the builder, not the director.
        var director = new CanalModelDirector();
        var builder = new CanalModelBuilder();
            
        var empresaExtraInfo = await _obtenirEmpresesSvc
            .GetEmpresaExtraInfoMinimalAsync(
            sessioDto.CodiEmpresa
        );

        director.Builder = builder;

        // If no extra company info is found, the model falls back to the session's company code
        // and name, and every other company field is left as an empty string.
        if(empresaExtraInfo != null)
        {
            director.BuildMinimal(
                empresaExtraInfo.CodiEmpresa,
                empresaExtraInfo.NomEmpresa,
                empresaExtraInfo.Activitat,
                empresaExtraInfo.Adreca,
                empresaExtraInfo.Poblacio,
                empresaExtraInfo.Provincia,
                empresaExtraInfo.Nif,
                empresaExtraInfo.Telefon,
                empresaExtraInfo.Fax
            );
        }
        else
        {
            director.BuildMinimal(
                sessioDto.CodiEmpresa,
                sessioDto.NomEmpresa,
                //Activitat
                string.Empty,
                //Adreca
                string.Empty,
                //Poblacio
                string.Empty,
                //Provincia
                string.Empty,
                //Nif
                string.Empty,
                //Telefon
                string.Empty,
                //Fax
                string.Empty
            );
        }

        // Returns the model that BuildMinimal filled in through the builder passed to the
        // director.
        return builder.GetModel();
    }

    /// <summary>
    /// Init CanalModel data for Modify command.
    /// </summary>
    public async Task<CanalModel> InitModificarModelAsync(Guid id)
    {
        // The handler for ObtenirCanalModificarReq loads the channel by id; only the Data of the
        // returned Result reaches the caller.
        var result = await _mediator.Send(
            new ObtenirCanalModificarReq()
            {
                Id = id
            }
        );

        // Any status or message carried by the Result is not passed on; callers get only the
        // model.
        return result.Data;
    }

    /// <summary>
    /// Init CanalModel data for Clone command.
    /// </summary>
    public async Task<CanalModel> InitClonarModelAsync(Guid id)
    {
        // Same flow as the modify path but with the clone request, whose handler decides how the
        // copied model differs from the stored one.
        var result = await _mediator.Send(
            new ObtenirCanalClonarReq()
            {
                Id = id
            }
        );

        return result.Data;
    }

    /// <summary>
    /// Alta amb el model donat.
    /// </summary>
    public async Task<Result<AltaCanalRes>> AltaModelAsync(CanalModel model)
    {
        // AutoMapper turns the form model into an AltaCanalReq, and the mediator dispatches it to
        // its handler; the handler's Result, including the response's ResultCode and
        // ResultMessage, is returned unchanged.
        return await _mediator.Send(
            _mapper.Map<AltaCanalReq>(model)
        );
    }

    /// <summary>
    /// Modificar amb el model donat.
    /// </summary>
    public async Task<Result<ModificarCanalRes>> ModificarModelAsync(CanalModel model)
    {
        // Same mapping-and-send pattern as create, using ModificarCanalReq; the form model carries
        // the fields the mapping needs to identify the channel.
        return await _mediator.Send(
            _mapper.Map<ModificarCanalReq>(model)
        );
    }

    /// <summary>
    /// Eliminar amb el model donat.
    /// </summary>
    public async Task<Result<EliminarCanalRes>> EliminarModelAsync(CanalModel model)
    {
        // The company code comes from the session, not from the model, so a delete never targets
        // another company's channel.
        return await _mediator.Send(
            new EliminarCanalReq()
            {
                CodiEmpresa = sessioDto.CodiEmpresa,
                CodiCanal = model.CodiCanal
            }
        );
    }


    #endregion


    #region ComboBox...

    /// <summary>
    /// Dades per al pais ComboBox.
    /// </summary>
    public async Task<List<PaisMinimalRes>> PaisCmbDataAsync()
    {
        // Countries are not filtered by company; the whole minimal list is returned.
        return await _obtenirPaisosSvc.GetPaisosMinimalAsync();
    }

    /// <summary>
    /// Dades per al TipusIva ComboBox.
    /// </summary>
    public async Task<List<TipusIvaMinimalRes>> TipusIvaCmbDataAsync()
    {
        // VAT types are likewise returned unfiltered by company.
        return await _obtenirTipusIvasSvc.GetTipusIvasMinimalAsync();
    }

    /// <summary>
    /// Dades per al Creditor ComboBox.
    /// </summary>
    public async Task<IEnumerable<CreditorMinimalRes>> CreditorCmbDataAsync()
    {
        // Creditors, unlike countries and VAT types, are limited to the session's company.
        return await _obtenirCreditorsSvc.GetCreditorsMinimalPerEmpresaAsync(
            sessioDto.CodiEmpresa
        );
    }

    /// <summary>
    /// Dades per al ClasseTercer enum ComboBox.
    /// </summary>
    public async Task<List<ClasseTercerTypeWrapper>> ClasseTercerEnumCmbDataAsync()
    {
        // The ClasseTercer options come from an enum service as wrapper objects rather than from
        // stored rows.
        return await _obtenirEnumsSvc.GetClasseTercerMinimalAsync();
    }

    #endregion

    /// <summary>
    /// Left empty because the facade opens no resources of its own, and it does not dispose its
    /// injected services here.
    /// </summary>
    public void Dispose()
    {
    }
}
