/*
 * Wraps a PurchasePaymentModel so one payment row can be edited in a binding. Amount, Note and
 * PaymentDate read and write through Payment, which is created on first use. Each edit moves State
 * from Unchanged to Changed, and an Amount edit also calls CalculateBalance so the owner can
 * recompute its balance. PurchasePayment is a separate lazily created model that none of these
 * properties touch.
 */
using System;
using System.ComponentModel.DataAnnotations;

using DrabeNia.Core;
using DrabeNia.Data.Model;

namespace DrabeNia.Modules.Purchases.ViewModel
{
    public class PurchasePaymentItemViewModel : BaseViewModel
    {
        /// <summary>
        /// Called after the new amount is written to Payment, so the owner already sees the updated
        /// value when it recomputes.
        /// </summary>
        public Action CalculateBalance;

        public ItemState State = ItemState.Unchanged;


        private PurchasePaymentModel payment;
        public PurchasePaymentModel Payment
        {
            get
            {
                // Payment never returns null. Assigning null just means the next read creates a
                // fresh empty model.
                if (payment == null)
                {
                    payment = new PurchasePaymentModel();
                }
                return payment;
            }
            set
            {
                payment = value;
            }
        }

        private PurchasePaymentModel purchasePayment;
        public PurchasePaymentModel PurchasePayment
        {
            get
            {
                if (purchasePayment == null)
                {
                    purchasePayment = new PurchasePaymentModel();
                }
                return purchasePayment;
            }
            set
            {
                purchasePayment = value;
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
                // The amount is stored before CalculateBalance runs. Swapping these two lines
                // would recompute with the old amount.
                Payment.Amount = value;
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
                // An unset date (DateTime.MinValue) is replaced with today on read, so reading
                // this property can change the wrapped model. The field access is safe here
                // because the Payment read just above has already created it.
                if (Payment.PaymentDate == DateTime.MinValue)
                {
                    payment.PaymentDate = DateTime.Today;
                }
                return Payment.PaymentDate;
            }
            set
            {
                Payment.PaymentDate = value;
                OnPropertyChanged("PaymentDate");
                setChange();
            }
        }

        /// <summary>
        /// Sets the change to reflect a altered v key value.
        /// </summary>
        private void setChange()
        {
            if (State == ItemState.Unchanged)
            {
                State = ItemState.Changed;
            }
        }
    }
}
