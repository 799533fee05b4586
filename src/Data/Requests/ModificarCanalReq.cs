/*
 * Carries one channel update through MediatR, whose handler answers with a Result wrapping
 * ModificarCanalRes. Being a record with set accessors, it compares by value yet stays mutable, so
 * a form can fill it property by property.
 */
using MyApp.Application.Infrastructure.Interfaces.Commands;
using MyApp.Canals.StdFormPlugin.Data.Responses;
using MyApp.Common.Enums;
using MyApp.Common.Wrapper;
using MediatR;

namespace MyApp.Canals.StdFormPlugin.Data.Requests;

/// <summary>
/// MediatR request that updates a sales channel found by CodiEmpresa and CodiCanal; it carries the
/// same values as AltaCanalReq.
/// </summary>
public record ModificarCanalReq : IFeatureReq, IRequest<Result<ModificarCanalRes>>
{
    /// <summary>
    /// The pair matches Canal's composite key in CanalsDbContext; no Guid Id travels with the
    /// request.
    /// </summary>
    public int CodiEmpresa { get; set; }
    public int CodiCanal { get; set; }
    public string NomCanal { get; set; } = String.Empty;
    /// <summary>
    /// Code of a TipusIva row; with the seed, 1 is General (21 %) and 2 is Reduït (10 %).
    /// </summary>
    public int CodiTipusIvaPorts { get; set; }
    public string NomEmpresa { get; set; } = String.Empty;
    public string Activitat { get; set; } = String.Empty;
    public string Adreca { get; set; } = String.Empty;
    public string CodiPais { get; set; } = String.Empty;
    public string CodiPostal { get; set; } = String.Empty;
    public string Poblacio { get; set; } = String.Empty;
    public string Provincia { get; set; } = String.Empty;
    public ClasseTercerEnum CodiClasseCanal { get; set; }
    public string Nif { get; set; } = String.Empty;
    public string Telefon { get; set; } = String.Empty;
    public string Fax { get; set; } = String.Empty;
    public string AeatNif { get; set; } = String.Empty;
    public string AeatNomEmpresa { get; set; } = String.Empty;
    public string AeatNifRepresentant { get; set; } = String.Empty;
    public string AeatTelefon { get; set; } = String.Empty;
    public string AeatPersonaContacte { get; set; } = String.Empty;
    public string AeatRutaDirectori { get; set; } = String.Empty;
    /// <summary>
    /// Read together with CodiEmpresa, because CanalsDbContext joins the creditor on both: company
    /// 2 with 1 here names creditor (2, 1).
    /// </summary>
    public int CodiCreditorAutoFac { get; set; }
    public string Certificat { get; set; } = String.Empty;
    public string ContrasenyaCertificat { get; set; } = String.Empty;
    public bool EfacFirma { get; set; }
    public string EfacNom { get; set; } = String.Empty;
    public string EfacCognom1 { get; set; } = String.Empty;
    public string EfacCognom2 { get; set; } = String.Empty;
    public string FacturesTextPeu { get; set; } = String.Empty;
    public string FacturesTextRegistre { get; set; } = String.Empty;
    public string FacturesLogo { get; set; } = String.Empty;
}
