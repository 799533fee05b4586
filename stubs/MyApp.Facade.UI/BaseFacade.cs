// Stand-in for the product's MyApp.Facade.UI package: the facade base and the form facade contracts.
using Microsoft.AspNetCore.Http;
using MyApp.Application.Infrastructure.Auth;
using MyApp.Common.Wrapper;

namespace MyApp.Facade.UI
{
    /// <summary>Gives the facades the signed-in session as sessioDto.</summary>
    public abstract class BaseFacade(IServiceProvider provider, IHttpContextAccessor ctxAccessor, ISessioInfoService sessioInfoService)
    {
        protected SessioDto sessioDto => sessioInfoService.GetSessio();
    }
}

namespace MyApp.Facade.UI.Abstractions.Infrastructure
{
    public interface IAltaFormFacade<TRes, TModel>
    {
        Task<Result<TRes>> AltaModelAsync(TModel model);
    }

    public interface IModificarFormFacade<TRes, TModel>
    {
        Task<Result<TRes>> ModificarModelAsync(TModel model);
    }

    public interface IEliminarFormFacade<TRes, TModel>
    {
        Task<Result<TRes>> EliminarModelAsync(TModel model);
    }
}
