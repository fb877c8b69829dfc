/*
 * Wraps a Payment model so its amount, note and date can be edited with change notifications. Each
 * setter writes through to the model, which is created on first access, and marks the item
 * Changed. Changing Amount also invokes the owner-supplied CalculateBalance callback before
 * notifying. Nothing here sets State back to Unchanged.
 */
using FakturaMVVM.Helper;
using FakturaMVVM.Model;
using FakturaMVVM.Properties;
using FakturaMVVM.PrintInvoice;
using FakturaMVVM.Printing;
using FakturaMVVM.Utils;
using System;
using System.Windows;

namespace FakturaMVVM.ViewModel
{
    public class PaymentItemVM : Core.BaseViewModel
    {
        /// <summary>
        /// Assigned by the owner; the null-conditional call below means an unset callback is simply
        /// skipped.
        /// </summary>
        public Action CalculateBalance;
        private Payment payment;

        public Payment Payment
        {
            get
            {
                if (payment == null)
                    payment = new Payment();
                return payment;
            }
            set
            {
                payment = value;
            }
        }
        public decimal Amount
        {
            get
            {
                return Payment.Amount;
            }
            set
            {
                Payment.Amount = value;
                // Runs before the Amount notification, so the balance is already updated when
                // listeners react.
                CalculateBalance?.Invoke();
                OnPropertyChanged("Amount");
                setChange();
            }
        }
        public string Note
        {
            get
            {
                return Payment.Note;
            }
            set
            {
                Payment.Note = value;
                OnPropertyChanged("Note");
                setChange();
            }
        }
        public DateTime PaymentDate
        {
            get
            {
                // A MinValue date counts as unset and is replaced with today in the model. Merely
                // reading the date can alter the payment without marking the item Changed.
                if (Payment.PaymentDate == DateTime.MinValue)
                    payment.PaymentDate = DateTime.Today;
                return Payment.PaymentDate;
            }
            set
            {
                Payment.PaymentDate = value;
                OnPropertyChanged("PaymentDate");
                setChange();
            }
        }

        public enum ItemState
        {
            Changed,
            Unchanged
        }
        public ItemState State = ItemState.Unchanged;
        private void setChange()
        {
            // Once Changed, the state stays Changed for the life of this object.
            if (State == ItemState.Unchanged)
                State = ItemState.Changed;
        }
    }
}
