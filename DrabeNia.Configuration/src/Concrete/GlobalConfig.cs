/*
 * Stores the two global settings, Key and UseLogin, and persists them by passing the whole object
 * to Serialization.Serialize at Paths.Instance.GlobalSettingsPath. Key stays null until it is
 * assigned or loaded.
 */
using DrabeNia.Configuration.Abstract;
using DrabeNia.Concrete;
using DrabeNia.Shared.Infrastructure;
using System.Security.Cryptography;

namespace DrabeNia.Configuration.Concrete
{
    public class GlobalConfig : IGlobalSettings
    {
        public byte[] Key { get; set; }
        public bool UseLogin { get; set; }

        public void SaveSettings()
        {
            Serialization.Serialize(Paths.Instance.GlobalSettingsPath, this);
        }
    }
}
