/*
 * Iranian preset for the setup wizard. It uses the IRR currency, a currency number format with no
 * decimals and Persian document text. It also overrides the wording of the taxed-goods option, and
 * calls the base SetSettings after assigning its values.
 */
using System;
using System.Linq;
using DrabeNia.Abstract;
using DrabeNia.Data;
using DrabeNia.Modules.Settings;

namespace DrabeNia.Modules.Wizard.Settings
{
    public class SettingsIran : WizardBase
    {
        public SettingsIran(ISettings settings, IRepository repository)
            : base(settings, repository)
        {
        }

        public override Currency CurrencyType
        {
            get;
            set;
        }

        /// <summary>
        /// Appends a space and Environment.NewLine to the resource text, so the label ends with a
        /// line break.
        /// </summary>
        public override string MyProductsServicesAreTaxed
        {
            get
            {
                return string.Format("{0} {1}", Properties.MessageResources.My_products_services_are_taxed, Environment.NewLine);
            }
        }

        public override void SetSettings()
        {
            // Single throws unless Currency.Currencies has exactly one "IRR" entry.
            CurrencyType = Currency.Currencies.Single(s => s.ISOCode == "IRR");
            TaxName = "VAT";
            TaxRate = 9;

            configurationSettings.TextOnDocumentsLanguage = "fa-IR"; //"Persian (Iran)"
            configurationSettings.NumberFormat = "C0"; //Currency with no digits after decimal.
            // Gets a Persian notice when ItemsAreTaxed is false. When it is true, the message is
            // emptied.
            documentSettings.MessageTop = ItemsAreTaxed ? string.Empty : "این فاکتور مالیات بر ارزش افزوده نیست";

            base.SetSettings();
        }
    }
}
