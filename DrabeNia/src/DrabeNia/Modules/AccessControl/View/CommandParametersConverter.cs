using System;
using System.Globalization;
using System.Windows.Data;

namespace DrabeNia.Modules.AccessControl.View
{
    /// <summary>
    /// Hands the values of a MultiBinding to a command as one object[]; UsersView passes the
    /// selected user and the owner window to EditCommand this way.
    /// </summary>
    public class CommandParametersConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values.Clone();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
