/*
 * Declares read-write boolean flags that an implementer uses to choose which parts of a document
 * appear: header details, individual line-item columns, summary totals, and top and bottom
 * messages.
 */
using System;

namespace DrabeNia.Modules.Settings
{
	/// <summary>
	/// The attribute passes no error flag, so any use of the interface compiles with a warning
	/// instead of failing.
	/// </summary>
	[Obsolete( "This interface is obsolate and will removed in the future" )]
	public interface IDocumentOptions
	{
		bool ShowShipingAddress { get; set; }
		bool ShowCompanyDetails { get; set; }
		bool ShowBillingAddressOnTheRight { get; set; }
		bool ShowDueDate { get; set; }
		bool ShowPaymentMethod { get; set; }
		bool ShowSalesman { get; set; }
		bool ShowRowNumberColumn { get; set; }
		bool ShowQuantityColumn { get; set; }
		bool ShowCodeColumn { get; set; }
		bool ShowDiscountColumn { get; set; }
		bool ShowUnitPriceColumn { get; set; }
		bool ShowUnitsColumn { get; set; }
		bool ShowSubtotalColumn { get; set; }
		bool ShowTaxAmountColumn { get; set; }
		bool ShowTaxRateColumn { get; set; }
		bool ShowTotalColumn { get; set; }
		/// <summary>
		/// Tax columns come as three rate-and-amount pairs, and each flag is set on its own, so a
		/// rate can show without its amount.
		/// </summary>
		bool ShowTaxRate2Column { get; set; }
		bool ShowTax2AmountColumn { get; set; }
		bool ShowTaxRate3Column { get; set; }
		bool ShowTax3AmountColumn { get; set; }
		bool ShowCurrencyName { get; set; }
		bool ShowCurrencySymbolInSummary { get; set; }
		bool ShowProductDesription { get; set; }
		bool ShowTotal { get; set; }
		bool ShowTaxTotal { get; set; }
		bool ShowSubtotal { get; set; }
		bool ShowPaid { get; set; }
		bool ShowBalanceDue { get; set; }
		bool ShowTotalDue { get; set; }
		bool ShowTopMessage { get; set; }
		bool ShowBottomMessage { get; set; }
	}
}
