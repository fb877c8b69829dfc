/*
 * Gathers all program settings behind one contract. It groups the application, configuration,
 * document, global, report, key and custom fee button sections, and adds display values such as
 * flow direction, decimal places, currency, fonts and two cultures. Only the two CultureInfo
 * properties are settable, and GetLocalizedResurceString maps a resource name to a string.
 */
using DrabeNia.Modules;
using DrabeNia.Modules.Settings;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Media;

namespace DrabeNia.Abstract
{
    public interface ISettings
    {
        FlowDirection FlowDirection { get; }

        IAppSettings ApplicationSettings { get; }

        IConfigurationSettings Configuration { get; }

        IDocumentSettings DocumentSettings { get; }

        DrabeNia.Shared.IGlobalSettings GlobalSettings { get; }

        IReportSettings ReportSettings { get; }

        IKeysSettings KeysSettings { get; }

        ICustomFeeButtonSettings CustomFeeButtonSettings { get; }

        int DecimalPlaces { get; }

        CultureInfo CultureInfo { get; set; }

        CultureInfo CalendarCultureInfo { get; set; }

        Currency Currency { get; }

        string GetLocalizedResurceString(string name);

        List<FontFamily> FontFamilies { get; }
    }
}
