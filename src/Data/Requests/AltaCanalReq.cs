/*
 * Carries the field values for an AltaCanal operation as a MediatR request. The sender dispatches
 * it through MediatR, and the handler registered for this type answers with a Result wrapping
 * AltaCanalRes. The record only holds data and runs no logic of its own.
 */
using Blazored.FluentValidation;
using MyApp.Common.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Localization;
using MyApp.Application.Infrastructure.Interfaces.Commands;
using MyApp.Canals.StdFormPlugin.Data.Responses;
using MyApp.Common.Wrapper;
using System;
using MediatR;

namespace MyApp.Canals.StdFormPlugin.Data.Requests;

/// <summary>
/// Because this is a record, two instances with equal property values compare equal. The set
/// accessors let callers change any value after construction, unlike the init-only
/// EliminarCanalReq.
/// </summary>
public record AltaCanalReq : IFeatureReq, IRequest<Result<AltaCanalRes>>
{
    public int CodiEmpresa { get; set; }
    public int CodiCanal { get; set; }
    /// <summary>
    /// Every string property starts as String.Empty, so a freshly built request holds no null
    /// strings unless a caller assigns null explicitly.
    /// </summary>
    public string NomCanal { get; set; } = String.Empty;
    public int CodiTipusIvaPorts { get; set; }
    public string NomEmpresa { get; set; } = String.Empty;
    public string Activitat { get; set; } = String.Empty;
    public string Adreca { get; set; } = String.Empty;
    public string CodiPais { get; set; } = String.Empty;
    public string CodiPostal { get; set; } = String.Empty;
    public string Poblacio { get; set; } = String.Empty;
    public string Provincia { get; set; } = String.Empty;
    /// <summary>
    /// When left unset, this holds the enum's zero value, just as the int properties default to 0.
    /// </summary>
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
