/*
 * Holds one sale document for a list or detail view. Most setters store the value and raise a
 * change notice so bound views refresh, but the ids and Message are stored without one. Several
 * values are derived: Type casts TypeId, DocumentName turns Type into localized text,
 * NoteFirstLine cuts the notes, IsOverdue combines Paid and DueDate, and Balance is computed when
 * Payments is set. Balance uses TotalDue as it stands at that moment, so TotalDue should be
 * assigned before Payments.
 */
using System;
using System.IO;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Properties;

namespace DrabeNia.Modules.Sales.Model
{
	/// <summary>
	/// A sale document to display: the stored sale with the customer's name and post code, the
	/// payment method, the salesperson and the payments looked up when it is mapped.
	/// </summary>
	public class SaleDisplayModel : BaseViewModel
	{
		/// <summary>
		/// The cast checks nothing, so a TypeId with no matching DocumentType member still gives an
		/// enum value, which DocumentName then shows as text.
		/// </summary>
		public DocumentType Type { get { return (DocumentType)TypeId; } }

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
				// No change notice is raised here, so views bound to Type or DocumentName are not
				// told when the type changes.
				typeId = value;
			}
		}

		/// <summary>
		/// The document this one was converted from, if any.
		/// </summary>
		public int? ParentId
		{
			get
			{
				return parentId;
			}
			set
			{
				parentId = value;
			}
		}

		public int? SalesmanId
		{
			get
			{
				return salesmanId;
			}
			set
			{
				salesmanId = value;
			}
		}

		public int CustomerId
		{
			get
			{
				return customerId;
			}
			set
			{
				customerId = value;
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
				// Balance is not recomputed here; it follows TotalDue only when Payments is set
				// again.
				totalDue = value;
				OnPropertyChanged("TotalDue");
			}
		}

		public DateTime SaleDate
		{
			get
			{
				return saleDate;
			}
			set
			{
				saleDate = value;
				OnPropertyChanged("SaleDate");
			}
		}

		public DateTime DueDate
		{
			get
			{
				return dueDate;
			}
			set
			{
				dueDate = value;
				// IsOverdue depends on this date but is only notified from the Paid setter.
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
				// IsOverdue is computed from Paid, so its notice is raised too; otherwise views
				// would keep the old overdue flag.
				OnPropertyChanged("IsOverdue");
			}
		}

		public string PurchaseOrder
		{
			get
			{
				return purchaseOrder;
			}
			set
			{
				purchaseOrder = value;
				OnPropertyChanged("PurchaseOrder");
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
				return additionalNotes;
			}
			set
			{
				additionalNotes = value;
				// Views bound to AdditionalNotes get no notice from this setter; only the derived
				// NoteFirstLine does.
				OnPropertyChanged("NoteFirstLine");
			}
		}

		/// <summary>
		/// The text up to the first line break of the notes; null when there are none.
		/// </summary>
		public string NoteFirstLine
		{
			get
			{
				if (!string.IsNullOrEmpty(AdditionalNotes))
				{
					// ReadLine stops at \n, \r or \r\n, so "Call back\r\nSecond line" gives "Call
					// back", and notes that begin with a line break give an empty string.
					return new StringReader(AdditionalNotes).ReadLine();
				}
				return null;
			}
		}

		public string CustomerName
		{
			get
			{
				return customerName;
			}
			set
			{
				customerName = value;
				OnPropertyChanged("CustomerName");
			}
		}

		public string PostCode
		{
			get
			{
				return postCode;
			}
			set
			{
				postCode = value;
				OnPropertyChanged("PostCode");
			}
		}

		/// <summary>
		/// The localized name of the document type; an unknown type shows the enum name.
		/// </summary>
		public string DocumentName
		{
			get
			{
				switch (Type)
				{
					case DocumentType.Invoice:
						return Resources.Invoice;
					case DocumentType.CreditInvoice:
						return Resources.CreditInvoice;
					case DocumentType.Proforma:
						return Resources.Proforma;
					case DocumentType.Quotation:
						return Resources.Quote;
					case DocumentType.Receipt:
						return Resources.Receipt;
					case DocumentType.ReturnInvoice:
						return Resources.ReturnInvoice;
					default:
						// For a value with no named member, ToString gives the number, so a TypeId
						// of 42 shows "42".
						return Type.ToString();
				}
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

		/// <summary>
		/// Unpaid and due before today, so a document due today is not yet overdue.
		/// </summary>
		public bool IsOverdue
		{
			get
			{
				// DateTime.Today is local midnight, so a due date of today at 15:00 is not overdue
				// while one of yesterday at 23:59 is.
				return !Paid && DueDate < DateTime.Today;
			}
		}

		/// <summary>
		/// Setting the payments sets the balance from TotalDue, e.g. 100 due and 30 paid give 70.
		/// </summary>
		public decimal Payments
		{
			get
			{
				return payments;
			}
			set
			{
				payments = value;
				// Balance goes through its setter so its notice is raised; with TotalDue 100 and
				// payments of 120 it becomes -20.
				Balance = TotalDue - payments;
				OnPropertyChanged("Payments");
			}
		}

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
				// Returns Number as it is; setting Number raises no notice for this name.
				return Number;
			}
		}

		#region Private Fields

		private int id;
		private int typeId;
		private int? parentId;
		private int? salesmanId;
		private int customerId;
		private int? paymentMethodId;
		private string number;
		private decimal total;
		private decimal totalDue;
		private DateTime saleDate;
		private DateTime dueDate;
		private bool paid;
		private string purchaseOrder;
		private string customField1;
		private string customField2;
		private string customField3;
		private DateTime? customDate;
		private string additionalNotes;
		private string customerName;
		private string postCode;
		private decimal balance;
		private decimal payments;
		private string paymentMethod;
		private string salesmanName;
		private string message;

		#endregion Private Fields
	}
}
