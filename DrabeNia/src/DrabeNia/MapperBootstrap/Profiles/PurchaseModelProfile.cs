/*
 * Registers AutoMapper rules that fill a purchase display model with names and a payment total
 * looked up through the constructor's repository, plus a purchase-to-purchase map. The lambdas
 * capture the repository, so its collections are queried whenever a purchase is mapped.
 */
using AutoMapper;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Purchases.Model;
using System.Linq;

namespace DrabeNia.MapperBootstrap.Profiles
{
    /// <summary>
    /// Defines the <see cref="PurchaseModelProfile" />.
    /// </summary>
    public class PurchaseModelProfile : Profile
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PurchaseModelProfile"/> class.
        /// </summary>
        /// <param name="repository">The repository<see cref="IRepository"/>.</param>
        public PurchaseModelProfile(IRepository repository)
        {
            // Each name is the first match's Name, or an empty string when no record has the id;
            // Payments sums Amount over the payments carrying this purchase's Id, so amounts 10
            // and 15 give 25 and no payments give 0.
            this.CreateMap<PurchaseModel, PurchaseDisplayModel>()
                 .ForMember(dest => dest.PaymentMethod, opt => opt.MapFrom(src => repository.PaymentMethodRepository.Collection.Where(p => p.Id == src.PaymentMethodId).Any() ? repository.PaymentMethodRepository.Collection.Where(p => p.Id == src.PaymentMethodId).First().Name : ""))
                 .ForMember(dest => dest.SupplierName, opt => opt.MapFrom(src => repository.CustomerRepository.Collection.Where(c => c.Id == src.SupplierId).Any() ? repository.CustomerRepository.Collection.Where(c => c.Id == src.SupplierId).First().Name : ""))
                 .ForMember(dest => dest.SalesmanName, opt => opt.MapFrom(src => repository.SalesmanRepository.Collection.Where(s => s.Id == src.UserId).Any() ? repository.SalesmanRepository.Collection.Where(s => s.Id == src.UserId).First().Name : ""))
                 .ForMember(dest => dest.Payments, opt => opt.MapFrom(src => repository.PurchasePaymentRepository.Collection.Where(p => p.PurchaseId == src.Id).Sum(s => s.Amount)));
            // Same-type map by matching member names, usable to copy one purchase's values into
            // another instance.
            this.CreateMap<PurchaseModel, PurchaseModel>();
        }
    }
}
