/*
 * Configures AutoMapper to turn a purchase line item display model into a detail model, flattening
 * each nested product and tax rate object into its id.
 */
using AutoMapper;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Purchases.ViewModel;

namespace DrabeNia.MapperBootstrap.Profiles
{
    /// <summary>
    /// Defines the <see cref="PurchaseItemModelProfile" />.
    /// </summary>
    public class PurchaseItemModelProfile : Profile
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PurchaseItemModelProfile"/> class.
        /// </summary>
        public PurchaseItemModelProfile()
        {
            // Other members map by matching names; these four rules cover the id members whose
            // values sit inside nested objects.
            this.CreateMap<PurchaseItemDisplayModel, PurchaseDetailModel>()
              .ForMember(dest => dest.ProductId, opt => opt.MapFrom(src => src.Product.Id))
              .ForMember(dest => dest.TaxRateId, opt => opt.MapFrom(src => src.TaxRate.Id))
              .ForMember(dest => dest.TaxRate2Id, opt => opt.MapFrom(src => src.TaxRate2.Id))
              .ForMember(dest => dest.TaxRate3Id, opt => opt.MapFrom(src => src.TaxRate3.Id));
        }
    }
}
