/*
 * Configures AutoMapper conversions from sale and purchase display models to print document
 * models. Each conversion renames the date and document name fields, converts the number with
 * ConvertToNumber, casts the type id to DocumentType, and looks up the counterparty in the
 * customer collection. The lookup runs on every Map call, not when the profile is built.
 */
using AutoMapper;
using DrabeNia.Common;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using System.Linq;
using DrabeNia.Modules.Sales.Model;
using DrabeNia.Modules.Purchases.Model;
using DrabeNia.Print.Model;

namespace DrabeNia.MapperBootstrap.Profiles
{
    public class PrintDocumentModelProfile : Profile
    {

        /// <summary>
        /// The repository is captured by the mapping lambdas and queried on every Map call.
        /// </summary>
        public PrintDocumentModelProfile(IRepository repository)
        {
            // First() throws if no customer has the sale's CustomerId, so printing needs an
            // existing customer.
            CreateMap<SaleDisplayModel, PrintSaleDocumentModel>()
                .ForMember(dest => dest.Customer, opt => opt.MapFrom(src => repository.CustomerRepository.Collection.Where(x => x.Id == src.CustomerId).First()))
                .ForMember(dest => dest.IssueDate, opt => opt.MapFrom(src => src.SaleDate))
                .ForMember(dest => dest.Name, opt => opt.MapFrom(src => src.DocumentName))
                .ForMember(dest => dest.Number, opt => opt.MapFrom(src => src.Number.ConvertToNumber()))
                .ForMember(dest => dest.DocumentType, opt => opt.MapFrom(src => (DocumentType)src.TypeId))
                ;

            // Suppliers are looked up in the customer collection by SupplierId, so each supplier
            // must exist there as a customer. Casting TypeId to DocumentType does no check, so an
            // undefined id passes through as a raw enum value.
            CreateMap<PurchaseDisplayModel, PrintPurchaseDocumentModel>()
                .ForMember(dest => dest.Customer, opt => opt.MapFrom(src => repository.CustomerRepository.Collection.Where(x => x.Id == src.SupplierId).First()))
                .ForMember(dest => dest.IssueDate, opt => opt.MapFrom(src => src.PurchaseDate))
                .ForMember(dest => dest.Name, opt => opt.MapFrom(src => src.DocumentName))
                .ForMember(dest => dest.Number, opt => opt.MapFrom(src => src.Number.ConvertToNumber()))
                .ForMember(dest => dest.DocumentType, opt => opt.MapFrom(src => (DocumentType)src.TypeId))
                ;
        }

    }
}
