/*
 * Holds one purchase as a display row with change notifications, plus a few values worked out from
 * other fields. Payments recomputes Balance from TotalDue, Paid also raises IsOverdue, and
 * AdditionalNotes raises NoteFirstLine. Because Payments reads TotalDue, set TotalDue first, or
 * Balance will use the old due amount. The setters of Id, TypeId, UserId, SupplierId,
 * PaymentMethodId and Message raise no notification. Type, DocumentName, IsOverdue, NoteFirstLine
 * and NumberFormatted are computed on each read and have no backing field.
 */
using System;
using System.IO;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Properties;

namespace DrabeNia.Modules.Purchases.Model
{
	/// <summary>
	/// A purchase to display.
	/// </summary>
	public class PurchaseDisplayModel : BaseViewModel
	{
        /// <summary>
        /// Casts TypeId to DocumentType without any check, so a number that no enum member has
        /// comes through as an unnamed enum value rather than throwing.
        /// </summary>
        public DocumentType Type { get { return (DocumentType)TypeId; } }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public int Id
		{
			get
			{
				return id;
			}
			set
			{
				id = value;
			}
		}

		public int TypeId
		{
			get
			{
				return typeId;
			}
			set
			{
				typeId = value;
			}
		}

		/// <summary>
		/// Gets or sets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		public int? UserId
		{
			get
			{
				return userId;
			}
			set
			{
				userId = value;
			}
		}

		public int SupplierId
		{
			get
			{
				return supplierId;
			}
			set
			{
				supplierId = value;
			}
		}

		public int? PaymentMethodId
		{
			get
			{
				return paymentMethodId;
			}
			set
			{
				paymentMethodId = value;
			}
		}

        /// <summary>
        /// Gets or sets the number.
        /// </summary>
        /// <value>The number.</value>
        public string Number
		{
			get
			{
				return number;
			}
			set
			{
				number = value;
                OnPropertyChanged("Number");
            }
		}

		public decimal Total
		{
			get
			{
				return total;
			}
			set
			{
				total = value;
				OnPropertyChanged("Total");
			}
		}

		public decimal TotalDue
		{
			get
			{
				return totalDue;
			}
			set
			{
				totalDue = value;
				OnPropertyChanged("TotalDue");
			}
		}

		public DateTime PurchaseDate
		{
			get
			{
				return purchaseDate;
			}
			set
			{
				purchaseDate = value;
				OnPropertyChanged("PurchaseDate");
			}
		}

		public DateTime DueDate
		{
			get
			{
				return paymentDueDate;
			}
			set
			{
				paymentDueDate = value;
				OnPropertyChanged("DueDate");
			}
		}

		public bool Paid
		{
			get
			{
				return paid;
			}
			set
			{
				paid = value;
				OnPropertyChanged("Paid");
				// IsOverdue depends on Paid, so a change to Paid also tells bindings to re-read
				// it.
				OnPropertyChanged("IsOverdue");
			}
		}

		public string ReferenceNumber
		{
			get
			{
				return referenceNumber;
			}
			set
			{
				referenceNumber = value;
				OnPropertyChanged("ReferenceNumber");
			}
		}

		public string CustomField1
		{
			get
			{
				return customField1;
			}
			set
			{
				customField1 = value;
				OnPropertyChanged("CustomField1");
			}
		}

		public string CustomField2
		{
			get
			{
				return customField2;
			}
			set
			{
				customField2 = value;
				OnPropertyChanged("CustomField2");
			}
		}

		public string CustomField3
		{
			get
			{
				return customField3;
			}
			set
			{
				customField3 = value;
				OnPropertyChanged("CustomField3");
			}
		}

		public DateTime? CustomDate
		{
			get
			{
				return customDate;
			}
			set
			{
				customDate = value;
				OnPropertyChanged("CustomDate");
			}
		}

		public string AdditionalNotes
		{
			get
			{
				return additionalNote;
			}
			set
			{
				additionalNote = value;
				// Only the derived NoteFirstLine is notified here, not AdditionalNotes under its
				// own name.
				OnPropertyChanged("NoteFirstLine");
			}
		}

		public string NoteFirstLine
		{
			get
			{
				if (!string.IsNullOrEmpty(AdditionalNotes))
				{
					// ReadLine stops at the first \r, \n or \r\n, so "Call back\nLater" gives
					// "Call back". Null and empty notes both give null.
					return new StringReader(AdditionalNotes).ReadLine();
				}
				return null;
			}
		}

		public string SupplierName
		{
			get
			{
				return supplierName;
			}
			set
			{
				supplierName = value;
				OnPropertyChanged("SupplierName");
			}
		}

        public string DocumentName
        {
            get
            {
                // Only a TypeId of 6 gets a name from the resources. Every other value gives an
                // empty string, not null.
                if (typeId == 6)
                {
                    return Resources.PurchaseInvoice;
                }
                return string.Empty;
            }
        }

        public decimal Balance
		{
			get
			{
				return balance;
			}
			set
			{
				balance = value;
				OnPropertyChanged("Balance");
			}
		}

		public bool IsOverdue
		{
			get
			{
				// DueDate is compared with midnight today, so an unpaid purchase due today is not
				// overdue but one due yesterday is. An unset DueDate (DateTime.MinValue) on an
				// unpaid purchase counts as overdue.
				if (!Paid && DueDate < DateTime.Today)
				{
					return true;
				}
				return false;
			}
		}

		public decimal Payments
		{
			get
			{
				return payments;
			}
			set
			{
				payments = value;
				// Balance is derived from the current TotalDue, so TotalDue 100 with Payments 30
				// gives Balance 70. If Payments is set while TotalDue is still 0, Balance is -30
				// until Payments is set again.
				Balance = TotalDue - payments;
				OnPropertyChanged("Payments");
			}
		}

		/// <summary>
		/// Gets or sets the name of the payment method.
		/// </summary>
		/// <value>The name of the payment method.</value>
		public string PaymentMethod
		{
			get
			{
				return paymentMethod;
			}
			set
			{
				paymentMethod = value;
				OnPropertyChanged("PaymentMethod");
			}
		}

		/// <summary>
		/// Gets or sets the name of the salesmann.
		/// </summary>
		/// <value>The name of the salesmann.</value>
		public string SalesmanName
		{
			get
			{
				return salesmanName;
			}
			set
			{
				salesmanName = value;
				OnPropertyChanged("SalesmanName");
			}
		}

		/// <summary>
		/// Gets or sets the message.
		/// </summary>
		/// <value>The message.</value>
		public string Message
		{
			get
			{
				return message;
			}
			set
			{
				message = value;
			}
		}

		public string NumberFormatted
		{
			get
			{
				// Returns Number as it is.
				return Number;
			}
		}

		#region Private Fields

		private int id;
		private int typeId;
		private int? userId;			//The logged in employees ID. So keep track of who made the purchase
		private int supplierId;
		private int? paymentMethodId;
		private string number;
		private decimal total;
		private decimal totalDue;
		private DateTime purchaseDate;
		private DateTime paymentDueDate;
		private bool paid;
		private string referenceNumber;
		private string customField1;
		private string customField2;
		private string customField3;
		private DateTime? customDate;
		private string additionalNote;
		private string supplierName;
		private decimal balance;
		private decimal payments;
		private string paymentMethod;
		private string salesmanName;
		private string message;

		#endregion Private Fields

		/// <summary>
		/// Leaves every field at its default: decimals 0, dates DateTime.MinValue, Paid false and
		/// strings null.
		/// </summary>
		public PurchaseDisplayModel()
		{
		}
	}
}
