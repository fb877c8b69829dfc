/*
 * Extends the date and contractor filter with report options: product and service display flags,
 * stock-level and zero-quantity switches, salesperson, category and product choices, a threshold
 * and a detail flag. GroupBy, ShowCashAccountingMethod, ShowProducts and ShowServices are
 * get-only, unlike the settable DisplayProducts and DisplayServices.
 */
using DrabeNia.Common;
using DrabeNia.Data.Model;
using DrabeNia.Modules.Reports.ViewModel;

namespace DrabeNia.Abstract
{
    public interface IReportsFilter : IFilter
    {
        bool DisplayProducts { get; set; }

        bool DisplayServices { get; set; }
        
        bool ShowStockLowLevel { get; set; }

        bool DoNotShowZeroQuantity { get; set; }

        SalesmanModel Salesperson { get; set; }

        CategoryModel Category { get; set; }

        ProductModel Product { get; set; }

        GroupByReport GroupBy { get; }

        bool DetailReport { get; set; }

        bool ShowCashAccountingMethod { get; }

        bool ShowProducts { get; }

        bool ShowServices { get; }

        bool ShowInactiveProducts { get; set; }

        Threshold SelectedThreshold { get; set; }
    }
}
