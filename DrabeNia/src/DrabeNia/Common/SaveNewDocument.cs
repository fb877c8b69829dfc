/*
 * Persists a newly created document together with its items, payments, billing address and
 * optional delivery address. The document is added first, and its ID is then copied into the
 * DocumentID of each child record before that child is added. Payments and addresses are added
 * with a false second argument. Three SaveChanges calls at the end cover addresses, items and
 * payments.
 */
using DrabeNia.Abstract;
using DrabeNia.Domain.Abstract;
using DrabeNia.ViewModel;
using System.Linq;

namespace DrabeNia.Common
{
    public class SaveNewDocument : ISaveDocument
    {
        IRepository repository;

        public SaveNewDocument(IRepository repository)
        {
            this.repository = repository;
        }

        public void SaveDocument(DocumentDetailsViewModel documentDetailsViewModel)
        {
            DocumentViewModel documentViewModel = documentDetailsViewModel.Document;
            // This must come before the loops, which read Document.ID from the added document.
            repository.Documents.Add(documentViewModel.Document);

            // Items with no Product are skipped and never stored.
            foreach (ItemViewModel item in
                documentDetailsViewModel.DocumentItems.Where(s => s.Product != null))
            {
                Domain.Entities.DocumentItem data = item.DocumentItem;
                data.DocumentID = documentViewModel.Document.ID;
                repository.DocumentItems.Add(data);
            }

            foreach (PaymentItemViewModel paymentItem in documentDetailsViewModel.PaymentItems)
            {
                paymentItem.Payment.DocumentID = documentViewModel.Document.ID;
                repository.Payments.Add(paymentItem.Payment, false);
            }

            documentDetailsViewModel.Address.DocumentID = documentViewModel.Document.ID;
            repository.Addresses.Add(documentDetailsViewModel.Address, false);

            // The delivery address is stored only if its name or its data is non-empty; when both
            // are null or empty, it is skipped.
            if (!string.IsNullOrEmpty(documentDetailsViewModel.Delivery.Name) ||
                !string.IsNullOrEmpty(documentDetailsViewModel.Delivery.Data))
            {
                documentDetailsViewModel.Delivery.DocumentID = documentViewModel.Document.ID;
                repository.Addresses.Add(documentDetailsViewModel.Delivery, false);
            }

            // Saves run in this order: addresses, then items, then payments.
            repository.Addresses.SaveChanges();
            repository.DocumentItems.SaveChanges();
            repository.Payments.SaveChanges();
        }
    }
}
