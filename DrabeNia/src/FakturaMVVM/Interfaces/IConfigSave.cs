using System.Linq;

namespace FakturaMVVM.Interfaces
{
    /// <summary>
    /// Interface defining an object that has a method of Save.
    /// Save commits and saves information from an object to the 
    /// database.
    /// </summary>
    public interface IConfigSave
    {
        /// <summary>
        /// Commits and saves information from an object to the 
        /// database.
        /// </summary>
        void Save();
    }
}
