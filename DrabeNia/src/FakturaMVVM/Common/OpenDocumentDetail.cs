/*
 * Shows the document detail dialog modally over the main window for one Document, and writes the
 * edits to the FakturaModel stores only when the dialog ends with a true result. For a new
 * document, it inserts the document with its items, address, optional delivery address and
 * payments. For an existing document, it adds, updates or removes each part according to its
 * ItemState. Afterwards it saves address, item and payment changes, runs the optional
 * RefreshFilter callback and sets Save to true.
 */
using FakturaMVVM.ViewModel;
using FakturaMVVM.Model;
using System;


namespace FakturaMVVM.Common
{
    public class OpenDocumentDetail
    {
        private Document document;

        /// <summary>
        /// Decides in Show whether a confirmed dialog goes through SaveNewDocument or
        /// UpdateDocument.
        /// </summary>
        private bool saveAsNewDocument;
        /// <summary>
        /// Stays false until a confirmed dialog has been written, so the caller can check it after
        /// Show returns.
        /// </summary>
        public bool Save { get; set; }

        public Action RefreshFilter;
     
        public OpenDocumentDetail(Document document, bool saveAsNewDocument = false)
        {
            this.document = document;
            this.saveAsNewDocument = saveAsNewDocument;


        }

        public void Show()
        {
            
            DocumentDetailViewModel model = new DocumentDetailViewModel(document);

            DocumentDetailView view =  new DocumentDetailView() {DataContext = model, Owner = System.Windows.Application.Current.MainWindow };
            view.ShowDialog();
            // A dialog closed without a true result skips every write, the refresh callback and
            // the Save flag.
            if (view.DialogResult.Value)
            {
                if (saveAsNewDocument)
                {
                   SaveNewDocument(document, model);
                }
                else
                {
                    UpdateDocument(document, model);
                }
                
                FakturaModel.Addresses.SaveChanges();
                FakturaModel.DocumentItems.SaveChanges();
                FakturaModel.Payments.SaveChanges();
                RefreshFilter?.Invoke();
                Save = true;
            }

        }

        private void SaveNewDocument(Document document, DocumentDetailViewModel model)
        {
            // The document is added before its children because each child below copies
            // document.ID into its own DocumentID.
            FakturaModel.Documents.Add(document, true);
            foreach (var item in model.DocumentItems)
            {
                item.DocumentID = document.ID;
                FakturaModel.DocumentItems.Add(item);
            }
            model.Address.DocumentID = document.ID;
            FakturaModel.Addresses.Add(model.Address, false);
            // A delivery address is stored only when its Name or Data is non-empty, so a blank
            // delivery block adds no row.
            if (!string.IsNullOrEmpty(model.Delivery.Name) || !string.IsNullOrEmpty(model.Delivery.Data))
            {
                model.Delivery.DocumentID = document.ID;
                FakturaModel.Addresses.Add(model.Delivery, false);
            }

            foreach (var item in model.PaymentItems)
            {
                item.Payment.DocumentID = document.ID;
                FakturaModel.Payments.Add(item.Payment, false);
            }
        }

        private void UpdateDocument(Document document, DocumentDetailViewModel model)
        {
            FakturaModel.Documents.Update(document, false);
            
            // An ID of zero marks an address without a stored row yet, so it is added rather than
            // updated; the delivery address below follows the same rule.
            if (model.Address.ID  != 0)
            {
                 FakturaModel.Addresses.Update(model.Address, false);
            }
            else
            {
                FakturaModel.Addresses.Add(model.Address, false);
            }

            if (model.Delivery.ID != 0)
            {
                FakturaModel.Addresses.Update(model.Delivery, false);
            }
            else if (!string.IsNullOrEmpty(model.Delivery.Name) || !string.IsNullOrEmpty(model.Delivery.Data))
            {
                FakturaModel.Addresses.Add(model.Delivery, false);
            }
            
            foreach (var item in model.DocumentItems)
            {
                // Items in any state other than New or Changed are left untouched.
                if (item.State == ItemState.New)
                {
                    FakturaModel.DocumentItems.Add(item);
                }
                else if (item.State == ItemState.Changed)
                {
                    FakturaModel.DocumentItems.Update(item);
                }
            }
            // Deleted rows come from separate lists, and only entries there still marked Removed
            // are deleted.
            foreach (var item in model.RemovedItems)
            {
                if (item.State == ItemState.Removed)
                {
                    FakturaModel.DocumentItems.Remove(item, false);
                }
            }

            foreach (var item in model.PaymentItems)
            {
                if (item.State == ItemState.New)
                {
                    FakturaModel.Payments.Add(item.Payment, false);
                }
                else if (item.State == ItemState.Changed)
                {
                    FakturaModel.Payments.Update(item.Payment, false);
                }
            }

            foreach (var item in model.RemovedPayments)
            {
                if (item.State == ItemState.Removed)
                {
                    FakturaModel.Payments.Remove(item.Payment, false);                  
                }
            }

            // Document changes are saved here, while the address, item and payment stores are
            // saved afterwards in Show.
            FakturaModel.Documents.SaveChanges();            
        }
    }
}
