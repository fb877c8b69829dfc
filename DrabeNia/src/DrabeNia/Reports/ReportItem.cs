/*
 * Plain data holders for sales and purchase reports. ReportItem is one report row whose columns
 * can be read by name through its string indexer, and DetailItem extends it with product, customer
 * and price columns. BaseQuerryItem holds one flat query row that mixes invoice-level and
 * product-level fields. TotalItem and PurchaseTotalItem pair a sale or purchase model with its
 * summed amounts, and ItemDate holds a split date.
 */
using System;
using System.Collections.Generic;
using DrabeNia.Data.Model;
using System.Windows.Threading;

namespace DrabeNia.Reports
{
	/// <summary>
	/// One report row mixing period, count and money columns. Because DetailItem derives from
	/// ReportItem, each row in Details can carry its own Details list as well.
	/// </summary>
	public class ReportItem
	{
		public string RowName { get; set; }
		public int Year { get; set; }
		public int Month { get; set; }
		public int Invoices { get; set; }
		public decimal Quantinty { get; set; }
		public decimal SubTotal { get; set; }
		public decimal Tax { get; set; }

		/// <summary>
		/// vat2
		/// </summary>
		public decimal Tax2 { get; set; }

		/// <summary>
		/// vat3
		/// </summary>
		public decimal Tax3 { get; set; }
		public decimal Total { get; set; }
		public decimal Payments { get; set; }
		public decimal Balance { get; set; }
		public decimal Shipment { get; set; }
		public decimal Amount { get; set; }
		public string Percentage { get; set; }
		public decimal? Cost { get; set; }
		public decimal? TotalCost { get; set; }
		public decimal? TotalPrice { get; set; }
		public decimal? Profit { get; set; }

		public DateTime DueDate { get; set; }

		public DateTime IssueDate { get; set; }
		public DateTime PaymentDate { get; set; }
		public List<DetailItem> Details { get; set; }

		/// <summary>
		/// Looks up a public instance property by exact, case-sensitive name on the runtime type
		/// and boxes its value, so a DetailItem reached through a ReportItem reference still
		/// exposes its own columns. For an unknown name GetProperty returns null, and the GetValue
		/// call then throws NullReferenceException.
		/// </summary>
		public object this[string propertyName]
		{
			get { return this.GetType().GetProperty(propertyName).GetValue(this, null); }
		}

	}

	public class DetailItem : ReportItem


	{
		public string ProductName { get; set; }
		public string CustomerName { get; set; }
		public string CategoryName { get; set; }
		public string InvoiceNumber { get; set; }
		public string SalesmanName { get; set; }
		public string OverdueDays { get; set; }
		public string Note { get; set; }
		public string PaymentMethod { get; set; }
		public decimal? Price { get; set; }
		public decimal? Price2 { get; set; }
		public decimal? Price3 { get; set; }
		public decimal? Price4 { get; set; }
		public decimal? Stock { get; set; }

		/// <summary>
		/// Hides the base indexer for DetailItem references. The lookup works the same way, against
		/// the runtime type.
		/// </summary>
		public new object this[string propertyName]
		{
			get { return this.GetType().GetProperty(propertyName).GetValue(this, null); }
		}

	}

	/// <summary>
	/// A single query row that carries both invoice totals and the fields of one product line.
	/// </summary>
	public class BaseQuerryItem
	{
		public int DocumentID { get; set; }
		public int TypeID { get; set; }
		public DateTime InvoiceDate { get; set; }
		public decimal Subtotal { get; set; }
		/// <summary>
		/// Invoice Total amount
		/// </summary>
		public decimal Total { get; set; }
		public decimal Tax { get; set; }
		/// <summary>
		/// VAT2
		/// </summary>
		public decimal Tax2 { get; set; }
		/// <summary>
		/// VAT3
		/// </summary>
		public decimal Tax3 { get; set; }

		public bool Paid { get; set; }
		public string ProductCode { get; set; }
		public string ProductName { get; set; }
		public int ProductType { get; set; }
		public string CustomerName { get; set; }
		public decimal ProductsQuantity { get; set; }
		public string InvoiceNumber { get; set; }
		public decimal? Cost { get; set; }
		public decimal? Price { get; set; }

		/// <summary>
		/// Product profit
		/// </summary>
		public decimal? Profit { get; set; }
		public int? SalesmanID { get; set; }

	}

	/// <summary>
	/// Pairs a sale document with its summed amounts and a count.
	/// </summary>
	public class TotalItem
	{
		public SaleModel Document { get; set; }
		public DateTime IssueDate { get; set; }
		public int Count { get; set; }
		public decimal Payments { get; set; }
		public decimal SubTotal { get; set; }
		public decimal Tax { get; set; }

		/// <summary>
		/// VAT2
		/// </summary>
		public decimal Tax2 { get; set; }

		/// <summary>
		/// VAT3
		/// </summary>
		public decimal Tax3 { get; set; }
		public decimal Total { get; set; }
	}

	/// <summary>
	/// Purchase counterpart of TotalItem, with no Count or IssueDate.
	/// </summary>
	public class PurchaseTotalItem
	{
		public PurchaseModel Purchase { get; set; }
		public decimal Payments { get; set; }
		public decimal SubTotal { get; set; }
		public decimal Tax { get; set; }

		/// <summary>
		/// VAT2
		/// </summary>
		public decimal Tax2 { get; set; }

		/// <summary>
		/// VAT3
		/// </summary>
		public decimal Tax3 { get; set; }
		public decimal Total { get; set; }
	}

	/// <summary>
	/// Used for SQL query to create Year, Month and Day of invoice 
	/// </summary>
	public class ItemDate
	{
		public int Day { get; set; }
		public int Month { get; set; }
		public int Year { get; set; }
	}

}
