/*
 * Product record holding prices, stock levels and ids, plus computed properties that read shared
 * FakturaModel collections. TaxRate looks up the product's rate, LastUsed finds its most recent
 * use in a document, and the stock flags depend on the stock-control setting.
 */
using System.Linq;

namespace FakturaMVVM.Model
{
    public class Product
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public int TaxRateID { get; set; }
        public int? CategoryID { get; set; }
        public string Index { get; set; }
        public int TypeID { get; set; }
        public string Units { get; set; }
        public string Description { get; set; }
        public decimal? Price1 { get; set; }
        public decimal? Price2 { get; set; }
        public decimal? Price3 { get; set; }
        public decimal? Price4 { get; set; }
        public string CategoryName { get; set; }
        public decimal? Stock { get; set; }
        public decimal? StockLowLevel { get; set; }

        /// <summary>
        /// True only when stock control is on, both values are set, and Stock is at or below the
        /// threshold. Stock 3 with StockLowLevel 5 gives true, and a null Stock gives false.
        /// </summary>
        public bool IsStockLowLevel
        {
            get
            {
                if (Configuration.Settings.UseStockControll)
                {
                    if (Stock <= StockLowLevel && Stock != null && StockLowLevel != null)
                        return true;
                }
                return false;
            }
        }
        /// <summary>
        /// With stock control on, a missing stock counts as zero; with it off, the result is always
        /// false.
        /// </summary>
        public bool IsStockZero
        {
            get
            {
                if (Configuration.Settings.UseStockControll)
                {
                    if (Stock == null || Stock == 0)
                        return true;
                    else return false;
                }
                return false;
            }
        }
        /// <summary>
        /// Single throws unless exactly one tax rate has this TaxRateID.
        /// </summary>
        public TaxRate TaxRate => FakturaModel.TaxRates.Collection.Single(s => s.ID == this.TaxRateID);
        public ProductType Type { get; set; }
        public override string ToString()
        {
            return Name;
        }
        /// <summary>
        /// Takes the last document item in collection order that references this product and
        /// returns its document's issue date as yyyy-MM-dd, or an empty string if the product is
        /// unused. Single throws unless exactly one document has that id.
        /// </summary>
        public string LastUsed
        {
            get
            {
                string date = string.Empty;
                var documentItem =FakturaModel.DocumentItems.Collection.Where(s => s.ProductID == ID).LastOrDefault();
                if (documentItem != null)
                {
                    date = FakturaModel.Documents.Collection.Single(s => s.ID == documentItem.DocumentID).IssueDate.ToString("yyyy-MM-dd");
                }
                return date;
            }  
        }
    }
}
