/*
 * Holds the show/hide flags and label texts for purchase documents and writes them out with the
 * shared serializer. The class is marked obsolete with error set to false, so using it only yields
 * a compiler warning. Properties in the interface region start at the values given by their
 * initializers. The other properties start at false or null until they are set. Save stores the
 * current instance at the purchase-settings path.
 */
using System;
using DrabeNia.Shared;

namespace DrabeNia.Modules.Settings
{
    [Obsolete("Do not use it. It Will removed soon", false)]
    public class PurchaseSettings : IPurchaseDocumentSettings
    {
        /// <summary>
        /// Empty public parameterless constructor; the property initializers below still run when
        /// it is called.
        /// </summary>
        public PurchaseSettings()
        {

        }
        public bool ShowShipingAddress { get; set; }
        public bool ShowBillingAddressOnTheRight { get; set; }
        public bool ShowCodeColumn { get; set; }
        public bool ShowUnitsColumn { get; set; }
        public bool ShowTaxAmountColumn { get; set; }
        public bool ShowTaxRateColumn { get; set; }
        public bool ShowTaxRate2Column { get; set; }
        public bool ShowTax2AmountColumn { get; set; }
        public bool ShowTaxRate3Column { get; set; }
        public bool ShowTax3AmountColumn { get; set; }
        public bool ShowSalesman { get; set; }
        public bool ShowReferenceNumber { get; set; }
        public bool ShowCurrencyName { get; set; }
        public bool ShowProductDesription { get; set; }
        public bool ShowTaxTotal { get; set; }
        public bool ShowTotalDue { get; set; }
        public bool ShowTopMessage { get; set; }
        public string PurchaseInvoiceTitleName { get; set; }
        public string PurchaseInvoiceNumber { get; set; }
        public string PurchaseInvoiceDate { get; set; }
        public string PaymentDueDateName { get; set; }
        public string SupplierAddressName { get; set; }
        public string ReferenceNumber { get; set; }

        /// <summary>
        /// Passes this object itself to Serialize, so the values set at call time are what get
        /// written, with no validation beforehand.
        /// </summary>
        public void Save()
        {
            Shared.Infrastructure.Serialization.Serialize<PurchaseSettings>(Paths.Instance.PurchaseSettingsPath, this);
        }

        #region Implementation of IPurchaseDocumentOptions

        /// <summary>
        /// Custom .NET date pattern: two-digit day, full month name and four-digit year, so the
        /// month name depends on the culture used when formatting.
        /// </summary>
        public string DateFormat { get; set; } = "dd MMMM yyyy";
        public bool ShowCompanyDetails { get; set; } = true;
        public bool ShowRowNumberColumn { get; set; } = true;
        public bool ShowQuantityColumn { get; set; } = true;
        public bool ShowDiscountColumn { get; set; } = true;
        public bool ShowUnitPriceColumn { get; set; } = true;
        public bool ShowSubtotalColumn { get; set; } = true;
        public bool ShowTotalColumn { get; set; } = true;
        public bool ShowDueDate { get; set; } = true;
        public bool ShowPaymentMethod { get; set; } = true;
        public bool ShowCurrencySymbolInSummary { get; set; } = true;
        public bool ShowTotal { get; set; } = true;
        public bool ShowSubtotal { get; set; } = true;
        public bool ShowPaid { get; set; } = true;
        public bool ShowBalanceDue { get; set; } = true;
        public bool ShowBottomMessage { get; set; } = true;


        #endregion
    }
}
