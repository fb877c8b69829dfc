/*
 * Builds a WPF table piece by piece. Border and font properties set the look, and columns are
 * added by width or from a ReportColumn. Header cells, new rows and row cells follow, with row and
 * summary cells also taking a ReportCell. DrawNewTable works on a given Table.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using DrabeNia.Reports.Columns;

namespace DrabeNia.Print
{
    public interface IDrawTable
    {
        Thickness BorderThickness { get; set; }

        double FontSize { get; set; }

        FontWeight FontWeight { get; set; }

        FontFamily FontFamily { get; set; }

        /// <summary>
        /// The width defaults to Star units, which in WPF means a proportional share of the table
        /// width rather than a fixed size.
        /// </summary>
        void AddColumn(double columnWidth, GridUnitType type = GridUnitType.Star);

        /// <summary>
        /// Returns the created TableCell, so the caller can adjust it after adding it.
        /// </summary>
        TableCell AddHeaderCell(string columnName, TextAlignment textAligment = TextAlignment.Center);

        void AddColumn(ReportColumn column);

        void AddNewRow();

        void AddRowCell(string name, TextAlignment textAlignment = TextAlignment.Center);

        void AddRowCell(ReportCell row);

        void AddSummaryRowCell(ReportCell row);

        void DrawNewTable(Table table);
    }
}
