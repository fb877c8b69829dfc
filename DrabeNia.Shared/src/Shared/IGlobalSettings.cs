/*
 * Contract for global settings: a key, a login flag and a save operation.
 */
namespace DrabeNia.Shared
{
    public interface IGlobalSettings
    {
        byte[] Key { get; set; }
        bool UseLogin { get; set; }

        void SaveSettings();
    }
}
