using System.Data;
using FluentValidation;
using MediatR;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using MyApp.Application.Infrastructure.DbMessages;
using MyApp.Canals.StdFormPlugin.Data.Requests;
using MyApp.Canals.StdFormPlugin.Data.Responses;
using MyApp.Canals.StdFormPlugin.Infrastructure;
using MyApp.Canals.StdSharedPlugin.App.Translations;
using MyApp.Common.Wrapper;
using MyApp.Domain.Entities;
using Dotnetsvcs.DbCtx.Abstractions;
using Dotnetsvcs.DbCtx.Abstractions.Transactions;
using System.Threading;
using System.Threading.Tasks;

namespace MyApp.Canals.StdFormPlugin.Commands.Edit;

/// <summary>
/// Handles the request to modify a canal inside a ReadCommitted transaction run by the base
/// ExecuteHandlerAsync. MainHandleAsync validates the request and finds the canal by company and
/// canal codes. It copies the request's editable fields onto the found entity through its
/// ModificarCanal method, then saves. It commits if IsDbSuccess accepts the save result and rolls
/// back otherwise, and failure responses report DbIResult as their code.
/// </summary>
internal class ModificarCanalReqHandler : ModificarReqHandlerBase<Canal, ModificarCanalReq, ModificarCanalRes>, IRequestHandler<ModificarCanalReq, Result<ModificarCanalRes>>
{
    private ILogger<ModificarCanalReqHandler> _logger;
    private IStringLocalizer<CanalsTranslation> _myTrad;
    private IValidator<ModificarCanalReq> _validator;
    public ModificarCanalReqHandler(IDbCtxWrapperFactory dbCtxWrapperFactory, ILogger<ModificarCanalReqHandler> logger, IStringLocalizer<CanalsTranslation> trad, IValidator<ModificarCanalReq> validator) : base(dbCtxWrapperFactory)
    {
        _logger = logger ?? throw new ArgumentNullException("Logger not injected!");
        _myTrad = trad ?? throw new ArgumentNullException("Trad not injected!");
        _validator = validator ?? throw new ArgumentNullException("Validator not injected!");
        MainHandleDelegate = MainHandleAsync;
        MethodInvoker = nameof(ModificarCanalReqHandler);
    }

    public async Task<Result<ModificarCanalRes>> Handle(ModificarCanalReq req, CancellationToken cancellationToken)
    {
        return await ExecuteHandlerAsync(req, IsolationLevel.ReadCommitted, MainHandleDelegate, cancellationToken);
    }

    public async Task<Result<ModificarCanalRes>> MainHandleAsync(ModificarCanalReq req, IDbCtxWrapper ctx, ITxWrapper tx, CancellationToken cancellationToken)
    {
        var validationResult = await _validator.ValidateAsync(req);

        // An invalid request fails before any lookup, so nothing is changed or saved.
        if (!validationResult.IsValid) { 
            return await FailedResponseAsync(-1);
        }

        // The key values are passed in the order CodiEmpresa, CodiCanal, matching the lookup in
        // the delete handler.
        Canal canal = await ctx.FindAsync<Canal>([req.CodiEmpresa, req.CodiCanal]);
        // If no canal matches, the handler returns a failure with the current DbIResult and never
        // saves.
        if(canal == null) return await FailedResponseAsync(DbIResult);

        // The entity returned by FindAsync is changed in place. No separate update call is made
        // before SaveChangesAsync persists the change.
        ModificarCanal(canal, req);

        DbIResult = await ctx.SaveChangesAsync(cancellationToken);

        if (IsDbSuccess(DbIResult))
        {
            await tx.CommitAsync();
            return await SuccedResponseAsync();
        }

        // A save result rejected by IsDbSuccess rolls back the modification.
        await tx.RollbackAsync();

        return await FailedResponseAsync(DbIResult);
        
    }

    /// <summary>
    /// CodiEmpresa and CodiCanal are not passed on, because they identify the record and stay
    /// unchanged. Every other field, including the certificate and logo, is overwritten with the
    /// request's value.
    /// </summary>
    private void ModificarCanal(Canal canal, ModificarCanalReq req) {
        canal.ModificarCanal(req.NomCanal,
        req.CodiTipusIvaPorts,
        req.NomEmpresa,
        req.Activitat,
        req.Adreca,
        req.CodiPais,
        req.CodiPostal,
        req.Poblacio,
        req.Provincia,
        req.CodiClasseCanal,
        req.Nif,
        req.Telefon,
        req.Fax,
        req.AeatNif,
        req.AeatNomEmpresa,
        req.AeatNifRepresentant,
        req.AeatTelefon,
        req.AeatPersonaContacte,
        req.AeatRutaDirectori,
        req.CodiCreditorAutoFac,
        req.Certificat,
        req.ContrasenyaCertificat,
        req.EfacFirma,
        req.EfacNom,
        req.EfacCognom1,
        req.EfacCognom2,
        req.FacturesTextPeu,
        req.FacturesTextRegistre,
        req.FacturesLogo);
    }

    /// <summary>
    /// The success response carries ResultCode 1 and the message only.
    /// </summary>
    public override ModificarCanalRes CreateSuccedResponse(string message) => new ModificarCanalRes { ResultCode = 1, ResultMessage = message };

    public override ModificarCanalRes CreateFailedResponse(string message) => new ModificarCanalRes { ResultCode = DbIResult, ResultMessage = message };

    public override string GetTranslation(int dbResult)
        => _myTrad[DbResultsMap.GetDbMessageMap(dbResult)];

    public override void LogError(Exception ex, string message)
    {
        _logger.LogError(ex, message);
    }

}
