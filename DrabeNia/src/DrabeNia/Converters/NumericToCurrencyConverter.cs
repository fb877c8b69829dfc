/*
 * Formats a boxed decimal with two decimals, adding the currency symbol when the shared settings
 * ask for it. The culture comes from those settings, not from the binding's culture argument.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;
using DrabeNia.Modules.Settings;
using DrabeNia.Core;

namespace DrabeNia.Converters
{
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    public class NumericToCurrencyConverter : BaseViewModel, IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (IsInDesignMode)
                return String.Empty;

            if (value == null)
                return value;

            // Unboxing needs an exact decimal. Any other boxed type, such as an int, throws
            // InvalidCastException.
            var total = (decimal)value;

            var settings = SettingsFactory.Instance;
            if (settings.Configuration.ShowCurrency)
                return total.ToString("C2", settings.CultureInfo);

            return total.ToString("N2", settings.CultureInfo);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return String.Empty;
        }
    }
}
