/*
 * Opens the modal detail window for one document and, when the user accepts it, stores the edits.
 * Show builds a DocumentDetailViewModel and shows the window. On OK it either inserts the document
 * with its items, addresses and payments, or applies the edit states gathered in the view model.
 * It then saves the address, item and payment sets, calls RefreshFilter and sets Save. When the
 * user cancels, the main window's products page is refreshed for invoices or stock updates, since
 * stock may have changed in the window.
 */
using FakturaMVVM.Interfaces;
using FakturaMVVM.Model;
using FakturaMVVM.ViewModel;
using System;
using System.Collections.Generic;
using System.Windows;

namespace FakturaMVVM
{
    public class OpenDocumentDetail
    {
        /// <summary>
        /// Optional callback run after a successful save so the caller can reload its filtered
        /// list.
        /// </summary>
        public System.Action RefreshFilter;

        Document document;
        bool saveAsNewDocument;
        IProductsCollection productsCollection;
        /// <summary>
        /// Becomes true only after the user accepts the window and the changes are stored; a cancel
        /// leaves it as it was.
        /// </summary>
        public bool Save { get; set; }

        public OpenDocumentDetail(Document document, IProductsCollection productsCollection, bool saveAsNewDocument = false)
        {
            this.document = document;
            this.saveAsNewDocument = saveAsNewDocument;
            this.productsCollection = productsCollection;
        }

        public void Show(bool updateStock = false)
        {

            DocumentDetailViewModel viewModel = new DocumentDetailViewModel(document, productsCollection, updateStock);

            DocumentDetailView documentDetailWindow = new DocumentDetailView()
            {
                DataContext = viewModel,
                Owner = Application.Current.MainWindow
            };

            documentDetailWindow.ShowDialog();

            // DialogResult is read after ShowDialog returns.
            if (documentDetailWindow.DialogResult.Value)
            {
                if (saveAsNewDocument)
                {
                    SaveNewDocument(document, viewModel);
                }
                else
                {
                    UpdateDocument(document, viewModel);
                }
                // Both paths only queue address, item and payment changes, and these calls commit
                // them after the document itself.
                FakturaModel.Addresses.SaveChanges();
                FakturaModel.DocumentItems.SaveChanges();
                FakturaModel.Payments.SaveChanges();
                RefreshFilter?.Invoke();
                Save = true;
            }
            else
                //if is updated stock items in StockItems must update because user can be chenged stock in document detail window
                if (document.Type == DocumentType.Invoice | updateStock)
                {
                    ((MainViewModel)Application.Current.MainWindow.DataContext).UpdateProductsPage();
                }    
        }

        void SaveNewDocument(Document document, DocumentDetailViewModel model)
        {
            // The document is added first because every child record below takes its DocumentID
            // from document.ID.
            FakturaModel.Documents.Add(document, true);

            foreach (var item in model.DocumentItems)
            {
                item.DocumentID = document.ID;
                FakturaModel.DocumentItems.Add(item);
            }

            model.Address.DocumentID = document.ID;
            FakturaModel.Addresses.Add(model.Address, false);

            // A delivery address is stored only when it has a name or some data; an empty one is
            // skipped.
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

        void UpdateDocument(Document document, DocumentDetailViewModel model)
        {
            // Addresses with ID 0 have not been stored yet and are added, while the rest are
            // updated. Example: a document that gains its first delivery address gets an Add here,
            // not an Update.
            FakturaModel.Documents.Update(document, false);

            // Adress
            if (model.Address.ID != 0)
            {
                FakturaModel.Addresses.Update(model.Address, false);
            }
            else
            {
                FakturaModel.Addresses.Add(model.Address, false);
            }

            // Delivery
            if (model.Delivery.ID != 0)
            {
                FakturaModel.Addresses.Update(model.Delivery, false);
            }
            else if (!string.IsNullOrEmpty(model.Delivery.Name) || !string.IsNullOrEmpty(model.Delivery.Data))
            {
                FakturaModel.Addresses.Add(model.Delivery, false);
            }

            // DocumentitemList
            foreach (ItemViewModel x in model.DocumentItems)
            {
                // Items are handled by their edit state: New is added, Changed is updated, and any
                // other state is left as it is.
                if (x.State == ItemState.New)
                {
                    FakturaModel.DocumentItems.Add(x);
                }
                else if (x.State == ItemState.Changed)
                {
                    FakturaModel.DocumentItems.Update(x);
                }
            }

            // DocumentItemList - Remove Item
            foreach (ItemViewModel x in model.RemovedItems)
            {
                // Only entries in the removed list still marked Removed are deleted.
                if (x.State == ItemState.Removed)
                {
                    FakturaModel.DocumentItems.Remove(x, false);
                }
            }

            //PaymentItemList
            foreach (PaymentItemVM payment in model.PaymentItems)
            {
                if (payment.State == ItemState.New)
                {
                    FakturaModel.Payments.Add(payment.Payment, false);
                }
                else if (payment.State == ItemState.Changed)
                {
                    FakturaModel.Payments.Update(payment.Payment, false);
                }
            }

            //PaiymentItemList - Remove Item
            foreach (PaymentItemVM x in model.RemovedPayments)
            {
                if (x.State == ItemState.Removed)
                {
                    FakturaModel.Payments.Remove(x.Payment, false);
                }
            }

            // Save All changes in Document Table
            FakturaModel.Documents.SaveChanges();
        }
    }
}
