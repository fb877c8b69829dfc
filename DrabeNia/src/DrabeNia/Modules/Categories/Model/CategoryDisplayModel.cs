using DrabeNia.Core;
using DrabeNia.Data;

namespace DrabeNia.Modules.Categories.Model
{
    /// <summary>
    /// A category in the categories list; the mapper copies it to and from CategoryModel by name,
    /// and Type gives its kind from TypeId.
    /// </summary>
    public class CategoryDisplayModel : BaseViewModel
    {
        private string name;
        private string shortName;
        private int typeId;

        public int Id { get; set; }

        public int TypeId
        {
            get { return typeId; }
            set
            {
                typeId = value;
                OnPropertyChanged("TypeId");
                OnPropertyChanged("Type");
            }
        }

        public CategoryType Type => (CategoryType)TypeId;

        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }

        public string ShortName
        {
            get { return shortName; }
            set
            {
                shortName = value;
                OnPropertyChanged("ShortName");
            }
        }
    }
}
