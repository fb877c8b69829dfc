/*
 * Declares the single Save call shared by the settings contracts that extend it.
 */
namespace DrabeNia.Modules.Settings
{
    public interface ISettingsSave
    {
        void Save();
    }  
}
