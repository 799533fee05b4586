using MyApp.Canals.StdFormPlugin.Data.Models;
using MyApp.Common.Wrapper;
using MediatR;

namespace MyApp.Canals.StdFormPlugin.Data.Requests;

/// <summary>
/// MediatR request that loads the channel with this Id for editing.
/// </summary>
public record ObtenirCanalModificarReq : IRequest<Result<CanalModel>>
{
    public Guid Id { get; init; }
}

/// <summary>
/// MediatR request that loads the channel with this Id as the start of a copy.
/// </summary>
public record ObtenirCanalClonarReq : IRequest<Result<CanalModel>>
{
    public Guid Id { get; init; }
}
