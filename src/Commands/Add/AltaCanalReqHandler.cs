/*
 * Handles the request to create a canal. Handle passes the request to the base ExecuteHandlerAsync
 * with ReadCommitted isolation and the MainHandleAsync delegate, which receives the context and
 * transaction. MainHandleAsync validates the request, builds a Canal with a fresh Guid, then adds
 * and saves it. If IsDbSuccess accepts the save result it commits, otherwise it rolls back. The
 * success response reads the registre field, so the entity must be stored there before
 * SuccedResponseAsync runs.
 */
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
using MyApp.Canals.StdSharedPlugin.Data.Requests;
using MyApp.Common.Wrapper;
using MyApp.Domain.Entities;
using Dotnetsvcs.DbCtx.Abstractions;
using Dotnetsvcs.DbCtx.Abstractions.Transactions;
using System.Threading;
using System.Threading.Tasks;

namespace MyApp.Canals.StdFormPlugin.Commands.Add;

internal class AltaCanalReqHandler : AltaReqHandlerBase<Canal, AltaCanalReq, AltaCanalRes>, IRequestHandler<AltaCanalReq, Result<AltaCanalRes>>
{
    private ILogger<AltaCanalReqHandler> _logger;
    private IStringLocalizer<CanalsTranslation> _myTrad;
    private IValidator<AltaCanalReq> _validator;
    
    /// <summary>
    /// Holds the entity created by the current call. If it is still null, CreateSuccedResponse
    /// reports Guid.Empty and zero keys instead.
    /// </summary>
    private Canal? registre = null;
    
    public AltaCanalReqHandler(IDbCtxWrapperFactory dbCtxWrapperFactory, IStringLocalizer<CanalsTranslation> trad, ILogger<AltaCanalReqHandler> logger, IValidator<AltaCanalReq> validator) : base(dbCtxWrapperFactory)
    {
        _logger = logger ?? throw new ArgumentNullException("Logger not injected!");
        _myTrad = trad ?? throw new ArgumentNullException("Trad not injected!");
        _validator = validator ?? throw new ArgumentNullException("Validator not injected!");
        // Assigned here so that Handle can pass this method to the base class as the main step.
        MainHandleDelegate = MainHandleAsync;
        MethodInvoker = nameof(AltaCanalReqHandler);
    }

    public async Task<Result<AltaCanalRes>> Handle(AltaCanalReq req, CancellationToken cancellationToken)
    {
        return await ExecuteHandlerAsync(req, IsolationLevel.ReadCommitted, MainHandleDelegate, cancellationToken);
    }

    public async Task<Result<AltaCanalRes>> MainHandleAsync(AltaCanalReq req, IDbCtxWrapper ctx, ITxWrapper tx, CancellationToken cancellationToken)
    {
        var validationResult = await _validator.ValidateAsync(req);
        
        // An invalid request returns a failure without touching the database, and no commit or
        // rollback is called.
        if (!validationResult.IsValid) { 
            return await FailedResponseAsync(-1);
        }

        registre = CreateCanal(req);

        await ctx.AddAsync<Canal>(registre);

        // The save result is kept in DbIResult, because CreateFailedResponse later reports that
        // field as its ResultCode.
        DbIResult = await ctx.SaveChangesAsync(cancellationToken);

        if (IsDbSuccess(DbIResult))
        {
            await tx.CommitAsync();
            return await SuccedResponseAsync();
        }

        // Any save result that IsDbSuccess rejects undoes the transaction before the failure
        // response is built.
        await tx.RollbackAsync();

        return await FailedResponseAsync(DbIResult);
        
    }

    private Canal CreateCanal(AltaCanalReq req)
    {
        // The key fields, company data, AEAT, certificate, e-invoice and invoice text fields all
        // come straight from the request. Only the Guid is generated here.
        var canal = new Canal(Guid.NewGuid(), 
            req.CodiEmpresa,
            req.CodiCanal,
            req.NomCanal,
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
        return canal;
    }

    /// <summary>
    /// For example, after a successful save of CodiEmpresa 5 and CodiCanal 12, the response carries
    /// ResultCode 1, the new Guid, and keys 5 and 12.
    /// </summary>
    public override AltaCanalRes CreateSuccedResponse(string message) => new AltaCanalRes
        {
            ResultCode = 1,
            ResultMessage = message,
            Id = registre != null ? registre.Id : Guid.Empty,
            PkeysDto = new CanalPkeysReq {CodiEmpresa = registre != null ? registre.CodiEmpresa : 0, CodiCanal = registre != null ? registre.CodiCanal : 0 }
            };

    public override AltaCanalRes CreateFailedResponse(string message) => new AltaCanalRes { ResultCode = DbIResult, ResultMessage = message };

    /// <summary>
    /// DbResultsMap turns the numeric result into a message key, and _myTrad looks up the localized
    /// text for that key.
    /// </summary>
    public override string GetTranslation(int dbResult)
        => _myTrad[DbResultsMap.GetDbMessageMap(dbResult)];

    public override void LogError(Exception ex, string message)
    {
        _logger.LogError(ex, message);
    }

}
