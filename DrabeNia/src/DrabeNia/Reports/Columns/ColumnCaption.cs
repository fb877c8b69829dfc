/*
 * Column heading holding a display name and alignment; ToString returns the name alone.
 */
using System.Windows;

namespace DrabeNia.Reports.Columns
{
    public class ColumnCaption
    {
        public string Name { get; set; }
        public TextAlignment TextAllignment { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
