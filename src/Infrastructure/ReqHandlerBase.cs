/*
 * Provides the transaction and error frame shared by the request handlers. A subclass hands
 * ExecuteHandlerAsync its main step, which receives the context and transaction and decides itself
 * when to save and commit. On an exception the base logs, rolls back and answers with code -2.
 * Subclasses supply the message for each code, the answer objects and the logging, and
 * SingleReqHandlerBase holds the model it returns between two calls.
 */
using System.Data;
using Dotnetsvcs.DbCtx.Abstractions;
using Dotnetsvcs.DbCtx.Abstractions.Transactions;
using MyApp.Common.Wrapper;

namespace MyApp.Canals.StdFormPlugin.Infrastructure;

/// <summary>
/// Shared core of the request handlers: runs MainHandleDelegate on a new context inside a
/// transaction; an exception is logged, rolled back and answered as a failure with a negative code.
/// </summary>
public abstract class ReqHandlerBase<TReq, TRes>
{
    private readonly IDbCtxWrapperFactory _dbCtxWrapperFactory;

    protected ReqHandlerBase(IDbCtxWrapperFactory dbCtxWrapperFactory)
    {
        _dbCtxWrapperFactory = dbCtxWrapperFactory ?? throw new ArgumentNullException("DbCtxWrapperFactory not injected!");
    }

    public Func<TReq, IDbCtxWrapper, ITxWrapper, CancellationToken, Task<Result<TRes>>> MainHandleDelegate { get; set; } = default!;
    public string MethodInvoker { get; set; } = string.Empty;
    /// <summary>Rows written by the last save; 0 until a save.</summary>
    public int DbIResult { get; set; }

    public async Task<Result<TRes>> ExecuteHandlerAsync(TReq req, IsolationLevel isolationLevel,
        Func<TReq, IDbCtxWrapper, ITxWrapper, CancellationToken, Task<Result<TRes>>> mainHandle, CancellationToken cancellationToken)
    {
        using var ctx = _dbCtxWrapperFactory.CreateDbCtx();
        // Declared after the context, so the transaction is disposed first; nothing here commits,
        // and that is left to the main step.
        await using var tx = await ctx.BeginTransactionAsync(isolationLevel, cancellationToken);
        try
        {
            // Awaiting inside the try is what lets an exception from the asynchronous step reach
            // the catch while the context and transaction are still open.
            return await mainHandle(req, ctx, tx, cancellationToken);
        }
        catch (Exception ex)
        {
            LogError(ex, $"{MethodInvoker}: {ex.Message}");
            // Rollback gets no cancellation token, so it still runs when cancellation raised the
            // exception; a cancellation is caught here too and also becomes -2.
            await tx.RollbackAsync();
            return await FailedResponseAsync(-2);
        }
    }

    public bool IsDbSuccess(int dbResult) => dbResult > 0;

    public async Task<Result<TRes>> SuccedResponseAsync()
    {
        var message = GetTranslation(1);
        // Success always reports code 1, whatever number of rows was written, and leaves DbIResult
        // untouched.
        return await Result<TRes>.SuccessAsync(dbResult: 1, message: message, data: CreateSuccedResponse(message));
    }

    public async Task<Result<TRes>> FailedResponseAsync(int dbResult)
    {
        // Only failures record their code, so after an exception DbIResult is -2.
        DbIResult = dbResult;
        var message = GetTranslation(dbResult);
        return await Result<TRes>.FailAsync(dbResult: dbResult, message: message, data: CreateFailedResponse(message));
    }

    public abstract TRes CreateSuccedResponse(string message);
    public abstract TRes CreateFailedResponse(string message);
    public abstract string GetTranslation(int dbResult);
    public abstract void LogError(Exception ex, string message);
}

public abstract class AltaReqHandlerBase<TEntity, TReq, TRes>(IDbCtxWrapperFactory dbCtxWrapperFactory)
    : ReqHandlerBase<TReq, TRes>(dbCtxWrapperFactory) where TEntity : class;

public abstract class ModificarReqHandlerBase<TEntity, TReq, TRes>(IDbCtxWrapperFactory dbCtxWrapperFactory)
    : ReqHandlerBase<TReq, TRes>(dbCtxWrapperFactory) where TEntity : class;

public abstract class EliminarReqHandlerBase<TEntity, TReq, TRes>(IDbCtxWrapperFactory dbCtxWrapperFactory)
    : ReqHandlerBase<TReq, TRes>(dbCtxWrapperFactory) where TEntity : class;

/// <summary>
/// Base of the handlers that read one model; the success answer carries the model it is given.
/// </summary>
public abstract class SingleReqHandlerBase<TReq, TModel>(IDbCtxWrapperFactory dbCtxWrapperFactory)
    : ReqHandlerBase<TReq, TModel>(dbCtxWrapperFactory)
{
    private TModel? _data;

    public Task<Result<TModel>> SuccedResponseAsync(TModel? data)
    {
        _data = data;
        return SuccedResponseAsync();
    }

    /// <summary>
    /// A null model passes through as null despite the !.
    /// </summary>
    public override TModel CreateSuccedResponse(string message) => _data!;
    public override TModel CreateFailedResponse(string message) => default!;
}
