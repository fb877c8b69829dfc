/*
 * Holds the layout flags and text fields for purchase invoices and saves them through
 * Serialization.Serialize to the purchase invoice settings path. Unlike the sale-document
 * settings, it implements only ICustomizePurchaseDocument and has no numbering fields or
 * DocumentType property. It also drops the payment terms, previous balance, bank account and
 * customer tax and mobile flags.
 */
using DrabeNia.Shared;
using DrabeNia.Shared.Infrastructure;

namespace DrabeNia.Modules.Settings
{
    public class PurchaseInvoiceSettings : ICustomizePurchaseDocument
    {
        public bool ShowCompanyDetails { get; set; } = true;
        public bool ShowShipingAddress { get; set; }
        public bool ShowBillingAddressOnTheRight { get; set; }

        public bool ShowRowNumberColumn { get; set; } = true;
        public bool ShowQuantityColumn { get; set; } = true;
        public bool ShowCodeColumn { get; set; }
        public bool ShowUnitsColumn { get; set; }
        public bool ShowDiscountColumn { get; set; } = true;
        public bool ShowUnitPriceColumn { get; set; } = true;
        public bool ShowSubtotalColumn { get; set; } = true;
        public bool ShowTaxAmountColumn { get; set; }
        public bool ShowTaxRateColumn { get; set; }
        public bool ShowTaxRate2Column { get; set; }
        public bool ShowTax2AmountColumn { get; set; }
        public bool ShowTaxRate3Column { get; set; }
        public bool ShowTax3AmountColumn { get; set; }
        public bool ShowTotalColumn { get; set; } = true;

        public bool ShowDueDate { get; set; } = true;
        public bool ShowSalesman { get; set; }
        public bool ShowPaymentMethod { get; set; } = true;
        /// <summary>
        /// Takes the place of ShowPurchaseOrder, which the sale-document settings use. It starts as
        /// false.
        /// </summary>
        public bool ShowReferenceNumber { get; set; }

        public bool ShowCurrencySymbolInSummary { get; set; } = true;
        public bool ShowCurrencyName { get; set; }
        public bool ShowTotal { get; set; } = true;
        public bool ShowSubtotal { get; set; } = true;
        public bool ShowTaxTotal { get; set; }
        public bool ShowPaid { get; set; } = true;
        public bool ShowBalanceDue { get; set; } = true;
        /// <summary>
        /// Has no initializer, so total due starts hidden here, whereas every sale-document
        /// settings class starts it as true.
        /// </summary>
        public bool ShowTotalDue { get; set; }

        public bool ShowTopMessage { get; set; }
        public bool ShowBottomMessage { get; set; } = true;
        public bool ShowProductDesription { get; set; }

        /// <summary>
        /// None of these string settings has an initializer, so each is null until a caller assigns
        /// it.
        /// </summary>
        public string PurchaseInvoiceTitleName { get; set; }
        public string PurchaseInvoiceNumber { get; set; }
        public string PurchaseInvoiceDate { get; set; }
        public string PaymentDueDateName { get; set; }
        public string SupplierAddressName { get; set; }
        public string ReferenceNumber { get; set; }

        /// <summary>
        /// Writes to its own path from Paths.Instance. Changes made through the setters are kept
        /// only in memory until this runs.
        /// </summary>
        public void Save()
        {
            Serialization.Serialize(Paths.Instance.PurchaseInvoiceSettingsPath, this);
        }
    }
}
