/*
 * Registers a two-way AutoMapper mapping between the stored business record and its display model.
 */
using AutoMapper;
using DrabeNia.Data.Model;
using DrabeNia.Model;

namespace DrabeNia.MapperBootstrap.Profiles
{
    public class BusinessModelProfile : Profile
    {
        public BusinessModelProfile()
        {
            CreateMap<BusinessModel, BusinessDisplayModel>().ReverseMap();
        }
    }
}
