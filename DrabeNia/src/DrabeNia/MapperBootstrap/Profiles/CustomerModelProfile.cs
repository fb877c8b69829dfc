using AutoMapper;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Customers.Model;
using System.Linq;

namespace DrabeNia.MapperBootstrap.Profiles
{
    /// <summary>
    /// Defines the <see cref="CustomerModelProfile" />.
    /// </summary>
    public class CustomerModelProfile : Profile
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CustomerModelProfile"/> class.
        /// </summary>
        /// <param name="repository">The repository<see cref="IRepository"/>.</param>
        public CustomerModelProfile(IRepository repository)
        {
            // The category name is resolved from the category repository on every map, and becomes
            // empty when no category has the customer's CategoryId.
            this.CreateMap<CustomerModel, CustomerDisplayModel>()
                 .ForMember(dest => dest.CategoryName, opt => opt.MapFrom(src => repository.CategoryRepository.Collection.Where(c => c.Id == src.CategoryId).Any() ? repository.CategoryRepository.Collection.Where(c => c.Id == src.CategoryId).First().Name : ""));
            // Reverse map is declared separately and maps by name only, so CategoryName is not
            // written back.
            this.CreateMap<CustomerDisplayModel, CustomerModel>();
        }
    }
}
