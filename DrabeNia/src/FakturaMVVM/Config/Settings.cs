/*
 * Holds application-wide preferences such as currency, discount behavior, logo placement,
 * printing, document text language, contact list filters and the set of list columns, with
 * XmlElement attributes marking several properties for XML serialization. SetDefault fills the
 * values that have no initializer: the currency, the logo path from application settings and the
 * first payment term, then builds the column list. SetColumnsVisible can also be called alone to
 * replace a column list that is missing or has the wrong length.
 */
using FakturaMVVM.Properties;
using FakturaMVVM.ViewModel;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace FakturaMVVM.Config
{
    [System.SerializableAttribute()]
    public class Settings
    {
        [System.Xml.Serialization.XmlElementAttribute()]
        public Currency CurrencyType { get; set; }

        [System.Xml.Serialization.XmlElementAttribute()]
        public bool DiscountBeforeTax { get; set; } = true;

        [System.Xml.Serialization.XmlElementAttribute()]
        public decimal DiscountPercent { get; set; } = 10;

        [System.Xml.Serialization.XmlElementAttribute()]
        public int DiscountType { get; set; } = 1;

        [System.Xml.Serialization.XmlElementAttribute()]
        public bool DisplayLogo { get; set; } = true;

        [System.Xml.Serialization.XmlElementAttribute()]
        public bool PrintDocumentAfterWrite { get; set; } = true;

        [System.Xml.Serialization.XmlElementAttribute()]
        public int PrintTemplateID { get; set; } = 1;

        public double LogoHeight { get; set; } = 80;

        public bool ShowCurrency { get; set; } = true;

        /// <summary>
        /// LogoHorizontalAlignment is a public field, so WPF data binding cannot target it the way
        /// it targets the properties around it.
        /// </summary>
        public int LogoHorizontalAlignment = 1;

        [System.Xml.Serialization.XmlElementAttribute()]
        public string LogoPath { get; set; }

        public bool IsFirstRun { get; set; } = true;

        [System.Xml.Serialization.XmlElementAttribute()]
        public string PaymentTerm { get; set; }

        public string TextOnDocumentsLanguage { get; set; } = "en-GB";

        public bool ShowCustomers { get; set; } = true;
        public bool ShowSuppliers { get; set; } = true;
        public bool ShowOthers { get; set; } = true;

        public bool UseStockControll { get; set; } = true;
        public bool ShowPostalCodeBeforeCity { get; set; }
        public bool ShowCurrencySymbolBeforeDigits { get; set; }

        public List<ColumnVisible> Columns { get; set; }

        /// <summary>
        /// Single throws unless exactly one currency is named GBP, and First throws if the payment
        /// terms are empty, so this call needs both lists populated.
        /// </summary>
        public void SetDefault()
        {
            this.CurrencyType = Currency.Currencies.Single(s => s.Name == "GBP");
            this.LogoPath = Properties.Settings.Default.DefaultLogoPath;
            this.PaymentTerm = Configuration.PaymentTerms.First();
            SetColumnsVisible();
        }

        public void SetColumnsVisible()
        {
            // Only a null list or one whose count is not 11 is replaced; any list of 11 entries is
            // kept as is, even if its ids or names differ, so its names are not refreshed from the
            // current resource language.
            if (this.Columns == null || this.Columns.Count != 11)
            {
                // Ids run from 1 to 11 in this order, each name is read from the resources when
                // the list is built, and only Id and Name are set.
                this.Columns = new List<ColumnVisible>()
                {
                    new ColumnVisible{Id=1, Name = Properties.Resources.Type},
                    new ColumnVisible{Id=2, Name = Properties.Resources.Number},
                    new ColumnVisible{Id=3, Name = Properties.Resources.Customer},
                    new ColumnVisible{Id=4, Name = Properties.Resources.PostCode},
                    new ColumnVisible{Id=5, Name = Properties.Resources.Total},
                    new ColumnVisible{Id=6, Name = Properties.Resources.Balance},
                    new ColumnVisible{Id=7, Name = Properties.Resources.InvoiceDate},
                    new ColumnVisible{Id=8, Name = Properties.Resources.DueDate},
                    new ColumnVisible{Id=9, Name = Properties.Resources.PaymentMethod},
                    new ColumnVisible{Id=10, Name = Properties.Resources.PurchaseOrder},
                    new ColumnVisible{Id=11, Name = Properties.Resources.Salesperson}
                };
            }
        }

        public bool RightToLeftTextDirection { get; set; }
    }
}
