/*
 * Holds the global settings, a key byte array and a login flag, and saves them as gzip-compressed
 * XML at the global settings path.
 */
using DrabeNia.Shared;
using DrabeNia.Shared.Infrastructure;

namespace DrabeNia.Modules.Settings
{
    public class GlobalConfig : IGlobalSettings
    {
        public byte[] Key { get; set; }
        public bool UseLogin { get; set; }

        #region Methods
        public void SaveSettings()
        {
            Serialization.Serialize(Paths.Instance.GlobalSettingsPath, this);
        }
        #endregion
    }
}
