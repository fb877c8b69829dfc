using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Settings.DocumentText;
using DrabeNia.Print;
using DrabeNia.Reports.Columns;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;

namespace DrabeNia.Reports
{
    public class InventoryReport : ReportBase
    {
        private IDrawTable draw;
        private ITaxMethod taxMethod;
        private List<ReportItem> ReportItems;
        private Report report;

        public InventoryReport(IRepository repository, ISettings settings, ITextOnDocument documentText, IDrawTable drawTable, ITaxMethod taxMethod)
            : base(repository, settings, documentText)
        {
            draw = drawTable;
            this.taxMethod = taxMethod;
            CreateReport += CreateFlowReport;
            addDateRangeToReport = false;
            addReportDate = true;
        }

        public override string ReportTitle => documentText.GetString(resourceName: "InventoryReport");

        private void ReportQuerry()
        {
            IEnumerable<DrabeNia.Reports.DetailItem> dis = from x in (
                from prod in _repository.ProductRepository.Collection
                join tax in _repository.TaxRateRepository.Collection on prod.TaxRateId equals tax.Id
                select new { p = prod, t = tax }).Select(c => new
                {
                    products = c,
                    supplier = _repository.SupplierRepository.Collection.Where(s => s.ProductId == c.p.Id).FirstOrDefault()
                }).Select(c => new
                {
                    item = c,
                    customer = _repository.CustomerRepository.Collection.Where(s => c.supplier != null && s.Id == c.supplier.CustomerId).FirstOrDefault()
                })
                where x.item.products.p.Type == ProductType.Product
                && x.item.products.p.StockControl.HasValue && x.item.products.p.StockControl.Value
                && (filter.Contractor != null && x.customer != null && x.customer.Name == filter.Contractor.Name || filter.Contractor == null)
                && (!filter.ShowStockLowLevel || filter.ShowStockLowLevel && x.item.products.p.Stock <= x.item.products.p.StockLowLevel)
                && (!filter.DoNotShowZeroQuantity || filter.DoNotShowZeroQuantity && x.item.products.p.Stock > 0)
                && (!filter.ShowInactiveProducts && (x.item.products.p.Inactive.HasValue && !(bool)x.item.products.p.Inactive) || filter.ShowInactiveProducts)
                select x
                into d
                select new DetailItem
                {
                    RowName = d.item.products.p.Code,
                    ProductName = d.item.products.p.Name,
                    Stock = d.item.products.p.Stock,
                    Cost = d.item.supplier?.Cost,
                    Price = d.item.products.p.Price1,
                    Price2 = d.item.products.p.Price2,
                    Price3 = d.item.products.p.Price3,
                    Price4 = d.item.products.p.Price4,
                    TotalCost = !(d.item.supplier is null) ? d.item.products.p.Stock * d.item.supplier.Cost : null,
                    TotalPrice = taxMethod.GetPrice(d.item.products.p.Price1, d.item.products.t.Rate) * d.item.products.p.Stock,
                    Profit = d.item.supplier is null ? null : (taxMethod.GetPrice(d.item.products.p.Price1, d.item.products.t.Rate) - d.item.supplier.Cost) * d.item.products.p.Stock,
                    CustomerName = d.customer != null ? d.customer.Name : string.Empty
                };

            StepsQuantity = 2;
            StepValue = 100f / StepsQuantity;

            List<DrabeNia.Reports.DetailItem> detailItems = GetOrderedDetailItems(items: dis);
            PerformStep();

            ReportItems = new List<ReportItem>
            {
                new ReportItem
                {
                    TotalCost = detailItems.Sum(s => s.TotalCost),
                    TotalPrice = detailItems.Sum(s => s.TotalPrice),
                    Profit = detailItems.Sum(s => s.Profit),
                    Details = detailItems
                }
            };
        }

        private int Step
        {
            set
            {
                PerformStep();
            }
        }

        private FlowDocument CreateFlowReport(FlowDocument fd)
        {
            ReportQuerry();
            report.GenerateItems(items: ReportItems);
            foreach (Table item in report.TableItems)
            {
                fd.Blocks.Add(item);
                PerformStep();
            }
            PerformStep();
            return fd;
        }

        public override void LoadReport(IReportsFilter filter)
        {
            this.filter = filter;
            report = new Report(draw, settings);

            ReportColumns c = new ReportColumns(documentText: documentText, repository: _repository, settings: settings);

            report.AddColumn(c.Code, new DrabeNia.Reports.Columns.ReportCell { Value = "" });
            report.AddColumn(c.ProductName, new ReportCell());
            report.AddColumn(c.CustomerName, new ReportCell());
            report.AddColumn(c.Stock, new ReportCell());
            report.AddColumn(c.Cost, new ReportCell());
            report.AddColumn(c.Price, new ReportCell { Value = $"{documentText.GetString(resourceName: "Total")}:", TextAlignment = System.Windows.TextAlignment.Right });
            report.AddColumn(c.Price2, new ReportCell());
            report.AddColumn(c.Price3, new ReportCell());
            report.AddColumn(c.Price4, new ReportCell());
            report.AddColumn(c.TotalCost);
            report.AddColumn(c.TotalPrice);
            report.AddColumn(c.Profit);

            columns = report.Columns;
        }
    }
}
