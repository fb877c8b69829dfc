/*
 * Holds the keyboard shortcut for each document action as a key name plus an optional modifier
 * name. Save writes the whole object through Serialization to the keys settings file in the
 * company folder.
 */
using System.IO;
using DrabeNia.Shared.Infrastructure;
using DrabeNia.Properties;

namespace DrabeNia.Modules
{
	public class KeysSettings : IKeysSettings
	{
		/// <summary>
		/// A modifier left null means the key works on its own. The defaults here apply to any
		/// property the serialized file does not set.
		/// </summary>
		public string CreateNewInvoiceKey { get; set; } = "F1";
		public string CreateNewInvoiceModifier { get; set; }
		public string CreateNewProformaKey { get; set; } = "F2";
		public string CreateNewProformaModifier { get; set; }
		public string CreateNewQuotationKey { get; set; } = "F3";
		public string CreateNewQuotationModifier { get; set; }
		public string CreateNewCreditInvoiceKey { get; set; } = "F4";
		public string CreateNewCreditInvoiceModifier { get; set; }
		public string CreateNewPurchaseInvoiceKey { get; set; } = "F5";
		public string CreateNewPurchaseInvoiceModifier { get; set; }
		public string CreateNewExpenseKey { get; set; } = "F6";
		public string CreateNewExpenseModifier { get; set; }
		public string PrintDialogKey { get; set; } = "F12";
		public string PrintDialogModifier { get; set; }
		/// <summary>
		/// CreateSimilar and Save both default to the S key with the Control modifier.
		/// </summary>
		public string CreateSimilarKey { get; set; } = "S";
		public string CreateSimilarModifier { get; set; } = "Control";
		public string AddItemKey { get; set; } = "Enter";
		public string AddItemModifier { get; set; }
		public string DeleteItemKey { get; set; } = "D";
		public string DeleteItemModifier { get; set; } = "Control";
		public string SelectKey { get; set; } = "Space";
		public string SelectModifier { get; set; }
		public string SaveKey { get; set; } = "S";
		public string SaveModifier { get; set; } = "Control";

		/// <summary>
		/// The target path is built from the company path singleton and the file name in the
		/// application settings, so the keys are stored per company.
		/// </summary>
		public void Save()
		{
			Serialization.Serialize<KeysSettings>(Path.Combine(Shared.Paths.Instance.CompanyPath, Properties.Settings.Default.KeysSettingsFileName), this);
		}
	}
}
