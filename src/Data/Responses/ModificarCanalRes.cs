using MyApp.Application.Infrastructure.Interfaces.Commands;

namespace MyApp.Canals.StdFormPlugin.Data.Responses;

/// <summary>
/// Result of an update; it carries no keys because the id is unchanged.
/// </summary>
public record ModificarCanalRes : IModificarRes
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
