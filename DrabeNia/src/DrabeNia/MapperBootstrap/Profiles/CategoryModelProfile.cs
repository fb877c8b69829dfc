using AutoMapper;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Categories.Model;

namespace DrabeNia.MapperBootstrap.Profiles
{
    /// <summary>
    /// Defines the <see cref="CategoryModelProfile" />.
    /// </summary>
    public class CategoryModelProfile : Profile
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CategoryModelProfile"/> class.
        /// </summary>
        public CategoryModelProfile()
        {
            // ReverseMap makes the mapping two-way, so category display models can be turned back
            // into stored models using the same member names.
            this.CreateMap<CategoryModel, CategoryDisplayModel>().ReverseMap();
        }
    }
}
