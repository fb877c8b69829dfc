/*
 * Supplies each document type's settings object to Ninject as a singleton that a loader method
 * builds on first request. Every loader follows the same path: a missing file yields default
 * settings and a readable file is deserialized. A file that fails to deserialize is logged,
 * replaced by defaults and deleted. The constructor caches the document settings from
 * SettingsFactory for the numeration helpers, which map a legacy numeration format code onto an
 * INumerationSettings object.
 */
using Ninject;
using Ninject.Activation;
using Ninject.Modules;
using DrabeNia.Modules.Settings;
using DrabeNia.Shared;
using DrabeNia.Shared.Infrastructure;
using System;
using System.IO;
using System.Windows;

namespace DrabeNia.Infrastructure.IoC.Modules
{
    public class SettingsModule : NinjectModule
    {
        /// <summary>
        /// Holds the DocumentSettings reference taken at construction. The numeration helpers read
        /// its legacy format codes, prefixes and separator flags.
        /// </summary>
        private IDocumentSettings documentSettings;

        public SettingsModule()
        {
            documentSettings = SettingsFactory.Instance.DocumentSettings;
        }

        public override void Load()
        {
            // InSingletonScope makes each loader run once per kernel, and every later request gets
            // the same object, including defaults created after a failed read.
            Bind<InvoiceSettings>().ToMethod(LoadInvoiceSettings).InSingletonScope();
            Bind<QuotationSettings>().ToMethod(LoadQuotationSettings).InSingletonScope();
            Bind<ProformaSettings>().ToMethod(LoadProformaSettings).InSingletonScope();
            Bind<CreditInvoiceSettings>().ToMethod(LoadCreditInvoiceSettings).InSingletonScope();
            Bind<PurchaseInvoiceSettings>().ToMethod(LoadPurchaseInvoiceSettings).InSingletonScope();
            Bind<ReceiptSettings>().ToMethod(LoadReceiptSettings).InSingletonScope();
        }

        /// <summary>
        /// With no file this returns new InvoiceSettings(), and with a readable file it returns the
        /// deserialized object. If deserialization throws, the error is logged, defaults are
        /// returned and the file is deleted. The IContext parameter only fits the Func&lt;IContext,
        /// T&gt; shape that ToMethod expects.
        /// </summary>
        public InvoiceSettings LoadInvoiceSettings(IContext context)
        {
            InvoiceSettings invoiceSettings = null;

            // File.Exists returns false for a missing file and also for a null or empty path or
            // one the process cannot access, so each of these cases leads to defaults without an
            // exception.
            if (!File.Exists(Paths.Instance.InvoiceSettingsPath))
            {
                invoiceSettings = new InvoiceSettings();
            }
            else
            {
                try
                {
                    invoiceSettings = Serialization.Deserialize<InvoiceSettings>(Paths.Instance.InvoiceSettingsPath);
                }
                catch (Exception e)
                {
                    // The log line records CompanyPath and the exception message, not the settings
                    // file path.
                    SaveExceptions.SaveToLog($"Error deserialize invoice settings. Path: {Paths.Instance.CompanyPath}. Message: {e.Message}");
                    invoiceSettings = new InvoiceSettings();
                    // Once the unreadable file is deleted, the next load finds no file and takes
                    // the defaults branch.
                    Paths.Instance.DeleteConfigFile(Paths.Instance.InvoiceSettingsPath);
                }
            }

            return invoiceSettings;
        }

        /// <summary>
        /// Same load pattern as LoadInvoiceSettings, using QuotationSettingsPath and
        /// QuotationSettings.
        /// </summary>
        public QuotationSettings LoadQuotationSettings(IContext context)
        {
            QuotationSettings quotationSettings = null;

            if (!File.Exists(Paths.Instance.QuotationSettingsPath))
            {
                quotationSettings = new QuotationSettings();
            }
            else
            {
                try
                {
                    quotationSettings = Serialization.Deserialize<QuotationSettings>(Paths.Instance.QuotationSettingsPath);
                }
                catch (Exception e)
                {
                    SaveExceptions.SaveToLog($"Error deserialize invoice settings. Path: {Paths.Instance.CompanyPath}. Message: {e.Message}");
                    quotationSettings = new QuotationSettings();
                    Paths.Instance.DeleteConfigFile(Paths.Instance.QuotationSettingsPath);
                }
            }
            return quotationSettings;
        }

        /// <summary>
        /// Same load pattern as LoadInvoiceSettings, using ProformaSettingsPath and
        /// ProformaSettings.
        /// </summary>
        public ProformaSettings LoadProformaSettings(IContext context)
        {
            ProformaSettings proformaSettings = null;

            if (!File.Exists(Paths.Instance.ProformaSettingsPath))
            {
                proformaSettings = new ProformaSettings();
            }
            else
            {
                try
                {
                    proformaSettings = Serialization.Deserialize<ProformaSettings>(Paths.Instance.ProformaSettingsPath);
                }
                catch (Exception e)
                {
                    SaveExceptions.SaveToLog($"Error deserialize invoice settings. Path: {Paths.Instance.CompanyPath}. Message: {e.Message}");
                    proformaSettings = new ProformaSettings();
                    Paths.Instance.DeleteConfigFile(Paths.Instance.ProformaSettingsPath);
                }
            }
            return proformaSettings;
        }

        /// <summary>
        /// Same load pattern as LoadInvoiceSettings, using CreditInvoiceSettingsPath and
        /// CreditInvoiceSettings.
        /// </summary>
        public CreditInvoiceSettings LoadCreditInvoiceSettings(IContext context)
        {
            CreditInvoiceSettings creditSettings = null;

            if (!File.Exists(Paths.Instance.CreditInvoiceSettingsPath))
            {
                creditSettings = new CreditInvoiceSettings();
            }
            else
            {
                try
                {
                    creditSettings = Serialization.Deserialize<CreditInvoiceSettings>(Paths.Instance.CreditInvoiceSettingsPath);
                }
                catch (Exception e)
                {
                    SaveExceptions.SaveToLog($"Error deserialize invoice settings. Path: {Paths.Instance.CompanyPath}. Message: {e.Message}");
                    creditSettings = new CreditInvoiceSettings();
                    Paths.Instance.DeleteConfigFile(Paths.Instance.CreditInvoiceSettingsPath);
                }
            }

            return creditSettings;
        }

        /// <summary>
        /// Same load pattern as LoadInvoiceSettings, using PurchaseInvoiceSettingsPath and
        /// PurchaseInvoiceSettings.
        /// </summary>
        public PurchaseInvoiceSettings LoadPurchaseInvoiceSettings(IContext context)
        {
            PurchaseInvoiceSettings purchaseSettings = null;

            if (!File.Exists(Paths.Instance.PurchaseInvoiceSettingsPath))
            {
                purchaseSettings = new PurchaseInvoiceSettings();
            }
            else
            {
                try
                {
                    purchaseSettings = Serialization.Deserialize<PurchaseInvoiceSettings>(Paths.Instance.PurchaseInvoiceSettingsPath);
                }
                catch (Exception e)
                {
                    SaveExceptions.SaveToLog($"Error deserialize purchase invoice settings. Path: {Paths.Instance.CompanyPath}. Message: {e.Message}");
                    purchaseSettings = new PurchaseInvoiceSettings();
                    Paths.Instance.DeleteConfigFile(Paths.Instance.PurchaseInvoiceSettingsPath);
                }
            }

            return purchaseSettings;
        }

        /// <summary>
        /// Same load pattern as LoadInvoiceSettings, using ReceiptSettingsPath and ReceiptSettings.
        /// </summary>
        public ReceiptSettings LoadReceiptSettings(IContext context)
        {
            ReceiptSettings receiptSettings = null;

            if (!File.Exists(Paths.Instance.ReceiptSettingsPath))
            {
                receiptSettings = new ReceiptSettings();
            }
            else
            {
                try
                {
                    receiptSettings = Serialization.Deserialize<ReceiptSettings>(Paths.Instance.ReceiptSettingsPath);
                }
                catch (Exception e)
                {
                    SaveExceptions.SaveToLog($"Error deserialize receipt settings. Path: {Paths.Instance.CompanyPath}. Message: {e.Message}");
                    receiptSettings = new ReceiptSettings();
                    Paths.Instance.DeleteConfigFile(Paths.Instance.ReceiptSettingsPath);
                }
            }

            return receiptSettings;
        }

        /// <summary>
        /// Maps the legacy invoice format code onto numerationSettings. Code "1" sets type 0 with
        /// the prefix. Code "2" sets type 1 with a reversed date and stores the prefix as the
        /// suffix. Code "3" sets type 1 with "/" and the prefix. Any other code, including null,
        /// leaves numerationSettings unchanged.
        /// </summary>
        private void OldInvoiceNumerationSettings(INumerationSettings numerationSettings)
        {
            if (documentSettings.InvoiceNumerationFormat == "1")
            {
                numerationSettings.NumerationType = 0;
                // The separator is "/" when the flag is on and the prefix is non-empty, a space
                // when the prefix is non-empty but the flag is off, and empty when there is no
                // prefix. For example, prefix "A" with the flag true gives "/", prefix "A" with
                // the flag false gives " ", and prefix "" gives "" whatever the flag.
                numerationSettings.NumberSeparator = documentSettings.InvoiceSeparator && !string.IsNullOrEmpty(documentSettings.InvoicePrefix) ? "/" : !string.IsNullOrEmpty(documentSettings.InvoicePrefix) ? " " : "";
                numerationSettings.Prefix = documentSettings.InvoicePrefix;
            }
            else if (documentSettings.InvoiceNumerationFormat == "2")
            {
                numerationSettings.NumerationType = 1;
                numerationSettings.NumberSeparator = documentSettings.InvoiceSeparator && !string.IsNullOrEmpty(documentSettings.InvoicePrefix) ? "/" : !string.IsNullOrEmpty(documentSettings.InvoicePrefix) ? " " : "";
                numerationSettings.ReverseDate = true;
                numerationSettings.Suffix = documentSettings.InvoicePrefix;
            }
            else if (documentSettings.InvoiceNumerationFormat == "3")
            {
                numerationSettings.NumerationType = 1;
                // Code "3" uses "/" even when the prefix is empty, unlike codes "1" and "2".
                numerationSettings.NumberSeparator = "/";
                numerationSettings.Prefix = documentSettings.InvoicePrefix;
            }
        }

        /// <summary>
        /// Same mapping as OldInvoiceNumerationSettings, reading QuoteNumerationFormat,
        /// QuotationSeparator and QuotePrefix.
        /// </summary>
        private void OldQuotationNumerationSettings(INumerationSettings numerationSettings)
        {
            if (documentSettings.QuoteNumerationFormat == "1")
            {
                numerationSettings.NumerationType = 0;
                numerationSettings.NumberSeparator = documentSettings.QuotationSeparator && !string.IsNullOrEmpty(documentSettings.QuotePrefix) ? "/" : !string.IsNullOrEmpty(documentSettings.QuotePrefix) ? " " : "";
                numerationSettings.Prefix = documentSettings.QuotePrefix;
            }
            else if (documentSettings.QuoteNumerationFormat == "2")
            {
                numerationSettings.NumerationType = 1;
                numerationSettings.NumberSeparator = documentSettings.QuotationSeparator && !string.IsNullOrEmpty(documentSettings.QuotePrefix) ? "/" : !string.IsNullOrEmpty(documentSettings.QuotePrefix) ? " " : "";
                numerationSettings.ReverseDate = true;
                numerationSettings.Suffix = documentSettings.QuotePrefix;
            }
            else if (documentSettings.QuoteNumerationFormat == "3")
            {
                numerationSettings.NumerationType = 1;
                numerationSettings.NumberSeparator = "/";
                numerationSettings.Prefix = documentSettings.QuotePrefix;
            }
        }

        /// <summary>
        /// Same mapping as OldInvoiceNumerationSettings, reading ProformaNumerationFormat,
        /// ProformaSeparator and ProformaPrefix.
        /// </summary>
        private void OldProformaNumerationSettings(INumerationSettings numerationSettings)
        {
            if (documentSettings.ProformaNumerationFormat == "1")
            {
                numerationSettings.NumerationType = 0;
                numerationSettings.NumberSeparator = documentSettings.ProformaSeparator && !string.IsNullOrEmpty(documentSettings.ProformaPrefix) ? "/" : !string.IsNullOrEmpty(documentSettings.ProformaPrefix) ? " " : "";
                numerationSettings.Prefix = documentSettings.ProformaPrefix;
            }
            else if (documentSettings.ProformaNumerationFormat == "2")
            {
                numerationSettings.NumerationType = 1;
                numerationSettings.NumberSeparator = documentSettings.ProformaSeparator && !string.IsNullOrEmpty(documentSettings.ProformaPrefix) ? "/" : !string.IsNullOrEmpty(documentSettings.ProformaPrefix) ? " " : "";
                numerationSettings.Suffix = documentSettings.ProformaPrefix;
                numerationSettings.ReverseDate = true;
            }
            else if (documentSettings.ProformaNumerationFormat == "3")
            {
                numerationSettings.NumerationType = 1;
                numerationSettings.NumberSeparator = "/";
                numerationSettings.Prefix = documentSettings.ProformaPrefix;
            }
        }

        /// <summary>
        /// Same mapping as OldInvoiceNumerationSettings, reading CreditInvoiceNumerationFormat,
        /// CreditInvoiceSeparator and CreditInvoicePrefix.
        /// </summary>
        private void OldCreditInvoiceNumerationSettings(INumerationSettings numerationSettings)
        {
            if (documentSettings.CreditInvoiceNumerationFormat == "1")
            {
                numerationSettings.NumerationType = 0;
                numerationSettings.NumberSeparator = documentSettings.CreditInvoiceSeparator && !string.IsNullOrEmpty(documentSettings.CreditInvoicePrefix) ? "/" : !string.IsNullOrEmpty(documentSettings.CreditInvoicePrefix) ? " " : "";
                numerationSettings.Prefix = documentSettings.CreditInvoicePrefix;
            }
            else if (documentSettings.CreditInvoiceNumerationFormat == "2")
            {
                numerationSettings.NumerationType = 1;
                numerationSettings.NumberSeparator = documentSettings.CreditInvoiceSeparator && !string.IsNullOrEmpty(documentSettings.CreditInvoicePrefix) ? "/" : !string.IsNullOrEmpty(documentSettings.CreditInvoicePrefix) ? " " : "";
                numerationSettings.Suffix = documentSettings.CreditInvoicePrefix;
                numerationSettings.ReverseDate = true;
            }
            else if (documentSettings.CreditInvoiceNumerationFormat == "3")
            {
                numerationSettings.NumerationType = 1;
                numerationSettings.NumberSeparator = "/";
                numerationSettings.Prefix = documentSettings.CreditInvoicePrefix;
            }
        }
    }
}
