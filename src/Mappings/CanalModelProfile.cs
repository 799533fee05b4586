/*
 * Registers AutoMapper maps that turn a Canal entity into the form's CanalModel and a Pais into
 * its minimal projection, and turn the form model back into create and modify requests.
 */
using AutoMapper;
using MyApp.Application.Features.PaisFeatures.Projections;
using MyApp.Canals.StdFormPlugin.Data.Models;
using MyApp.Canals.StdFormPlugin.Data.Requests;
using MyApp.Domain.Entities;

namespace MyApp.Canals.StdFormPlugin.Mappings
{
    public class CanalModelProfile : Profile
    {
        public CanalModelProfile()
        {
            CreateMap<Canal, CanalModel>();
            CreateMap<Pais, PaisMinimalRes>();
            CreateMap<CanalModel, AltaCanalReq>();
            CreateMap<CanalModel, ModificarCanalReq>();
        }
    }
}
