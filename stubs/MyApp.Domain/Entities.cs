// Stand-in for the product's MyApp.Domain package: the entities the channel form reads and writes.
using MyApp.Common.Enums;

namespace MyApp.Domain.Entities;

/// <summary>Sales channel of a company; key CodiEmpresa + CodiCanal. "" / 0 in a code means none chosen.</summary>
public class Canal
{
    private Canal() { }

    public Canal(Guid id, int codiEmpresa, int codiCanal, string nomCanal, int codiTipusIvaPorts, string nomEmpresa,
        string activitat, string adreca, string codiPais, string codiPostal, string poblacio, string provincia,
        ClasseTercerEnum codiClasseCanal, string nif, string telefon, string fax, string aeatNif, string aeatNomEmpresa,
        string aeatNifRepresentant, string aeatTelefon, string aeatPersonaContacte, string aeatRutaDirectori,
        int codiCreditorAutoFac, string certificat, string contrasenyaCertificat, bool efacFirma, string efacNom,
        string efacCognom1, string efacCognom2, string facturesTextPeu, string facturesTextRegistre, string facturesLogo)
    {
        Id = id;
        CodiEmpresa = codiEmpresa;
        CodiCanal = codiCanal;
        ModificarCanal(nomCanal, codiTipusIvaPorts, nomEmpresa, activitat, adreca, codiPais, codiPostal, poblacio, provincia,
            codiClasseCanal, nif, telefon, fax, aeatNif, aeatNomEmpresa, aeatNifRepresentant, aeatTelefon, aeatPersonaContacte,
            aeatRutaDirectori, codiCreditorAutoFac, certificat, contrasenyaCertificat, efacFirma, efacNom, efacCognom1,
            efacCognom2, facturesTextPeu, facturesTextRegistre, facturesLogo);
    }

    public void ModificarCanal(string nomCanal, int codiTipusIvaPorts, string nomEmpresa, string activitat, string adreca,
        string codiPais, string codiPostal, string poblacio, string provincia, ClasseTercerEnum codiClasseCanal, string nif,
        string telefon, string fax, string aeatNif, string aeatNomEmpresa, string aeatNifRepresentant, string aeatTelefon,
        string aeatPersonaContacte, string aeatRutaDirectori, int codiCreditorAutoFac, string certificat,
        string contrasenyaCertificat, bool efacFirma, string efacNom, string efacCognom1, string efacCognom2,
        string facturesTextPeu, string facturesTextRegistre, string facturesLogo)
    {
        NomCanal = nomCanal;
        CodiTipusIvaPorts = codiTipusIvaPorts;
        NomEmpresa = nomEmpresa;
        Activitat = activitat;
        Adreca = adreca;
        CodiPais = codiPais;
        CodiPostal = codiPostal;
        Poblacio = poblacio;
        Provincia = provincia;
        CodiClasseCanal = codiClasseCanal;
        Nif = nif;
        Telefon = telefon;
        Fax = fax;
        AeatNif = aeatNif;
        AeatNomEmpresa = aeatNomEmpresa;
        AeatNifRepresentant = aeatNifRepresentant;
        AeatTelefon = aeatTelefon;
        AeatPersonaContacte = aeatPersonaContacte;
        AeatRutaDirectori = aeatRutaDirectori;
        CodiCreditorAutoFac = codiCreditorAutoFac;
        Certificat = certificat;
        ContrasenyaCertificat = contrasenyaCertificat;
        EfacFirma = efacFirma;
        EfacNom = efacNom;
        EfacCognom1 = efacCognom1;
        EfacCognom2 = efacCognom2;
        FacturesTextPeu = facturesTextPeu;
        FacturesTextRegistre = facturesTextRegistre;
        FacturesLogo = facturesLogo;
    }

    public Guid Id { get; private set; }
    public int CodiEmpresa { get; private set; }
    public int CodiCanal { get; private set; }
    public string NomCanal { get; private set; } = string.Empty;
    public int CodiTipusIvaPorts { get; private set; }
    public string NomEmpresa { get; private set; } = string.Empty;
    public string Activitat { get; private set; } = string.Empty;
    public string Adreca { get; private set; } = string.Empty;
    public string CodiPais { get; private set; } = string.Empty;
    public string CodiPostal { get; private set; } = string.Empty;
    public string Poblacio { get; private set; } = string.Empty;
    public string Provincia { get; private set; } = string.Empty;
    public ClasseTercerEnum CodiClasseCanal { get; private set; }
    public string Nif { get; private set; } = string.Empty;
    public string Telefon { get; private set; } = string.Empty;
    public string Fax { get; private set; } = string.Empty;
    public string AeatNif { get; private set; } = string.Empty;
    public string AeatNomEmpresa { get; private set; } = string.Empty;
    public string AeatNifRepresentant { get; private set; } = string.Empty;
    public string AeatTelefon { get; private set; } = string.Empty;
    public string AeatPersonaContacte { get; private set; } = string.Empty;
    public string AeatRutaDirectori { get; private set; } = string.Empty;
    public int CodiCreditorAutoFac { get; private set; }
    public string Certificat { get; private set; } = string.Empty;
    public string ContrasenyaCertificat { get; private set; } = string.Empty;
    public bool EfacFirma { get; private set; }
    public string EfacNom { get; private set; } = string.Empty;
    public string EfacCognom1 { get; private set; } = string.Empty;
    public string EfacCognom2 { get; private set; } = string.Empty;
    public string FacturesTextPeu { get; private set; } = string.Empty;
    public string FacturesTextRegistre { get; private set; } = string.Empty;
    public string FacturesLogo { get; private set; } = string.Empty;

    public Pais? Pais { get; private set; }
    public TipusIva? TipusIvaPorts { get; private set; }
    public Creditor? CreditorAutoFac { get; private set; }
}

public class Pais
{
    public string CodiPais { get; set; } = string.Empty;
    public string NomPais { get; set; } = string.Empty;
}

public class TipusIva
{
    public int CodiTipusIva { get; set; }
    public string NomIva { get; set; } = string.Empty;
    public decimal PercentIva { get; set; }
    public decimal PercentRecarrec { get; set; }
}

/// <summary>Creditor of one company; key CodiEmpresa + CodiCreditor.</summary>
public class Creditor
{
    public int CodiEmpresa { get; set; }
    public int CodiCreditor { get; set; }
    public string NomFiscal { get; set; } = string.Empty;
}

/// <summary>Company data a new channel is prefilled with.</summary>
public class Empresa
{
    public int CodiEmpresa { get; set; }
    public string NomEmpresa { get; set; } = string.Empty;
    public string Activitat { get; set; } = string.Empty;
    public string Adreca { get; set; } = string.Empty;
    public string Poblacio { get; set; } = string.Empty;
    public string Provincia { get; set; } = string.Empty;
    public string Nif { get; set; } = string.Empty;
    public string Telefon { get; set; } = string.Empty;
    public string Fax { get; set; } = string.Empty;
}
