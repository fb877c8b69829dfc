/*
 * Supplies the default content and storage file path for the top and bottom messages on credit
 * invoices. Each class builds its FlowDocument lazily on the first read of DefaultDocument and
 * keeps it in a field, so later reads return that same instance. Path joins
 * Configuration.CompanyPath with a file name taken from application settings.
 */
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Globalization;

namespace FakturaMVVM.Config.DocumentMessages
{
	public class CreditInvoiceBottomMessage : IDocumentMessage
	{
		#region IDocumentMessage Members
		FlowDocument flowDocument;

		public FlowDocument DefaultDocument
		{
			get
			{
				// The null check makes the build run once, so any caller edits to the returned
				// document persist in the cached instance.
				if (flowDocument == null)
				{
					flowDocument = new FlowDocument();

					var par = new Paragraph()
					{
						TextAlignment = TextAlignment.Center
					};

					var run = new Run();
					run.FontFamily = new FontFamily("Segoe UI");
					run.FontSize = 14;
					run.FontWeight = FontWeights.Bold;
					// The text is read from resources in the culture named by
					// TextOnDocumentsLanguage; GetCultureInfo throws CultureNotFoundException for
					// an unrecognised name.
					run.Text = Properties.MessageResources.ResourceManager.GetString("Thank_you_for_your_business", CultureInfo.GetCultureInfo(Configuration.Settings.TextOnDocumentsLanguage));

					par.Inlines.Add(run);
					flowDocument.LineHeight = 10;

					flowDocument.Blocks.Add(par);
				}

				return flowDocument;
			}
		}

		public string Path
		{
			get
			{
				return System.IO.Path.Combine(Configuration.CompanyPath, Properties.Settings.Default.CreditInvoiceBottomMessage);
			}
		}

		#endregion
	}

    public class CreditInvoiceTopMessage : IDocumentMessage
    {
		#region IDocumentMessage Members
		FlowDocument flowDocument;

		public FlowDocument DefaultDocument
		{
			get
			{
				if (flowDocument == null)
				{
					flowDocument = new FlowDocument();

					var par = new Paragraph();

					var run = new Run();
					run.FontFamily = new FontFamily("Segoe UI");
					run.FontSize = 16;
					run.FontWeight = FontWeights.Bold;
					// The top message starts with no text but keeps its font, size and weight on
					// the run.
					run.Text = string.Empty;

					par.Inlines.Add(run);

					flowDocument.Blocks.Add(par);
				}

				return flowDocument;
			}
		}

		public string Path
		{
			get
			{
				return System.IO.Path.Combine(Configuration.CompanyPath, Properties.Settings.Default.CreditInvoiceTopMessage);
			}
		}

		#endregion
    }
}
