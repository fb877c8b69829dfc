/*
 * Writes an edited document back through the repository: the document, its address, an optional
 * delivery address, then its line items and payments according to each item's state. Every Add,
 * Update and Remove call is issued first, and the four SaveChanges calls, one per repository
 * section, run only at the end.
 */
using DrabeNia.Abstract;
using DrabeNia.Domain.Abstract;
using DrabeNia.ViewModel;
using System.Linq;

namespace DrabeNia.Common
{
    public class SaveEditDocument : ISaveDocument
    {
        private readonly IRepository repository;

        public SaveEditDocument(IRepository repository)
        {
            this.repository = repository;
        }

        public void SaveDocument(DocumentDetailsViewModel documentDetailsViewModel)
        {
            var document = documentDetailsViewModel.Document;
            var address = documentDetailsViewModel.Address;
            var delivery = documentDetailsViewModel.Delivery;

            repository.Documents.Update(document.Document, false);

            // An ID of 0 marks an address that has not been stored yet, so it is added; any other
            // ID is updated.
            if (address.ID != 0)
                repository.Addresses.Update(address, false);
            else repository.Addresses.Add(address, false);

            // An unsaved delivery address is added only when its Name or Data holds text, so an
            // empty one is skipped.
            if (delivery.ID != 0)
                repository.Addresses.Update(delivery, false);
            else if ((!string.IsNullOrEmpty(delivery.Name)) || !string.IsNullOrEmpty(delivery.Data))
                repository.Addresses.Add(delivery, false);

            // Lines without a product are skipped, and removed items are appended so their Remove
            // calls run in the same pass.
            foreach (var item in documentDetailsViewModel.DocumentItems.Where(s => s.Product != null)
                .Concat(documentDetailsViewModel.RemovedItems))
            {
                if (item.State == ItemState.New)
                {
                    // New lines take the parent document's ID before they are added, which links
                    // them to this document.
                    item.DocumentItem.DocumentID = document.Document.ID;
                    repository.DocumentItems.Add(item.DocumentItem);
                }

                else if (item.State == ItemState.Changed)
                    repository.DocumentItems.Update(item.DocumentItem);

                else if (item.State == ItemState.Removed)
                    repository.DocumentItems.Remove(item.DocumentItem, false);
            }

            foreach (var item in documentDetailsViewModel.PaymentItems.Concat(documentDetailsViewModel.RemovedPayments))
            {
                if (item.State == ItemState.New)
                {
                    item.Payment.DocumentID = document.Document.ID;
                    repository.Payments.Add(item.Payment, false);
                }
                else if (item.State == ItemState.Changed)
                    repository.Payments.Update(item.Payment, false);

                else if (item.State == ItemState.Removed)
                    repository.Payments.Remove(item.Payment, false);
            }

            repository.Documents.SaveChanges();
            repository.Addresses.SaveChanges();
            repository.DocumentItems.SaveChanges();
            repository.Payments.SaveChanges();
        }
    }
}
