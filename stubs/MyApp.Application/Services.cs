// Stand-in for the product's MyApp.Application package: the lookup services, querying the database.
using Dotnetsvcs.DbCtx.Abstractions;
using Microsoft.EntityFrameworkCore;
using MyApp.Application.Features.CreditorFeatures.Projections;
using MyApp.Application.Features.EmpresaFeatures.Projections;
using MyApp.Application.Features.PaisFeatures.Projections;
using MyApp.Application.Features.TipusIvaFeatures.Projections;
using MyApp.Application.Infrastructure.Services;
using MyApp.Common.Enums;
using MyApp.Common.Extensions;
using MyApp.Domain.Entities;
using System.ComponentModel.DataAnnotations;

namespace MyApp.Application.Infrastructure.Services
{
    /// <summary>Runs one query on a context of its own.</summary>
    public abstract class DbSvcBase(IDbCtxWrapperFactory dbCtxWrapperFactory)
    {
        protected async Task<T> QueryAsync<T>(Func<IDbCtxWrapper, Task<T>> query)
        {
            using var ctx = dbCtxWrapperFactory.CreateDbCtx();
            return await query(ctx);
        }
    }
}

namespace MyApp.Application.Features.CanalFeatures.Services
{
    public interface IObtenirCanalsSvc
    {
        /// <summary>True when the channel with that id belongs to that company.</summary>
        Task<bool> GetRegistreExisteixPerSessioAsync(int codiEmpresa, Guid id);
    }

    public class ObtenirCanalsSvc(IDbCtxWrapperFactory factory) : DbSvcBase(factory), IObtenirCanalsSvc
    {
        public Task<bool> GetRegistreExisteixPerSessioAsync(int codiEmpresa, Guid id)
            => QueryAsync(ctx => ctx.Set<Canal>().AnyAsync(c => c.CodiEmpresa == codiEmpresa && c.Id == id));
    }
}

namespace MyApp.Application.Features.EmpresaFeatures.Services
{
    public interface IObtenirEmpresesSvc
    {
        /// <summary>Null for a company with no row.</summary>
        Task<EmpresaExtraInfoMinimalRes?> GetEmpresaExtraInfoMinimalAsync(int codiEmpresa);
    }

    public class ObtenirEmpresesSvc(IDbCtxWrapperFactory factory) : DbSvcBase(factory), IObtenirEmpresesSvc
    {
        public Task<EmpresaExtraInfoMinimalRes?> GetEmpresaExtraInfoMinimalAsync(int codiEmpresa)
            => QueryAsync(ctx => ctx.Set<Empresa>().Where(e => e.CodiEmpresa == codiEmpresa)
                .Select(e => new EmpresaExtraInfoMinimalRes(e.CodiEmpresa, e.NomEmpresa, e.Activitat, e.Adreca,
                    e.Poblacio, e.Provincia, e.Nif, e.Telefon, e.Fax))
                .FirstOrDefaultAsync());
    }
}

namespace MyApp.Application.Features.PaisFeatures.Services
{
    public interface IObtenirPaisosSvc
    {
        Task<List<PaisMinimalRes>> GetPaisosMinimalAsync();
    }

    public class ObtenirPaisosSvc(IDbCtxWrapperFactory factory) : DbSvcBase(factory), IObtenirPaisosSvc
    {
        public Task<List<PaisMinimalRes>> GetPaisosMinimalAsync()
            => QueryAsync(ctx => ctx.Set<Pais>().OrderBy(p => p.CodiPais)
                .Select(p => new PaisMinimalRes { CodiPais = p.CodiPais, NomPais = p.NomPais }).ToListAsync());
    }
}

namespace MyApp.Application.Features.TipusIvaFeatures.Services
{
    public interface IObtenirTipusIvasSvc
    {
        Task<List<TipusIvaMinimalRes>> GetTipusIvasMinimalAsync();
    }

    public class ObtenirTipusIvasSvc(IDbCtxWrapperFactory factory) : DbSvcBase(factory), IObtenirTipusIvasSvc
    {
        public Task<List<TipusIvaMinimalRes>> GetTipusIvasMinimalAsync()
            => QueryAsync(ctx => ctx.Set<TipusIva>().OrderBy(t => t.CodiTipusIva)
                .Select(t => new TipusIvaMinimalRes { CodiTipusIva = t.CodiTipusIva, NomIva = t.NomIva, PercentIva = t.PercentIva, PercentRecarrec = t.PercentRecarrec })
                .ToListAsync());
    }
}

namespace MyApp.Application.Features.CreditorFeatures.Services
{
    public interface IObtenirCreditorsSvc
    {
        /// <summary>The creditors of that company only.</summary>
        Task<List<CreditorMinimalRes>> GetCreditorsMinimalPerEmpresaAsync(int codiEmpresa);
    }

    public class ObtenirCreditorsSvc(IDbCtxWrapperFactory factory) : DbSvcBase(factory), IObtenirCreditorsSvc
    {
        public Task<List<CreditorMinimalRes>> GetCreditorsMinimalPerEmpresaAsync(int codiEmpresa)
            => QueryAsync(ctx => ctx.Set<Creditor>().Where(c => c.CodiEmpresa == codiEmpresa).OrderBy(c => c.CodiCreditor)
                .Select(c => new CreditorMinimalRes { CodiEmpresa = c.CodiEmpresa, CodiCreditor = c.CodiCreditor, NomFiscal = c.NomFiscal })
                .ToListAsync());
    }
}

namespace MyApp.Application.Features.EnumFeatures.Services
{
    public interface IObtenirEnumsSvc
    {
        /// <summary>One wrapper per ClasseTercerEnum value, shown by its Display name.</summary>
        Task<List<ClasseTercerTypeWrapper>> GetClasseTercerMinimalAsync();
    }

    public class ObtenirEnumsSvc : IObtenirEnumsSvc
    {
        public Task<List<ClasseTercerTypeWrapper>> GetClasseTercerMinimalAsync()
            => Task.FromResult(Enum.GetValues<ClasseTercerEnum>()
                .Select(t => new ClasseTercerTypeWrapper { Type = t, DisplayText = t.GetAttribute<DisplayAttribute>().Name ?? string.Empty })
                .ToList());
    }
}
