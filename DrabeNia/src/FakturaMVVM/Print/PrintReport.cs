/*
 * Adapts a ReportBase, whose FlowDocument is already built, to IPrintDocument. It offers exactly
 * one template named after the report title and uses that title as the file name.
 */
using FakturaMVVM.Interfaces;
using FakturaMVVM.Model;
using FakturaMVVM.Reports;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Documents;

namespace FakturaMVVM.Print
{
	public class PrintReport : IPrintDocument
	{
		private ReportBase reportBase;
		private List<TemplateName> printTemplates;
		private TemplateName selectedTemplate;

		public string FileName
		{
			get
			{
				return reportBase.ReportTitle;
			}
		}

		public List<TemplateName> PrintTemplates
		{
			get
			{
				return printTemplates;
			}
		}

		public TemplateName SelectedTemplate
		{
			get
			{
				// Defaults lazily to the only template until a value is set.
				if (selectedTemplate == null)
				{
					selectedTemplate = PrintTemplates.First();
				}
				
				return selectedTemplate;
			}
			set
			{
				selectedTemplate = value;
			}
		}

		public bool ShowLogo
		{
			get
			{
				// Reports are printed without the company logo.
				return false;
			}
		}

		public FlowDocument GetSelectedFlowDocument()
		{
			// The report's own document is returned as is; no template lookup or DataContext is
			// involved.
			return reportBase.Flowdocument;
		}

		public PrintReport(ReportBase reportBase)
		{
			this.reportBase = reportBase;

			printTemplates = new List<TemplateName>()
            {
                new TemplateName(){Name=reportBase.ReportTitle, Template=reportBase.PrintTemplate}
            };
		}
	}
}
