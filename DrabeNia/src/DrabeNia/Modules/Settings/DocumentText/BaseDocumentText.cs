/*
 * Builds localized label text for printed documents. GetDocumentText reads two strings from
 * DocumentResources, one by the caller's default key and one by the PlaceType name, and wraps them
 * with the stored custom name in a TextItem. GetString reads a single string from Resources. Both
 * choose the culture from settings.TextOnDocumentsLanguage on every call, so a language change
 * applies to the next read.
 */
using System.Globalization;
using DrabeNia.Properties;

namespace DrabeNia.Modules.Settings.DocumentText;

public class BaseDocumentText
{
    protected IDocumentSettings documentSettings;
    protected IConfigurationSettings settings;

    public BaseDocumentText(IConfigurationSettings settings, IDocumentSettings documentSettings)
    {
        this.settings = settings;
        this.documentSettings = documentSettings;
    }

    protected TextItem GetDocumentText(Section section, PlaceType placeType, string defaultName, string customName)
    {
        string name = null;
        string value = null;

        // "en-GB" maps to the invariant culture, so the neutral resources are used; any other name
        // goes through CultureInfo.GetCultureInfo, which throws for an unknown or null name.
        if (settings.TextOnDocumentsLanguage == "en-GB")
        {
            name = DocumentResources.ResourceManager.GetString(defaultName, CultureInfo.InvariantCulture);
            value = DocumentResources.ResourceManager.GetString(placeType.ToString(), CultureInfo.InvariantCulture);
        }
        else
        {
            name = DocumentResources.ResourceManager.GetString(defaultName, CultureInfo.GetCultureInfo(settings.TextOnDocumentsLanguage));
            value = DocumentResources.ResourceManager.GetString(placeType.ToString(), CultureInfo.GetCultureInfo(settings.TextOnDocumentsLanguage));
        }

        // Either string is null when its key is missing from the resources; value, looked up by
        // the PlaceType name, comes before name in the constructor arguments.
        return new TextItem(section, value, name, customName);
    }

    public string GetString(string resourceName)
    {
        if (settings.TextOnDocumentsLanguage == "en-GB")
            return Resources.ResourceManager.GetString(resourceName, CultureInfo.InvariantCulture);

        return Resources.ResourceManager.GetString(resourceName, CultureInfo.GetCultureInfo(settings.TextOnDocumentsLanguage));
    }
}
