/*
 * Holds a salesman as plain data, with IsActive as a stored flag.
 */
namespace DrabeNia.Data.Model
{
    /// <summary>
    /// A salesman.
    /// </summary>
    public class SalesmanModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
    }
}
