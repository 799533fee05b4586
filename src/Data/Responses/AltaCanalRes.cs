using MyApp.Application.Infrastructure.Interfaces.Commands;
using MyApp.Canals.StdSharedPlugin.Data.Requests;

namespace MyApp.Canals.StdFormPlugin.Data.Responses;

/// <summary>
/// Result of a create. PkeysDto carries the keys used to build links to the new channel.
/// </summary>
public record AltaCanalRes : IAltaRes
{
    /// <summary>
    /// Identificador únic intern de la fila a la BD,
    /// tipus unique identifier, required.
    /// </summary>
    public Guid Id { get; init; }

    /// <summary>
    /// Informació per generar urls http.
    /// </summary>
    public CanalPkeysReq PkeysDto { get; init; } = default!;

    /// <summary>
    /// Codi de resultat per retornar a usuari.
    /// </summary>
    public int ResultCode { get; init; }

    /// <summary>
    /// Missatge d'error per retornar a usuari.
    /// </summary>
    public string ResultMessage { get; init; } = string.Empty;
}
