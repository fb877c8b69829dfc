/*
 * Declares the settings shared by every company: a byte-array key, a login switch, and
 * SaveSettings, which persists both; GlobalConfig implements it.
 */
namespace DrabeNia.Configuration.Abstract
{
    public interface IGlobalSettings
    {
        byte[] Key { get; set; }

        bool UseLogin { get; set; }

        void SaveSettings();
    }
}
