/*
 * Exposes a packing slip's line items for printing, built from the Document passed to the
 * constructor.
 */
using FakturaMVVM.Model;
using System.Collections.Generic;
using System.Linq;

namespace FakturaMVVM.Print
{
    public class PackingSlipTemplateVM : PrintTemplateBase
    {
        private List<PrintTemplateItem> items;

        public List<PrintTemplateItem> ItemsSource
        {
            get
            {
                // The list is built once, on the first read that finds a Document set. Later reads
                // return the same list, so changes made to items afterwards are not seen.
                if (items == null && Document != null)
                    items = FakturaModel.DocumentItems.Collection.Where(d => d.DocumentID == Document.ID).Select(
                        d => new PrintTemplateItem { Name = d.ProductName, Description = d.Description, Quantity = d.Quantity }).ToList();
                return items;
            }
        }

        public PackingSlipTemplateVM(Document document)
        {           
            Document = document;            
        }
    }
}
