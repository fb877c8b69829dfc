/*
 * Builds the editable item list for one document by inner-joining FakturaModel.DocumentItems with
 * FakturaModel.Products on the product ID and keeping only the given document's items. Each pair
 * becomes an ItemViewModel marked Unchanged and tagged with the document's type. An item whose
 * product ID has no matching product is dropped by the join.
 */
using System.Collections.ObjectModel;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace FakturaMVVM.Model.DataXML
{
    public class Query
    {
        public IEnumerable<ViewModel.ItemViewModel> GetDocumentItems(Document document)
        {
            return (from p in FakturaModel.DocumentItems.Collection.Join(FakturaModel.Products.Collection,
                                                                        d => d.ProductID,
                                                                        p => p.ID,
                                                                        (d, p) => new { d, p }).Where(a => a.d.DocumentID == document.ID)
                    select new ViewModel.ItemViewModel(p.d.Quantity)  
                    {
                        ID = p.d.ID,
                        DocumentID = p.d.DocumentID,
                        ProductID = p.d.ProductID,
                        UnitPrice = p.d.UnitPrice,
                        Description = p.d.Description,
                        Units = p.d.Units,
                        TaxRateID = p.d.TaxRateID,
                        TypeID = p.p.TypeID,
                        Discount = p.d.Discount, 
                        SubTotal = p.d.SubTotal,
                        Total = p.d.Total,
                        TaxAmount = p.d.TaxAmount,
                        ProductName = string.IsNullOrEmpty(p.d.ProductName) ? p.p.Name : p.d.ProductName,
                        State = ViewModel.ItemState.Unchanged,
                        DocumentType = document.Type
                    }).ToObservableCollection();
        }
    }

}
