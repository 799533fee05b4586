/*
 * Builds the Entity Framework Core model for the channel example. It keys the lookup tables and
 * gives a channel a composite key scoped to its company, plus a unique Guid. It links each channel
 * to three optional lookups that every channel query brings along. It also declares seed rows,
 * which are part of the model and so reach the database only when the schema is created from it.
 */
using Microsoft.EntityFrameworkCore;
using MyApp.Common.Enums;
using MyApp.Domain.Entities;

namespace MyApp.Canals.Example;

/// <summary>
/// The example's database. A channel's country, VAT type and creditor are optional: "" or 0 means
/// none, so the connection string turns off SQLite's foreign key checks and they load by left join.
/// </summary>
public class CanalsDbContext(DbContextOptions<CanalsDbContext> options) : DbContext(options)
{
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        modelBuilder.Entity<Pais>().HasKey(p => p.CodiPais);
        // TipusIva, like Empresa below, has a single int key, which EF Core would by convention
        // treat as generated by the database; ValueGeneratedNever makes every insert carry its own
        // code, so the seeded 1 and 2 stay as written.
        modelBuilder.Entity<TipusIva>().HasKey(t => t.CodiTipusIva);
        modelBuilder.Entity<TipusIva>().Property(t => t.CodiTipusIva).ValueGeneratedNever();
        // Creditor codes restart per company: the seed below has creditor 1 under both company 1
        // and company 2, and the pair tells them apart.
        modelBuilder.Entity<Creditor>().HasKey(c => new { c.CodiEmpresa, c.CodiCreditor });
        modelBuilder.Entity<Empresa>().HasKey(e => e.CodiEmpresa);
        modelBuilder.Entity<Empresa>().Property(e => e.CodiEmpresa).ValueGeneratedNever();

        var canal = modelBuilder.Entity<Canal>();
        canal.HasKey(c => new { c.CodiEmpresa, c.CodiCanal });
        canal.HasIndex(c => c.Id).IsUnique();
        canal.HasOne(c => c.Pais).WithMany().HasForeignKey(c => c.CodiPais).IsRequired(false);
        canal.HasOne(c => c.TipusIvaPorts).WithMany().HasForeignKey(c => c.CodiTipusIvaPorts).IsRequired(false);
        // The creditor link reuses the channel's own CodiEmpresa, so a channel can only point at a
        // creditor of its company.
        canal.HasOne(c => c.CreditorAutoFac).WithMany().HasForeignKey(c => new { c.CodiEmpresa, c.CodiCreditorAutoFac }).IsRequired(false);
        canal.Navigation(c => c.Pais).AutoInclude();
        canal.Navigation(c => c.TipusIvaPorts).AutoInclude();
        canal.Navigation(c => c.CreditorAutoFac).AutoInclude();

        modelBuilder.Entity<Empresa>().HasData(
            new Empresa { CodiEmpresa = 1, NomEmpresa = "Empresa u", Activitat = "Distribució", Adreca = "Carrer Major, 1", Poblacio = "Girona", Provincia = "Girona", Nif = "B17000001", Telefon = "972000001", Fax = "972000002" },
            new Empresa { CodiEmpresa = 2, NomEmpresa = "Empresa dos", Activitat = "Serveis", Adreca = "Rambla, 2", Poblacio = "Lleida", Provincia = "Lleida", Nif = "B25000002", Telefon = "973000001" });
        modelBuilder.Entity<Pais>().HasData(
            new Pais { CodiPais = "AD", NomPais = "Andorra" },
            new Pais { CodiPais = "ES", NomPais = "Espanya" },
            new Pais { CodiPais = "FR", NomPais = "França" });
        modelBuilder.Entity<TipusIva>().HasData(
            new TipusIva { CodiTipusIva = 1, NomIva = "General", PercentIva = 21m, PercentRecarrec = 5.2m },
            new TipusIva { CodiTipusIva = 2, NomIva = "Reduït", PercentIva = 10m, PercentRecarrec = 1.4m });
        modelBuilder.Entity<Creditor>().HasData(
            new Creditor { CodiEmpresa = 1, CodiCreditor = 1, NomFiscal = "Transports Costa SL" },
            new Creditor { CodiEmpresa = 1, CodiCreditor = 2, NomFiscal = "Embalatges Pla SA" },
            new Creditor { CodiEmpresa = 2, CodiCreditor = 1, NomFiscal = "Logística Segre SL" });
        // Seed data cannot carry navigations, so this channel of company 2 links through the codes
        // "ES", 1 and 1 among its arguments, which resolve to Espanya, General and creditor (2, 1)
        // rather than (1, 1).
        canal.HasData(new Canal(Guid.Parse("2b7e1c52-4f0a-4d36-9a51-0c2d9e7f8a10"), 2, 1, "Botiga Lleida", 1, "Empresa dos",
            "Serveis", "Rambla, 2", "ES", "25001", "Lleida", "Lleida", ClasseTercerEnum.Client, "B25000002", "973000001", "",
            "", "", "", "000000000", "", "", 1, "", "", false, "", "", "", "", "", ""));
    }
}
