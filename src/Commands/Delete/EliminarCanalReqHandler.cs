/*
 * Handles the request to delete a canal inside a ReadCommitted transaction run by the base
 * ExecuteHandlerAsync. MainHandleAsync validates the request and looks the canal up by company and
 * canal codes. It removes the canal and saves, then commits if IsDbSuccess accepts the result or
 * rolls back otherwise. Failure responses report DbIResult as their code.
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
using MyApp.Common.Wrapper;
using MyApp.Domain.Entities;
using Dotnetsvcs.DbCtx.Abstractions;
using Dotnetsvcs.DbCtx.Abstractions.Transactions;
using System.Threading;
using System.Threading.Tasks;

namespace MyApp.Canals.StdFormPlugin.Commands.Delete;

internal class EliminarCanalReqHandler : EliminarReqHandlerBase<Canal, EliminarCanalReq, EliminarCanalRes>, IRequestHandler<EliminarCanalReq, Result<EliminarCanalRes>>
{
    private ILogger<EliminarCanalReqHandler> _logger;
    private IStringLocalizer<CanalsTranslation> _myTrad;
    private IValidator<EliminarCanalReq> _validator;
    public EliminarCanalReqHandler(IDbCtxWrapperFactory dbCtxWrapperFactory, ILogger<EliminarCanalReqHandler> logger, IStringLocalizer<CanalsTranslation> trad, IValidator<EliminarCanalReq> validator) : base(dbCtxWrapperFactory)
    {
        _logger = logger ?? throw new ArgumentNullException("Logger not injected!");
        _myTrad = trad ?? throw new ArgumentNullException("Trad not injected!");
        _validator = validator ?? throw new ArgumentNullException("Validator not injected!");
        MainHandleDelegate = MainHandleAsync;
        MethodInvoker = nameof(EliminarCanalReqHandler);
    }

    public async Task<Result<EliminarCanalRes>> Handle(EliminarCanalReq req, CancellationToken cancellationToken)
    {
        return await ExecuteHandlerAsync(req, IsolationLevel.ReadCommitted, MainHandleDelegate, cancellationToken);
    }

     public async Task<Result<EliminarCanalRes>> MainHandleAsync(EliminarCanalReq req, IDbCtxWrapper ctx, ITxWrapper tx, CancellationToken cancellationToken)
    {
        var validationResult = await _validator.ValidateAsync(req);

        // Validation failure returns before any lookup or database change.
        if (!validationResult.IsValid) { 
            return await FailedResponseAsync(-1);
        }

        // The composite key values are passed in the order CodiEmpresa, CodiCanal.
        Canal canal = await ctx.FindAsync<Canal>([req.CodiEmpresa, req.CodiCanal]);
        // A missing canal returns a failure carrying the current DbIResult. No removal, save,
        // commit or rollback happens on this path.
        if(canal == null) return await FailedResponseAsync(DbIResult);

        // Remove only marks the entity. The delete reaches the database in the following
        // SaveChangesAsync.
        ctx.Remove<Canal>(canal);
        
        DbIResult = await ctx.SaveChangesAsync(cancellationToken);

        if (IsDbSuccess(DbIResult))
        {
            await tx.CommitAsync();
            return await SuccedResponseAsync();
        }

        // A save result rejected by IsDbSuccess undoes the delete.
        await tx.RollbackAsync();

        return await FailedResponseAsync(DbIResult);
    }

    /// <summary>
    /// A successful delete returns only ResultCode 1 and the message, with no id or keys.
    /// </summary>
    public override EliminarCanalRes CreateSuccedResponse(string message) => new EliminarCanalRes { ResultCode = 1, ResultMessage = message };

    public override EliminarCanalRes CreateFailedResponse(string message) => new EliminarCanalRes { ResultCode = DbIResult, ResultMessage = message };

    public override string GetTranslation(int dbResult)
        => _myTrad[DbResultsMap.GetDbMessageMap(dbResult)];

    public override void LogError(Exception ex, string message)
    {
        _logger.LogError(ex, message);
    }

}
