/*
 * Builds CanalModel instances in steps. CanalModelDirector calls the builder's two assignment
 * methods in order: the company code first, then the company data. The caller then takes the
 * result from the builder's GetModel. BuildMinimal returns nothing, so the model can only be
 * obtained through GetModel.
 */
using MyApp.Canals.StdFormPlugin.Data.Models;

namespace MyApp.Canals.StdFormPlugin.Builders;

public class CanalModelBuilder : ICanalModelBuilder
{
    private CanalModel _model = new CanalModel();
    
    public CanalModelBuilder()
    {
        Reset();
    }
    
    public void Reset()
    {
        _model = new CanalModel();
    }
    
    public void AssignaDadesTreball(int codiEmpresa)
    {
        _model.CodiEmpresa = codiEmpresa;
    }
    
    public void AssignaDadesEmpresa(string nomEmpresa, string activitat, string adreca, string poblacio, string provincia, string nif, string telefon, string fax)
    {
        _model.NomEmpresa = nomEmpresa;
        _model.Activitat = activitat; 
        _model.Adreca = adreca; 
        _model.Poblacio = poblacio; 
        _model.Provincia = provincia; 
        _model.Nif = nif; 
        _model.Telefon = telefon; 
        _model.Fax = fax; 
    }
    
    public CanalModel GetModel()
    {
        // The same instance that was filled is returned. Reset then swaps the field for a new
        // model, so later assignments cannot alter a model that has already been handed out.
        CanalModel result = _model;
        result.SetIsNew();
        result.SetIsClean();
        Reset();
        return result;
    }
}

public class CanalModelDirector
{
    private ICanalModelBuilder builder;
    public ICanalModelBuilder Builder
    {
        set {
            builder = value;
        }
    }
    /// <summary>
    /// Builder must be set before this call, because the field starts as null.
    /// </summary>
    public void BuildMinimal(int codiEmpresa, string nomEmpresa, string activitat, string adreca, string poblacio, string provincia, string nif, string telefon, string fax)
    {
        builder.AssignaDadesTreball(codiEmpresa);
        builder.AssignaDadesEmpresa(nomEmpresa,activitat,adreca,poblacio,provincia,nif,telefon,fax);
    }
}
