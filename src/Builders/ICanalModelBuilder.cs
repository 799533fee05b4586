/*
 * Declares the two assignment steps that CanalModelDirector calls on a builder.
 */
namespace MyApp.Canals.StdFormPlugin.Builders;

public interface ICanalModelBuilder
{
    void AssignaDadesTreball(int codiEmpresa);
    void AssignaDadesEmpresa(string nomEmpresa, string activitat, string adreca, string poblacio, string provincia, string nif, string telefon, string fax);
}
