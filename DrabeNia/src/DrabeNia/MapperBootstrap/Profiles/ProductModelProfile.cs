/*
 * Sets up AutoMapper conversions between ProductModel and ProductDisplayModel, filling the
 * display-only fields by querying repository collections each time a mapping runs. The constructor
 * builds a deferred query of sale dates grouped by product. The forward map uses it with supplier,
 * category and tax rate lookups, and takes the tax method and settings from the IoC kernel. The
 * reverse map copies only members that match by name.
 */
using AutoMapper;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Infrastructure.IoC;
using DrabeNia.Modules.Products.Model;
using System;
using System.Linq;
using DrabeNia.Abstract;

namespace DrabeNia.MapperBootstrap.Profiles
{
    public class ProductModelProfile : Profile
    {
        /// <summary>
        /// Every lookup lambda below captures repository, so it must stay usable for as long as
        /// this profile's mappings run.
        /// </summary>
        public ProductModelProfile(IRepository repository)
        {
            // Joins each sale to its detail rows on sale Id and groups the detail rows by
            // ProductId; nothing is executed here. A product with no recorded sale gets no group,
            // which is why LastUsed can come out null.
            var groups = repository.SaleRepository.Collection
                .Join(
                    repository.SaleDetailRepository.Collection,
                    d => d.Id,
                    i => i.SaleId,
                    (d, i) => new { d, i }
                )
                .OrderByDescending(c => c.d.SaleDate)
                .GroupBy(c => new { ProductID = c.i.ProductId }, c => new { Detail = c.i, c.d });

            // The sale dates are read again on each mapping, so LastUsed reflects sales recorded
            // after the profile is built. The descending sort before grouping is what makes
            // the first date in each group the latest one.
            var items = groups
                .Select(g => new
                {
                    g.Key.ProductID,
                    IssueDate = g.Select(s => s.d.SaleDate).FirstOrDefault()
                });

            // Each lookup has its own fallback: no supplier row gives CostPrice 0, several rows
            // give the first one's cost, and no category gives an empty name. A tax rate id of 0
            // becomes 1, so TaxRate2Id 0 maps to 1 and TaxRate2 loads the rate with Id 1. TaxRate
            // has no fallback and needs a rate whose Id equals TaxRateId.
            CreateMap<ProductModel, ProductDisplayModel>()
                .ForMember(dest => dest.LastUsed,
                    opt => opt.MapFrom(c => items.Where(x => x.ProductID == c.Id).Select(x => (DateTime?)x.IssueDate).FirstOrDefault()))

                .ForMember(dest => dest.CostPrice,
                    opt => opt.MapFrom(src => repository.SupplierRepository.Collection.Any(s => s.ProductId == src.Id)
                        ? repository.SupplierRepository.Collection.Where(s => s.ProductId == src.Id).First().Cost
                        : 0
                    )
                )
                .ForMember(dest => dest.TaxMethod, opt => opt.MapFrom(src => IoCKernel.Get<ITaxMethod>()))
                .ForMember(dest => dest.Settings, opt => opt.MapFrom(src => IoCKernel.Get<ISettings>()))
                .ForMember(dest => dest.CategoryName, opt => opt.MapFrom(src => repository.CategoryRepository.Collection.Any(c => c.Id == src.CategoryId)
                    ? repository.CategoryRepository.Collection.First(c => c.Id == src.CategoryId).Name
                    : ""))
                .ForMember(dest => dest.TaxRate2Id, opt => opt.MapFrom(src => src.TaxRate2Id == 0 ? 1 : src.TaxRate2Id))
                .ForMember(dest => dest.TaxRate3Id, opt => opt.MapFrom(src => src.TaxRate3Id == 0 ? 1 : src.TaxRate3Id))
                .ForMember(dest => dest.TaxRate,
                    opt =>
                        opt.MapFrom(
                            src =>
                                repository.TaxRateRepository.Collection.Where(
                                    x => x.Id == src.TaxRateId).First()))
                .ForMember(dest => dest.TaxRate2,
                    opt =>
                        opt.MapFrom(
                            src =>
                                repository.TaxRateRepository.Collection.Where(
                                    x => (src.TaxRate2Id == 0 ? x.Id == 1 : x.Id == src.TaxRate2Id))
                                    .First()))
                .ForMember(dest => dest.TaxRate3,
                    opt =>
                        opt.MapFrom(
                            src =>
                                repository.TaxRateRepository.Collection.Where(
                                    x => (src.TaxRate3Id == 0 ? x.Id == 1 : x.Id == src.TaxRate3Id))
                                    .First()));

            // Only same-named members are copied back; none of the lookups above are reversed.
            CreateMap<ProductDisplayModel, ProductModel>();
        }
    }
}
