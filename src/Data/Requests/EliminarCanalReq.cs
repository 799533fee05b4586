/*
 * Sends CodiEmpresa and CodiCanal as a MediatR request answered with Result<EliminarCanalRes>; the
 * init accessors fix both values once the object is built.
 */
using MyApp.Application.Infrastructure.Interfaces.Commands;
using MyApp.Canals.StdFormPlugin.Data.Responses;
using MyApp.Common.Wrapper;
using MediatR;

namespace MyApp.Canals.StdFormPlugin.Data.Requests;

public record EliminarCanalReq : IFeatureReq, IRequest<Result<EliminarCanalRes>>
{
    public int CodiEmpresa { get; init; }
    public int CodiCanal { get; init; }
}
