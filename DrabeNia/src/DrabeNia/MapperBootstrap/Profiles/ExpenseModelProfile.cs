/*
 * Maps stored expenses to display rows and back. Toward the display side, the category and payment
 * method names are looked up by id in the repository passed to the constructor, and an empty
 * string is used when no row matches. The reverse map relies on AutoMapper's default matching by
 * member name.
 */
using AutoMapper;
using DrabeNia.Data;
using DrabeNia.Modules.Expenses.Model;
using System.Linq;

namespace DrabeNia.MapperBootstrap.Profiles
{
    public class ExpenseModelProfile : Profile
    {
        public ExpenseModelProfile(IRepository repository)
        {
            // Each name lookup runs once per mapped expense and queries the collection twice: once
            // to test for a match and once to take the first one.
            CreateMap<Data.Model.ExpenseModel, ExpenseDisplayModel>().ForMember(dest => dest.CategoryName, opt => opt.MapFrom(src => repository.CategoryRepository.Collection.Where(c => c.Id == src.CategoryId).Any() ? repository.CategoryRepository.Collection.Where(c => c.Id == src.CategoryId).First().Name : "")).
                ForMember(dest => dest.PaymentMethod, opt => opt.MapFrom(src => repository.PaymentMethodRepository.Collection.Where(p => p.Id == src.PaymentMethodId).Any() ? repository.PaymentMethodRepository.Collection.Where(p => p.Id == src.PaymentMethodId).First().Name : ""));
            CreateMap<ExpenseDisplayModel, Data.Model.ExpenseModel>();
        }
    }
}
