/*
 * Describes one report column and turns a ReportItem into a formatted, aligned ReportCell.
 * GetValue looks up the item's field by RowItemName and picks a converter by the runtime type of
 * the value. Each converter also sets the column's TextAlignment, which GetCell then reads, so the
 * alignment follows the last value that was converted. Visibility is not held on the object; it is
 * read from and written to the shared report settings, keyed by ColumnName.
 */
using DrabeNia.Abstract;
using System.Windows;
using DrabeNia.Modules.Settings;

namespace DrabeNia.Reports.Columns
{
    public class ReportColumn
    {
        private readonly ISettings _settings;
        private readonly IReportSettings _reportSettings;

        public string ColumnName { get; set; }
        public string RowItemName { get; set; }
        public TextAlignment TextAlignment { get; set; }
        private string format;

        /// <summary>
        /// With no explicit format, decimals use the currency or plain number format, depending on
        /// the ShowCurrencySymbolInReports setting. The element at index 1 of NumberFormat is used
        /// as the precision. For example, if that element is 2, the format is "N2", and 1234.5
        /// prints as "1,234.50" under an en-US culture.
        /// </summary>
        public string Format
        {
            get
            {
                if (string.IsNullOrEmpty(format))
                {
                    if (Properties.Settings.Default.ShowCurrencySymbolInReports)
                        return $"C{_settings.Configuration.NumberFormat[1]}";

                    return $"N{_settings.Configuration.NumberFormat[1]}";
                }
                return format;
            }
            set { format = value; }
        }
        public double Width { get; set; }
        public ReportCell SummaryCell { get; set; }
        public string GrandSummaryValue { get; set; }
        public ColumnCaption Caption { get; set; }
        public TextAlignment CustomTextAlignment { get; set; } = TextAlignment.Center;
        /// <summary>
        /// When true, cells use CustomTextAlignment (Center unless it is set otherwise) and ignore
        /// the alignment chosen by the type converters.
        /// </summary>
        public bool useCustomAlign { get; set; }

        public bool Visible
        {
            // The stored value is unboxed to bool, so the setting for ColumnName must hold a bool.
            get { return (bool)_reportSettings.GetProperty(ColumnName); }
            set { _reportSettings.SetProperty(ColumnName, value); }
        }

        public ReportColumn(ISettings settings, IReportSettings reportSettings)
        {
            _settings = settings;
            _reportSettings = reportSettings;
        }

        /// <summary>
        /// Object initializers run in order, so Value is computed first. Its converter sets
        /// TextAlignment, which is then read on the next line.
        /// </summary>
        public ReportCell GetCell(ReportItem item)
        {
            return new ReportCell()
            {
                Value = GetValue(item),
                TextAlignment = useCustomAlign ? CustomTextAlignment : TextAlignment
            };
        }

        /// <summary>
        /// A preset SummaryCell takes precedence; otherwise the summary row is formatted like a
        /// normal row.
        /// </summary>
        public ReportCell GetSummaryCell(ReportItem item)
        {
            if (SummaryCell != null)
                return SummaryCell;

            return GetCell(item);
        }

        public void SetSummaryCell(string value)
        {
            GrandSummaryValue = value;
        }

        /// <summary>
        /// Also overwrites the column's TextAlignment, but the next GetCell call resets it through
        /// its converter.
        /// </summary>
        public void SetSummaryCell(string value, TextAlignment textAllignment)
        {
            GrandSummaryValue = value;
            TextAlignment = textAllignment;
        }

        /// <summary>
        /// The converters are the only places the alignment changes during rendering: decimals go
        /// right, dates and strings go left, and ints go to the center.
        /// </summary>
        private string ConvertDecimal(object value)
        {
            TextAlignment = TextAlignment.Right;
            return GetFormatDecimalValue((decimal)value);
        }

        private string ConvertDateTime(object value)
        {
            TextAlignment = TextAlignment.Left;
            // "d" is the short date pattern of the current thread culture. Decimals use
            // _settings.CultureInfo instead.
            return ((System.DateTime)value).ToString("d");
        }

        private string ConvertCenter(object value)
        {
            TextAlignment = TextAlignment.Center;
            return value.ToString();
        }

        private string ConvertString(object value)
        {
            TextAlignment = TextAlignment.Left;
            return value.ToString();
        }

        /// <summary>
        /// A missing value or a type not listed here yields a null cell value, and TextAlignment
        /// keeps whatever the previous conversion set.
        /// </summary>
        private string GetValue(ReportItem item)
        {
            var value = item[RowItemName];

            if (value is decimal)
            {
                return ConvertDecimal(value);
            }

            if (value is decimal? && value != null)
            {
                TextAlignment = TextAlignment.Right;
                return GetFormatDecimalValue((decimal)value);
            }
            
            if (value is System.DateTime)
            {
                return ConvertDateTime(value);
            }

            if (value is int)
            {
                return ConvertCenter(value);
            }

            if (value is string)
            {
                return ConvertString(value);
            }
            return null;
        }

        private string GetFormatDecimalValue(decimal value)
        {
            // Formats with the Format property, so an explicit format such as the quantity format
            // overrides the currency or number default.
            return value.ToString(Format, _settings.CultureInfo);
        }

        private string GetFormatDecimalValue(decimal? value)
        {
            return GetFormatDecimalValue(value ?? default);
        }

        public override string ToString()
        {
            // Reads Caption.Name, so Caption must be set before this is called.
            return Caption.Name;
        }
    }
}
