/*
 * Print-side models that carry already-formatted strings for columns, tax rates, custom fees and
 * invoice lines, plus WPF layout values for column headers. ItemModel adds a string indexer so a
 * template can fetch a line's value by column name without naming the property in code.
 */
using System.Windows;

namespace DrabeNia.Print.Model
{
    public class ColumnHeader
    {
        public int RowIndex { get; set; }
        /// <summary>
        /// Headers default to spanning two rows with only a bottom border (left, top, right, bottom
        /// = 0, 0, 0, 1), so a header that shares its row with a sub-header must set RowSpan to 1.
        /// </summary>
        public int RowSpan { get; set; } = 2;
        public int ColumnSpan { get; set; } = 1;
        public string Name { get; set; }
        public TextAlignment TextAlignment { get; set; } = TextAlignment.Center;
        public GridLength Width { get; set; }
        public Thickness BorderThickness { get; set; } = new Thickness(0, 0, 0, 1);
    }

    public class TaxRatePrintModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Amount { get; set; }
    }

    public class CustomFeePrintModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class ItemModel
    {
        //Generic
        public string Id { get; set; }

        //Items
        public string Name { get; set; }

        public string Description { get; set; }
        public string Code { get; set; }
        public string Units { get; set; }
        public string Quantity { get; set; }
        public string Price { get; set; }
        public string Discount { get; set; }
        public string Tax1A { get; set; }
        public string Tax1P { get; set; }
        public string Tax2A { get; set; }
        public string Tax2P { get; set; }
        public string Tax3A { get; set; }
        public string Tax3P { get; set; }
        public string Subtotal { get; set; }
        public string Total { get; set; }

        /// <summary>
        /// Walks the public properties by reflection and compares names after lower-casing both, so
        /// "total" and "TOTAL" both return Total. The first match wins, an unknown name gives an
        /// empty string rather than an exception, a null property value comes back as null, and a
        /// null propertyName throws at ToLower.
        /// </summary>
        public object this[string propertyName]
        {
            get
            {
                foreach (var prop in GetType().GetProperties())
                {
                    if (prop.Name.ToLower() == propertyName.ToLower())
                    {
                        return prop.GetValue(this, null);
                    }
                }

                return string.Empty;
            }
        }
    }
}
