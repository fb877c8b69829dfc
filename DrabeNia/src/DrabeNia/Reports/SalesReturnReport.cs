using System.Collections.Generic;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Print;

namespace DrabeNia.Reports
{
    /// <summary>
    /// Returns report: the sales report over the lines of return invoices, grouped per period,
    /// with one detail row per product code and name.
    /// </summary>
    public class SalesReturnReport : SalesReport
    {
        public SalesReturnReport(IRepository repository, ISettings settings, ITextOnDocument documentText,
            IDrawTable drawTable)
            : base(repository, settings, documentText, drawTable)
        {
        }

        public override string ReportTitle
        {
            get
            {
                return documentText.GetString("SalesReturn");
            }
        }

        protected override IEnumerable<BaseQuerryItem> ReportLines => base.ReportLines.Where(d => d.TypeID == (int)DocumentType.ReturnInvoice);
    }
}
