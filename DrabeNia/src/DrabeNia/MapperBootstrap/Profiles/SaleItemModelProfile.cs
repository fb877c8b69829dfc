/*
 * Registers the AutoMapper map that turns a sale line's display model into the detail model that
 * is stored.
 */
using AutoMapper;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Sales.Model;

namespace DrabeNia.MapperBootstrap.Profiles
{
    public class SaleItemModelProfile : Profile
    {
        public SaleItemModelProfile()
        {
            // Reads the product and the three tax rate ids from their linked objects; other
            // members map by matching names.
            CreateMap<SaleItemDisplayModel, SaleDetailModel>()
                .ForMember(dest => dest.ProductId, opt => opt.MapFrom(src => src.Product.Id))
                .ForMember(dest => dest.TaxRateId, opt => opt.MapFrom(src => src.TaxRate.Id))
                .ForMember(dest => dest.TaxRate2Id, opt => opt.MapFrom(src => src.TaxRate2.Id))
                .ForMember(dest => dest.TaxRate3Id, opt => opt.MapFrom(src => src.TaxRate3.Id));
        }
    }
}
