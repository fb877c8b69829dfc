/*
 * Holds one sort choice: the field to order by, its shown name and the sort direction.
 */
using DrabeNia.Data;

namespace DrabeNia.Reports
{
    public class OrderByItem
    {
        public OrderByType OrderBy { get; set; }
        public string Name { get; set; }
        public bool Descending { get; set; }

        /// <summary>
        /// Returns Name, so the item shows as its name wherever it is turned into text.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
