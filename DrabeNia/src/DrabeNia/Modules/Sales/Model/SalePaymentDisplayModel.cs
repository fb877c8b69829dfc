/*
 * Wraps a sale payment model for display and editing. The Payment getter creates an empty model on
 * first read. The Amount, Note and PaymentDate setters write through to that model, raise change
 * notification and move State from Unchanged to Changed. Setting Amount also calls the
 * CalculateBalance callback, when one is assigned, so the owner can recompute a balance from the
 * new amount.
 */
using System;
using DrabeNia.Core;
using DrabeNia.Data.Model;

namespace DrabeNia.Modules.Sales.Model
{
    public class SalePaymentDisplayModel:BaseViewModel
    {
        /// <summary>
        /// Invoked by the Amount setter after the new amount is stored and before its notification
        /// is raised.
        /// </summary>
        public Action CalculateBalance;
        public ItemState State = ItemState.Unchanged;

        public SalePaymentDisplayModel()
        {

        }

        private SalePaymentModel payment;

        public SalePaymentModel Payment
        {
            get
            {
                if (payment == null)
                {
                    payment = new SalePaymentModel();
                }
                return payment;
            }
            set { payment = value;}
        }

        public decimal Amount
        {
            get { return this.Payment.Amount; }
            set { this.Payment.Amount = value;
            if (this.CalculateBalance != null)
            {
                CalculateBalance();
            }
            OnPropertyChanged("Amount");
            setChange();
            }
        }

        public string Note
        {
            get { return this.Payment.Note; }
            set { this.Payment.Note = value;
            OnPropertyChanged("Note");
            setChange();
            }
        }

        public DateTime PaymentDate
        {
            get
            {
                // A model with no date set (DateTime.MinValue) gets today's date written into it
                // on read, so just displaying the payment fills in the date.
                if (this.Payment.PaymentDate == DateTime.MinValue)
                {
                    payment.PaymentDate = DateTime.Today;
                }

                return this.Payment.PaymentDate;
            }
            set { this.Payment.PaymentDate = value;
            OnPropertyChanged("PaymentDate");
            setChange();
            }
        }

        private void setChange()
        {
            // Only Unchanged moves to Changed; any other State is kept.
            if (this.State == ItemState.Unchanged)
            {
                this.State = ItemState.Changed;
            }
        }

    }
}
