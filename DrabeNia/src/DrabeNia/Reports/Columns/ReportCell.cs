/*
 * Plain holder for one rendered cell's text and alignment.
 */
using System.Windows;

namespace DrabeNia.Reports.Columns
{
    public class ReportCell
    {
        public TextAlignment TextAlignment { get; set; }
        public string Value { get; set; }
    }
}
