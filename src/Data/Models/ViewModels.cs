using System.ComponentModel.DataAnnotations;
using FluentValidation;
using FluentValidation.Results;
using MyApp.Application.Features.CreditorFeatures.Projections;
using MyApp.Application.Features.PaisFeatures.Projections;
using MyApp.Application.Features.TipusIvaFeatures.Projections;
using MyApp.Common.Enums;

namespace MyApp.Canals.StdFormPlugin.Data.Models;

/// <summary>
/// Editable state bound to every control in CanalForm; lookup fields hold the whole projection
/// chosen in the combo, not just its code.
/// </summary>
public class CanalModel
{
	public int CodiCanal { get; set; }

    /// <summary>
    /// Not nullable, so the validator's NotEmpty check compares it against the type's default
    /// value.
    /// </summary>
    public ClasseTercerTypeWrapper CanalClasse { get; set; }

    public string? NomCanal { get; set; }

    public string? Nif { get; set; }

    public string? NomEmpresa { get; set; }

    public string? Activitat { get; set; }

    public string? Adreca { get; set; }

    public PaisMinimalRes? Pais { get; set; }

    public string? CodiPostal { get; set; }

    public string? Poblacio { get; set; }

    public string? Provincia { get; set; }

    public string? Telefon { get; set; }

    public string? Fax { get; set; } 

    public string? AeatNif { get; set; }

    public string? AeatNomEmpresa { get; set; }

    public string? AeatNifRepresentant { get; set; }

    public string? AeatPersonaContacte { get; set; }

    public string? AeatTelefon { get; set; }

    public string? AeatRutaDirectori { get; set; }

    public string? FacturesLogo { get; set; }

    public string? FacturesTextPeu { get; set; }

    public string? FacturesTextRegistre { get; set; }

    /// <summary>
    /// Bound to the e-invoice signing checkbox; the certificate fields next to it have no rule
    /// tying them to this flag.
    /// </summary>
    public bool EfacFirma { get; set; }

    public string? Certificat { get; set; }

    public string? ContrasenyaCertificat { get; set; }

    public string? EfacNom { get; set; }

    public string? EfacCognom1 { get; set; }

    public string? EfacCognom2 { get; set; }

    public TipusIvaMinimalRes? TipusIva { get; set; }

    public CreditorMinimalRes? Creditor { get; set; }


}

public class CanalRootModel : ModelBase
{
	
}
