// Stand-in for the Dotnetsvcs.DbCtx.Abstractions package: a database context wrapper per call,
// handing the work on to an Entity Framework Core DbContext.
using System.Data;
using Dotnetsvcs.DbCtx.Abstractions.Transactions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;

namespace Dotnetsvcs.DbCtx.Abstractions
{
    public interface IDbCtxWrapperFactory
    {
        /// <summary>A new context for each call; the caller disposes it.</summary>
        IDbCtxWrapper CreateDbCtx();
    }

    public interface IDbCtxWrapper : IDisposable
    {
        Task<ITxWrapper> BeginTransactionAsync(IsolationLevel isolationLevel, CancellationToken cancellationToken = default);
        ValueTask AddAsync<T>(T entity) where T : class;
        ValueTask<T?> FindAsync<T>(object[] keys) where T : class;
        void Remove<T>(T entity) where T : class;
        IQueryable<T> Set<T>() where T : class;
        /// <summary>Returns the number of rows written.</summary>
        Task<int> SaveChangesAsync(CancellationToken cancellationToken = default);
    }

    public class DbCtxWrapperFactory<TContext>(IDbContextFactory<TContext> contextFactory) : IDbCtxWrapperFactory
        where TContext : DbContext
    {
        public IDbCtxWrapper CreateDbCtx() => new DbCtxWrapper(contextFactory.CreateDbContext());
    }

    public class DbCtxWrapper(DbContext context) : IDbCtxWrapper
    {
        public async Task<ITxWrapper> BeginTransactionAsync(IsolationLevel isolationLevel, CancellationToken cancellationToken = default)
            => new TxWrapper(await context.Database.BeginTransactionAsync(isolationLevel, cancellationToken));

        public async ValueTask AddAsync<T>(T entity) where T : class => await context.AddAsync(entity);

        public ValueTask<T?> FindAsync<T>(object[] keys) where T : class => context.FindAsync<T>(keys);

        public void Remove<T>(T entity) where T : class => context.Remove(entity);

        public IQueryable<T> Set<T>() where T : class => context.Set<T>();

        public Task<int> SaveChangesAsync(CancellationToken cancellationToken = default) => context.SaveChangesAsync(cancellationToken);

        public void Dispose() => context.Dispose();
    }
}

namespace Dotnetsvcs.DbCtx.Abstractions.Transactions
{
    public interface ITxWrapper : IAsyncDisposable
    {
        Task CommitAsync();
        Task RollbackAsync();
    }

    public class TxWrapper(IDbContextTransaction transaction) : ITxWrapper
    {
        public Task CommitAsync() => transaction.CommitAsync();
        public Task RollbackAsync() => transaction.RollbackAsync();
        public ValueTask DisposeAsync() => transaction.DisposeAsync();
    }
}
