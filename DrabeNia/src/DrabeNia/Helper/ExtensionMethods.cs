using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using DrabeNia.Data;
using DrabeNia.Properties;

namespace DrabeNia
{
    public static class ExtensionMethods
    {
        public static ObservableCollection<T> ToObservableCollection<T>(this IEnumerable<T> source) => new ObservableCollection<T>(source);

        /// <summary>
        /// A whole number is written with five digits ("42" gives "00042") so that numbers sort
        /// as text; any other text is returned as it is.
        /// </summary>
        public static string ConvertToNumber(this string text) =>
            long.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out var number) ? number.ToString("D5", CultureInfo.InvariantCulture) : text;

        /// <summary>
        /// The quarter of the year, 1 to 4.
        /// </summary>
        public static int GetQuarter(this DateTime date) => (date.Month + 2) / 3;

        public static bool CalendarExists(this CultureInfo culture, Calendar calendar) =>
            culture.OptionalCalendars.Any(c => c.GetType() == calendar.GetType());

        /// <summary>
        /// The document type's name in the interface language.
        /// </summary>
        public static string DocumentName(this DocumentType type) => Resources.ResourceManager.GetString(type.ToString()) ?? type.ToString();

        /// <summary>
        /// A key stored by its name; an empty or unknown name is no key.
        /// </summary>
        public static Key ConvertToInputKey(this string key) => Enum.TryParse(key, out Key result) ? result : Key.None;

        /// <summary>
        /// Modifiers stored by their names ("Control, Shift"); an empty or unknown text is none.
        /// </summary>
        public static ModifierKeys ConvertToInputKeyModifier(this string modifiers) =>
            Enum.TryParse(modifiers, out ModifierKeys result) ? result : ModifierKeys.None;
    }
}
