/*
 * Sets up AutoMapper maps for sales: one from a stored sale to its display model, and one from
 * SaleModel to SaleModel, which copies a sale's fields onto another instance. The lambdas capture
 * the injected repository, so each mapping looks up the repository collections as they are at that
 * moment.
 */
using AutoMapper;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Sales.Model;
using System.Linq;

namespace DrabeNia.MapperBootstrap.Profiles
{
    public class SaleModelProfile : Profile
    {
        public SaleModelProfile(IRepository repository)
        {
            // Each name lookup runs Any before First, so an id with no match maps to an empty
            // string instead of throwing. Payments adds up the amounts of every sale payment whose
            // SaleId matches, giving 0 when there are none; payments of 20 and 30.5 give 50.5.
            CreateMap<SaleModel, SaleDisplayModel>()
                            .ForMember(dest => dest.PaymentMethod, opt => opt.MapFrom(src => repository.PaymentMethodRepository.Collection.Any(p => p.Id == src.PaymentMethodId) == true ? repository.PaymentMethodRepository.Collection.Where(p => p.Id == src.PaymentMethodId).First<PaymentMethodModel>().Name : ""))
                            .ForMember(dest => dest.CustomerName, opt => opt.MapFrom(src => repository.CustomerRepository.Collection.Any(c => c.Id == src.CustomerId) == true ? repository.CustomerRepository.Collection.Where(c => c.Id == src.CustomerId).First<DrabeNia.Data.Model.CustomerModel>().Name : ""))
                            .ForMember(dest => dest.PostCode, opt => opt.MapFrom(src => repository.CustomerRepository.Collection.Any(c => c.Id == src.CustomerId) == true ? repository.CustomerRepository.Collection.Where(c => c.Id == src.CustomerId).First<DrabeNia.Data.Model.CustomerModel>().PostCode : ""))
                            .ForMember(dest => dest.SalesmanName, opt => opt.MapFrom(src => repository.SalesmanRepository.Collection.Any(s => s.Id == src.SalesmanId) == true ? repository.SalesmanRepository.Collection.Where(s => s.Id == src.SalesmanId).First<DrabeNia.Data.Model.SalesmanModel>().Name : "" ))
                            .ForMember(dest => dest.Payments, opt => opt.MapFrom(src => repository.SalePaymentRepository.Collection.Where(p => p.SaleId == src.Id).Sum(s => s.Amount)));

            CreateMap<SaleModel, SaleModel>();
        }
    }
}
