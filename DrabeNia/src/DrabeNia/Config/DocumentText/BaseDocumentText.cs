/*
 * Builds localised labels for the text printed on documents. Both lookups take their culture from
 * the configured document-text language. "en-GB" is read from the resources' invariant culture and
 * any other value is resolved as a named culture. Subclasses call GetDocumentText to pair a
 * resource default with the user's saved custom wording.
 */
using System.Globalization;
using DrabeNia.Config.DocumentText.Interfaces;
using DrabeNia.Modules.Settings;
using DrabeNia.Properties;

namespace DrabeNia.Config.DocumentText
{
    using DocumentResources = Properties.DocumentResources;

    public class BaseDocumentText
    {
        protected IDocumentSettings documentSettings;
        protected IConfigurationSettings settings;

        public BaseDocumentText(IConfigurationSettings settings, IDocumentSettings documentSettings)
        {
            this.settings = settings;
            this.documentSettings = documentSettings;
        }

        /// <summary>
        /// Two resource lookups feed the item. defaultName gives the default wording. The enum name
        /// of placeType is also used as a key, so PlaceType.Title looks up a resource named
        /// "Title". Both results go into the TextItem with the saved custom name.
        /// </summary>
        protected TextItem GetDocumentText(Section section, PlaceType placeType, string defaultName, string customName)
        {
            var defaultText = GetDocumentTextFromResource(settings.TextOnDocumentsLanguage, defaultName);
            var documentPlaceType = GetDocumentTextFromResource(settings.TextOnDocumentsLanguage, placeType.ToString());
            return new TextItem(section, documentPlaceType, defaultText, customName);
        }

        private static string GetDocumentTextFromResource(string culture, string defaultName)
        {
            // GetCultureInfo throws for a culture name it does not recognise, and GetString
            // returns null when the key is absent.
            return culture == "en-GB"
                ? DocumentResources.ResourceManager.GetString(defaultName, CultureInfo.InvariantCulture)
                : DocumentResources.ResourceManager.GetString(defaultName, CultureInfo.GetCultureInfo(culture));
        }

        /// <summary>
        /// Reads from the general Resources set rather than DocumentResources, using the same
        /// "en-GB"-to-invariant rule.
        /// </summary>
        public string GetString(string resourceName)
        {
            if (settings.TextOnDocumentsLanguage == "en-GB")
            {
                return Resources.ResourceManager.GetString(resourceName, CultureInfo.InvariantCulture);
            }
            return Resources.ResourceManager.GetString(resourceName, CultureInfo.GetCultureInfo(settings.TextOnDocumentsLanguage));
        }
    }
}
