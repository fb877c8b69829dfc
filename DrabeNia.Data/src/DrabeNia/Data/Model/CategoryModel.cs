namespace DrabeNia.Data.Model
{
    /// <summary>
    /// A category of products, customers or expenses (see CategoryType).
    /// </summary>
    public class CategoryModel
    {
        public int Id { get; set; }
        public int TypeId { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
    }
}
