/*
 * Simple category with an id, a name and a short name. The constructors chain: the parameterless
 * one sets both names to empty strings, and the three-argument one sets the names before assigning
 * the id.
 */
using System.ComponentModel;

namespace FakturaMVVM.Model
{
    public class Category
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }

        #region Constructors
        public Category() : this(string.Empty, string.Empty) { }
        public Category(string name, string shortName)
        {
            Name = name;
            ShortName = shortName;
        }
        public Category(int id, string name, string shortName) : this(name, shortName)
        {
            ID = id;
        }
        #endregion
    }
}
