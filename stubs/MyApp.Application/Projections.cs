// Stand-in for the product's MyApp.Application package: projections, specification, markers and models.
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using MyApp.Domain.Entities;

namespace MyApp.Application.Features.PaisFeatures.Projections
{
    public record PaisMinimalRes
    {
        public string CodiPais { get; init; } = string.Empty;
        public string NomPais { get; init; } = string.Empty;
    }
}

namespace MyApp.Application.Features.TipusIvaFeatures.Projections
{
    public record TipusIvaMinimalRes
    {
        public int CodiTipusIva { get; init; }
        public string NomIva { get; init; } = string.Empty;
        public decimal PercentIva { get; init; }
        public decimal PercentRecarrec { get; init; }
    }
}

namespace MyApp.Application.Features.CreditorFeatures.Projections
{
    public record CreditorMinimalRes
    {
        public int CodiEmpresa { get; init; }
        public int CodiCreditor { get; init; }
        public string NomFiscal { get; init; } = string.Empty;
    }
}

namespace MyApp.Application.Features.EmpresaFeatures.Projections
{
    public record EmpresaExtraInfoMinimalRes(int CodiEmpresa, string NomEmpresa, string Activitat, string Adreca,
        string Poblacio, string Provincia, string Nif, string Telefon, string Fax);
}

namespace MyApp.Application.Features.CanalFeatures.Specifications
{
    public class GetCanalPerIdSpc(Guid id)
    {
        public Expression<Func<Canal, bool>> ToExpression() => canal => canal.Id == id;
    }
}

namespace MyApp.Application.Infrastructure.DbMessages
{
    /// <summary>Message key of a database result code.</summary>
    public static class DbResultsMap
    {
        public static string GetDbMessageMap(int dbResult) => dbResult switch
        {
            > 0 => "Operació realitzada correctament!",
            0 => "Registre no trobat!",
            -1 => "Registre invàlid, revisa els camps!",
            _ => "Error de base de dades!",
        };
    }
}

namespace MyApp.Application.Infrastructure.Interfaces.Commands
{
    public interface IFeatureReq { }
    public interface IAltaRes { }
    public interface IModificarRes { }
    public interface IEliminarRes { }
}

namespace MyApp.Application.Infrastructure.Models
{
    /// <summary>Bindable model: SetField raises PropertyChanged only when the value really changes.</summary>
    public abstract class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        public bool IsNew { get; private set; }
        public bool IsDirty { get; private set; }

        public void SetIsNew() => IsNew = true;
        public void SetIsClean() => IsDirty = false;

        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string? propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            IsDirty = true;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }
    }
}

namespace MyApp.Application.Infrastructure.Auth
{
    /// <summary>Company of the signed-in session.</summary>
    public record SessioDto(int CodiEmpresa, string NomEmpresa);

    public interface ISessioInfoService
    {
        SessioDto GetSessio();
    }
}
