using System;
using DrabeNia.Domain.Entities;

namespace DrabeNia.Domain.Entities
{
    /// <summary>
    /// Document
    /// invoices - счет-фактура
    /// </summary>
    public class Document
    {
        #region Properties

        /// <summary>
        /// Identyfikator dokumentu
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// Identyfikator typu
        /// </summary>
        public int TypeID { get; set; }
        /// <summary>
        /// Identyfikator uzytkownika, ktory wystawil dokument
        /// </summary>
        public int? UserID { get; set; }
        /// <summary>
        /// Identyfikator nabywcy
        /// </summary>
        public int CustomerID { get; set; }
        /// <summary>
        /// Nullable, so a document may have no payment method set.
        /// </summary>
        public int? PaymentMethodID { get; set; }
        /// <summary>
        /// Numer dokumentu
        /// </summary>
        public string Number { get; set; }
        /// <summary>
        /// Kwota brutto
        /// </summary>
        public decimal Total { get; set; }
        /// <summary>
        /// Data wystawienia dokumentu
        /// </summary>
        public DateTime IssueDate { get; set; }
        /// <summary>
        /// Termmin waznosci
        /// </summary>
        public DateTime DueDate { get; set; }
        /// <summary>
        /// false - nieoplacony
        /// true - oplacony
        /// </summary>
        public bool Paid { get; set; }
        /// <summary>
        /// Wiadomosc
        /// </summary>
        public string Message { get; set; }
        /// <summary>
        /// Number of ordering
        /// </summary>
        public string PurchaseOrder { get; set; }
        /// <summary>
        /// Personalized documents
        /// </summary>
        public string CustomField1 { get; set; }
        /// <summary>
        /// Personalized documents
        /// </summary>
        public string CustomField2 { get; set; }
        /// <summary>
        /// Personalized documents
        /// </summary>
        public string CustomField3 { get; set; }
        /// <summary>
        /// Personalized documents
        /// </summary>
        public DateTime? CustomDate { get; set; }
        /// <summary>
        /// Additional information
        /// </summary>
        public string AdditionalNotes { get; set; }

        #region Document Type

        /// <summary>
        /// Return DocumentType
        /// </summary>
        public DocumentType Type
        {
            // Type 1 is Invoice, 2 CreditInvoice, 3 Proforma and 4 Quote; any other TypeID gives
            // Undefined instead of throwing.
            get
            {
                if (TypeID == 1)
                    return DocumentType.Invoice;
                else if (TypeID == 2)
                    return DocumentType.CreditInvoice;
                else if (TypeID == 3)
                    return DocumentType.Proforma;
                else if (TypeID == 4)
                    return DocumentType.Quote;
                else
                    return DocumentType.Undefined;
            }
        }

        #endregion

        /// <summary>
        /// Only unpaid documents whose due date is before today count; a document due today is not
        /// overdue.
        /// </summary>
        public bool IsOverdue
        {
            get
            {
                // Compares with DateTime.Today, so any time part in DueDate on today's date still
                // counts as not overdue.
                if ((!Paid) && (DueDate < DateTime.Today))
                    return true;
                else
                    return false;
            }
        }

        #endregion

    }
}
