using MyApp.Application.Infrastructure.Interfaces.Commands;

namespace MyApp.Canals.StdFormPlugin.Data.Responses;

/// <summary>
/// Result of a delete; it carries only a code and a message, never an id.
/// </summary>
public record EliminarCanalRes : IEliminarRes
{
    /// <summary>
    /// Codi de resultat per retornar a usuari.
    /// </summary>
    public int ResultCode { get; init; }

    /// <summary>
    /// Missatge d'error per retornar a usuari.
    /// </summary>
    public string ResultMessage { get; init; } = string.Empty;
}
