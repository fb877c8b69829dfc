/*
 * Records one payment against a document: its date, amount, note and the owning document's id.
 */
using System;

namespace FakturaMVVM.Model
{
    public class Payment
    {
        public int ID { get; set; }
        public int DocumentID { get; set; }
        public string Note { get; set; }
        public DateTime PaymentDate { get; set; }
        public decimal Amount { get; set; }
    }
}
