/*
 * Holds the editable fields of a channel record as properties whose setters all go through
 * SetField. Text fields start as empty strings and numeric codes start at 0, except that
 * AeatTelefon starts as a run of zeros and the class code starts at Proveidor. Four object-valued
 * properties (Pais, TipusIva, Creditor, CanalClasse) hold the combo selections, and each one
 * copies its code into the matching scalar whenever it is set.
 */
using MyApp.Application.Features.PaisFeatures.Projections;
using MyApp.Application.Features.TipusIvaFeatures.Projections;
using System.ComponentModel.DataAnnotations;
using MyApp.Common.Enums;
using MyApp.Application.Features.CreditorFeatures.Projections;
using MyApp.Application.Infrastructure.Models;

namespace MyApp.Canals.StdFormPlugin.Data.Models;

public class CanalModel: BaseModel {
	public CanalModel() {
	}
	private string nomCanal = string.Empty;
	private string nomEmpresa = string.Empty;
	private string activitat = string.Empty;
	private string adreca = string.Empty;
	private string codiPais = string.Empty;
	private string codiPostal = string.Empty;
	private string poblacio = string.Empty;
	private string provincia = string.Empty;
	/// <summary>
	/// Same value that CanalClasse falls back to when it is set to null.
	/// </summary>
	private ClasseTercerEnum codiClasseCanal = ClasseTercerEnum.Proveidor;
	private string nif = string.Empty;
	private string telefon = string.Empty;
	private string fax = string.Empty;
	private string aeatNif = string.Empty;
	private string aeatNomEmpresa = string.Empty;
	private string aeatNifRepresentant = string.Empty;
	private string aeatTelefon = "000000000";
	private string aeatPersonaContacte = string.Empty;
	private string aeatRutaDirectori = string.Empty;
	private string certificat = string.Empty;
	private string contrasenyaCertificat = string.Empty;
	private string efacNom = string.Empty;
	private string efacCognom1 = string.Empty;
	private string efacCognom2 = string.Empty;
	private string facturesTextPeu = string.Empty;
	private string facturesTextRegistre = string.Empty;
	private string facturesLogo = string.Empty;
	/// <summary>
	/// Numeric codes start at 0, which is also the value the TipusIva and Creditor setters write
	/// when the selection is null.
	/// </summary>
	private Guid id;
	private int codiEmpresa;
	private int codiCanal;
	private int codiTipusIvaPorts;
	private int codiCreditorAutoFac;
	private bool efacFirma;
	/// <summary>
	/// The selection objects start null. Setting a code does not fill its selection in, so a model
	/// can carry codes while these stay null.
	/// </summary>
	private PaisMinimalRes _pais;
	private TipusIvaMinimalRes _tipusIva;
	private CreditorMinimalRes _creditor;
	private ClasseTercerTypeWrapper _canalClasse;
	/// <summary>
	/// The controller reads this to reload the record after a successful update.
	/// </summary>
	public Guid Id { get => id; set => SetField(ref id, value); }
	public int CodiEmpresa { get => codiEmpresa; set => SetField(ref codiEmpresa, value); }
	public int CodiCanal { get => codiCanal; set => SetField(ref codiCanal, value); }
	public string NomCanal { get => nomCanal; set => SetField(ref nomCanal, value); }
	public int CodiTipusIvaPorts { get => codiTipusIvaPorts; set => SetField(ref codiTipusIvaPorts, value); }
	public string NomEmpresa { get => nomEmpresa; set => SetField(ref nomEmpresa, value); }
	public string Activitat { get => activitat; set => SetField(ref activitat, value); }
	public string Adreca { get => adreca; set => SetField(ref adreca, value); }
	public string CodiPais { get => codiPais; set => SetField(ref codiPais, value); }
	public string CodiPostal { get => codiPostal; set => SetField(ref codiPostal, value); }
	public string Poblacio { get => poblacio; set => SetField(ref poblacio, value); }
	public string Provincia { get => provincia; set => SetField(ref provincia, value); }
	public ClasseTercerEnum CodiClasseCanal { get => codiClasseCanal; set => SetField(ref codiClasseCanal, value); }
	public string Nif { get => nif; set => SetField(ref nif, value); }
	public string Telefon { get => telefon; set => SetField(ref telefon, value); }
	public string Fax { get => fax; set => SetField(ref fax, value); }
	public string AeatNif { get => aeatNif; set => SetField(ref aeatNif, value); }
	public string AeatNomEmpresa { get => aeatNomEmpresa; set => SetField(ref aeatNomEmpresa, value); }
	public string AeatNifRepresentant { get => aeatNifRepresentant; set => SetField(ref aeatNifRepresentant, value); }
	public string AeatTelefon { get => aeatTelefon; set => SetField(ref aeatTelefon, value); }
	public string AeatPersonaContacte { get => aeatPersonaContacte; set => SetField(ref aeatPersonaContacte, value); }
	public string AeatRutaDirectori { get => aeatRutaDirectori; set => SetField(ref aeatRutaDirectori, value); }
	public int CodiCreditorAutoFac { get => codiCreditorAutoFac; set => SetField(ref codiCreditorAutoFac, value); }
	public string Certificat { get => certificat; set => SetField(ref certificat, value); }
	public string ContrasenyaCertificat { get => contrasenyaCertificat; set => SetField(ref contrasenyaCertificat, value); }
	public bool EfacFirma { get => efacFirma; set => SetField(ref efacFirma, value); }
	public string EfacNom { get => efacNom; set => SetField(ref efacNom, value); }
	public string EfacCognom1 { get => efacCognom1; set => SetField(ref efacCognom1, value); }
	public string EfacCognom2 { get => efacCognom2; set => SetField(ref efacCognom2, value); }
	public string FacturesTextPeu { get => facturesTextPeu; set => SetField(ref facturesTextPeu, value); }
	public string FacturesTextRegistre { get => facturesTextRegistre; set => SetField(ref facturesTextRegistre, value); }
	public string FacturesLogo { get => facturesLogo; set => SetField(ref facturesLogo, value); }
	public PaisMinimalRes Pais {
		get => _pais;
		set {
			SetField(ref _pais, value);
			// The code is derived on every set. Choosing a country copies its CodiPais, and
			// setting null clears CodiPais to an empty string.
			CodiPais = value != null ? value.CodiPais : string.Empty;
		}
	}
	public TipusIvaMinimalRes TipusIva {
		get => _tipusIva;
		set {
			SetField(ref _tipusIva, value);
			// For example, a rate whose CodiTipusIva is 21 sets CodiTipusIvaPorts to 21, and null
			// sets it to 0.
			CodiTipusIvaPorts = value != null ? value.CodiTipusIva : 0;
		}
	}
	public CreditorMinimalRes Creditor {
		get => _creditor;
		set {
			SetField(ref _creditor, value);
			// Null sets CodiCreditorAutoFac to 0. Otherwise the creditor's CodiCreditor is copied.
			CodiCreditorAutoFac = value != null ? value.CodiCreditor : 0;
		}
	}
	public ClasseTercerTypeWrapper CanalClasse {
		get => _canalClasse;
		set {
			SetField(ref _canalClasse, value);
			// Null falls back to Proveidor, matching the field's initial value.
			CodiClasseCanal = value != null ? value.Type : ClasseTercerEnum.Proveidor;
		}
	}

}
