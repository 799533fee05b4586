/*
 * Loads one Canal by Id and returns it as a CanalModel for editing, keeping its Id and CodiCanal
 * unchanged. Handle passes the request to the base class's ExecuteHandlerAsync at ReadCommitted
 * isolation, along with MainHandleDelegate, which the constructor points at MainHandleAsync. That
 * method reads the entity, maps it and replaces the related projections with ones built by the
 * private Get helpers. GetTranslation and LogError are the overrides the base class uses for
 * localized database messages and for logging.
 */
using AutoMapper;
using MediatR;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using MyApp.Canals.StdFormPlugin.Data.Requests;
using MyApp.Canals.StdFormPlugin.Data.Models;
using MyApp.Canals.StdFormPlugin.Infrastructure;
using MyApp.Domain.Entities;
using System.Data;
using Dotnetsvcs.DbCtx.Abstractions;
using Dotnetsvcs.DbCtx.Abstractions.Transactions;
using MyApp.Common.Wrapper;
using MyApp.Canals.StdSharedPlugin.App.Translations;
using MyApp.Application.Features.CanalFeatures.Specifications;
using MyApp.Application.Infrastructure.DbMessages;
using MyApp.Common.Enums;
using MyApp.Common.Extensions;
using MyApp.Application.Features.PaisFeatures.Projections;
using MyApp.Application.Features.TipusIvaFeatures.Projections;
using MyApp.Application.Features.CreditorFeatures.Projections;

namespace MyApp.Canals.StdFormPlugin.Queries
{
    public class ObtenirCanalModificarReqHandler :
        SingleReqHandlerBase<ObtenirCanalModificarReq, CanalModel>,
        IRequestHandler<ObtenirCanalModificarReq, Result<CanalModel>>
    {
        private ILogger<ObtenirCanalModificarReqHandler> _logger;
        private IStringLocalizer<CanalsTranslation> _myTrad;
        private IMapper _mapper;

        public ObtenirCanalModificarReqHandler(
            IDbCtxWrapperFactory dbCtxWrapperFactory,
            IStringLocalizer<CanalsTranslation> trad,
            ILogger<ObtenirCanalModificarReqHandler> logger,
            IMapper mapper
            ) : base(dbCtxWrapperFactory)
        {
            // Each dependency is checked here, so a missing registration fails when the handler is
            // built rather than on its first request.
            _logger = logger ?? throw new ArgumentNullException("Logger not injected!");
            _myTrad = trad ?? throw new ArgumentNullException("Trad not injected!");
            _mapper = mapper ?? throw new ArgumentNullException("Mapper not injected!");
            // Handle passes MainHandleDelegate on, so it must be set before any request arrives;
            // MethodInvoker carries this handler's class name.
            this.MainHandleDelegate = this.MainHandleAsync;
            this.MethodInvoker = nameof(ObtenirCanalModificarReqHandler);
        }
        public async Task<Result<CanalModel>> Handle(
            ObtenirCanalModificarReq req,
            CancellationToken cancellationToken
            )
            => await this.ExecuteHandlerAsync(
                        req,
                        IsolationLevel.ReadCommitted,
                        MainHandleDelegate,
                        cancellationToken
                        );

        public async Task<Result<CanalModel>> MainHandleAsync(
            ObtenirCanalModificarReq req,
            IDbCtxWrapper ctx,
            ITxWrapper tx,
            CancellationToken cancellationToken
            )
        {
            // Stays null when no channel matches req.Id, and that null still goes through
            // SuccedResponseAsync, so a missing channel takes the same path as a found one.
            CanalModel? model = null;

            var entity = await ctx.Set<Canal>()
                .Where(new GetCanalPerIdSpc(req.Id).ToExpression())
                .FirstOrDefaultAsync(cancellationToken);

            if (entity != null)
            {
                // Unlike the clone query, the mapped keys are left as read, so the model still
                // points at the stored channel.
                model = _mapper.Map<CanalModel>(entity);
                model.Pais = GetPais(entity);
                model.TipusIva = GetTipusIva(entity);
                model.Creditor = GetCreditor(entity);
                model.CanalClasse = GetCanalClasse(entity);
            }

            return await this.SuccedResponseAsync(model);
        }

        /// <summary>
        /// Like GetTipusIva and GetCreditor, copies only selected fields of the related object into
        /// a new projection. It falls back to an empty projection when the navigation is null, so
        /// the model's property is never null.
        /// </summary>
        private PaisMinimalRes GetPais(Canal entity)
            => entity.Pais != null
                ? new PaisMinimalRes { CodiPais = entity.Pais.CodiPais, NomPais = entity.Pais.NomPais }
                : new PaisMinimalRes();

        private TipusIvaMinimalRes GetTipusIva(Canal entity)
            => entity.TipusIvaPorts != null
                ? new TipusIvaMinimalRes { CodiTipusIva = entity.TipusIvaPorts.CodiTipusIva, NomIva = entity.TipusIvaPorts.NomIva, PercentIva = entity.TipusIvaPorts.PercentIva, PercentRecarrec = entity.TipusIvaPorts.PercentRecarrec }
                : new TipusIvaMinimalRes();

        private CreditorMinimalRes GetCreditor(Canal entity)
            => entity.CreditorAutoFac != null
                ? new CreditorMinimalRes { CodiEmpresa = entity.CreditorAutoFac.CodiEmpresa, CodiCreditor = entity.CreditorAutoFac.CodiCreditor, NomFiscal = entity.CreditorAutoFac.NomFiscal }
                : new CreditorMinimalRes();

        /// <summary>
        /// Creates one wrapper per ClasseTercerEnum value, localizing each value's Display
        /// attribute name (or an empty string if that name is null). It then returns the wrapper
        /// whose Type matches entity.CodiClasseCanal; with no match, FirstOrDefault gives null even
        /// though the result is marked non-null.
        /// </summary>
        private ClasseTercerTypeWrapper GetCanalClasse(Canal entity)
            => Enum.GetValues<ClasseTercerEnum>()
                .Select(t => new ClasseTercerTypeWrapper
                {
                    Type = t,
                    DisplayText = _myTrad[t.GetAttribute<System.ComponentModel.DataAnnotations.DisplayAttribute>().Name ?? string.Empty]
                })
                .Where(c => c.Type == entity.CodiClasseCanal)
                .FirstOrDefault()!;

        /// <summary>
        /// Turns a numeric database result into a message key through DbResultsMap and returns that
        /// key's localized text.
        /// </summary>
        public override string GetTranslation(int dbResult)
            => _myTrad[DbResultsMap.GetDbMessageMap(dbResult)];

        public override void LogError(Exception ex, string message)
            => _logger.LogError(ex, message);
    }
}
