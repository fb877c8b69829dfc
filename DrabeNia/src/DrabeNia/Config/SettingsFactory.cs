/*
 * Gathers the application's settings behind one object: layout direction taken from the
 * user-interface language, one lazily created AppSettings instance, and pass-through properties
 * onto static members of the Configuration class. Only ApplicationSettings keeps state; the other
 * getters read their source again on every access.
 */
using System.Globalization;
using System.Windows;
using DrabeNia.Abstract;
using ConfigurationSettings = DrabeNia.Configuration.Configuration;
using IConfigurationSettings = DrabeNia.Configuration.Abstract.IConfigurationSettings;

namespace DrabeNia.Config
{
    public class SettingsFactory : ISettings
    {
        #region private IAppSettings applicationSettings;

        /// <summary>
        /// Stays null until ApplicationSettings is first read, then holds the one instance this
        /// factory hands out.
        /// </summary>
        private IAppSettings applicationSettings;

        #endregion

        #region public FlowDirection FlowDirection {get;}

        public FlowDirection FlowDirection
        {
            get
            {
                // Looked up on each read, so a changed language setting takes effect at once; for
                // example "ar-SA" is right-to-left and gives RightToLeft. An unrecognized culture
                // name makes the lookup throw.
                return CultureInfo.GetCultureInfo(Properties.Settings.Default.UserInterfaceLanguage).TextInfo.IsRightToLeft
                    ? FlowDirection.RightToLeft
                    : FlowDirection.LeftToRight;
            }
        }

        #endregion

        #region public CultureInfo GetCultureInfo

        public CultureInfo GetCultureInfo
        {
            get { return ConfigurationSettings.GetCultureInfo; }
        }

        #endregion
  
        #region public IAppSettings ApplicationSettings

        public IAppSettings ApplicationSettings
        {
            get
            {
                // Created on the first read; later reads return that same instance.
                if (applicationSettings == null)
                {
                    applicationSettings = new AppSettings();
                }
                return applicationSettings;
            }
        }

        #endregion

        #region public IConfigurationSettings Configuration
        
        public IConfigurationSettings Configuration
        {
            // Forwards to the static Configuration members, as the two properties below do, so
            // nothing is cached here.
            get { return ConfigurationSettings.Settings; }
        }

        #endregion

        public DrabeNia.Configuration.Abstract.IDocumentSettings DocumentSettings
        {
            get { return ConfigurationSettings.DocumentSettings; }
        }

        public DrabeNia.Configuration.Abstract.IGlobalSettings GlobalSettings
        {
            get { return ConfigurationSettings.GlobalSettings; }
        }
    }
}
