/*
 * Writes invoices with their billing and delivery addresses to a semicolon-separated CSV file. The
 * overload that takes an owner window asks for a date range, then for a target file. It then calls
 * the overload that takes a file name and shows either a success message or a generic failure
 * message. The file-name overload reads sales, customers and addresses from the repository,
 * filters and shapes them in one LINQ query, and writes the whole text in a single call.
 */
using DrabeNia.Abstract;
using DrabeNia.Common;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.ImportExport.ViewModel;
using DrabeNia.Properties;
using DrabeNia.Services;
using Microsoft.Win32;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows;

namespace DrabeNia.ImportExport
{
    public class Export : IExport
    {
        private readonly IRepository _repository;
        private readonly IMessageService messageService;
        private readonly ISettings _settings;
        private readonly IViewModelLocator _locator;
        private readonly IDialogService _dialogService;

        public Export(IRepository repository, IMessageService messageService, ISettings settings,
            IViewModelLocator locator, IDialogService dialogService)
        {
            _repository = repository;
            this.messageService = messageService;
            _settings = settings;
            _locator = locator;
            _dialogService = dialogService;
        }

        /// <summary>
        /// Each dialog acts as a gate: cancelling the date range or the save dialog ends the method
        /// with nothing written and no message shown.
        /// </summary>
        public void ExportInvoiceAddress(object owner)
        {
            var dateRangeViewModel = _locator.Get<DateRangeViewModel>();

            // The same view model instance is passed to the export below, so the dates picked in
            // this dialog become the query's filter.
            if (_dialogService.ShowDialog(dateRangeViewModel, owner, ResizeMode.NoResize).Value)
            {
                var dialog = new SaveFileDialog
                {
                    DefaultExt = "csv",
                    AddExtension = true,
                    FileName = Resources.Invoices,
                    InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory),
                    OverwritePrompt = true,
                    Title = Resources.InvoiceAddress,
                    ValidateNames = true
                };

                if (dialog.ShowDialog() == true)
                {
                    UiServices.WaitCursor();
                    try
                    {
                        // Any exception from the query or the file write is caught below and
                        // replaced by one generic message, so the exception text is not shown.
                        ExportInvoiceAddress(dialog.FileName, dateRangeViewModel);
                        messageService.ShowInformationMessage(MessageResources.Operation_has_been_successful);
                    }
                    catch
                    {
                        messageService.ShowErrorMessage(MessageResources.Something_went_wrong_Operation_failed);
                    }
                }
            }
        }

        /// <summary>
        /// Writes the invoices of the range to a CSV file, one line each with its billing and
        /// delivery address.
        /// </summary>
        public void ExportInvoiceAddress(string fileName, DateRangeViewModel dateRangeViewModel)
        {
            // Delivery addresses are loaded into a list once, so the per-invoice lookup below runs
            // in memory and uses only the first delivery address found for each sale.
            var shippingAddress = _repository.AddressRepository.Collection.Where(x => x.TypeId == (int)AddressType.Delivery).ToList();
            // Inner joins drop sales that have no matching customer or no billing address, and a
            // sale with two billing addresses yields two lines. The Enum.Parse term evaluates to
            // DocumentType.Invoice. Both date bounds are inclusive, and a null bound leaves that
            // side open. For example, From 1 March with To null keeps every invoice dated 1 March
            // or later. Line breaks in address data become spaces so each invoice stays on one CSV
            // line. The total uses the N format in the settings culture, with its precision taken
            // from NumberFormat[1].
            var data = _repository.SaleRepository.Collection
                .Join(_repository.CustomerRepository.Collection, s => s.CustomerId, c => c.Id,
                    (s, c) => new { s, c })
                .Join(_repository.AddressRepository.Collection, c => c.s.Id, billAddress => billAddress.DocumentId,
                    (c, billAddress) => new { c, billAddress }).Where(c =>
                    c.c.s.Type == (DocumentType)Enum.Parse(typeof(DocumentType), DocumentType.Invoice.ToString())
                    && c.billAddress.TypeId == (int)AddressType.Billing
                    && (dateRangeViewModel.DateFrom is null || c.c.s.SaleDate.CompareTo(dateRangeViewModel.DateFrom.Value) >= 0)
                    && (dateRangeViewModel.DateTo is null || c.c.s.SaleDate.CompareTo(dateRangeViewModel.DateTo.Value) <= 0))
                .Select(c => new
                {
                    c,
                    shipping = shippingAddress.Where(x => x.DocumentId == c.c.s.Id).FirstOrDefault(),
                }).Select(c => new
                {
                    InvoiceDate = c.c.c.s.SaleDate.ToShortDateString(),
                    InvoiceNumber = ExtensionMethods.ConvertToNumber(c.c.c.s.Number),
                    InvoiceTotal = c.c.c.s.TotalDue.ToString($"N{_settings.Configuration.NumberFormat[1]}", _settings.CultureInfo),
                    BillingAddress = $"{c.c.billAddress.Name} {Regex.Replace(c.c.billAddress.Data, @"\r\n?|\n", " ")}",
                    ShippingAddress = c.shipping != null ? $"{c.shipping.Name} {Regex.Replace(c.shipping.Data, @"\r\n?|\n", " ")}" : string.Empty
                }).ToList();

            var sb = new StringBuilder();
            // The header has five columns, each followed by ';', matching the trailing ';' written
            // after every row.
            sb.Append("Invoice Date").Append(';').Append("Invoice Number").Append(';').Append("Invoice Total").Append(';').Append("Billing Address").Append(';').Append("Shipping Address").Append(';');

            foreach (var i in data)
            {
                // The line break goes before each row rather than after it, so the file has no
                // empty last line; with no matching invoices, only the header is written.
                sb.AppendLine();
                sb.Append(i.InvoiceDate).Append(';').Append(i.InvoiceNumber).Append(';').Append(i.InvoiceTotal).Append(';').Append(i.BillingAddress).Append(';').Append(i.ShippingAddress).Append(';');
            }
            // With Encoding.UTF8, WriteAllText emits a byte order mark; an existing file is
            // replaced, which OverwritePrompt has already confirmed in the dialog.
            File.WriteAllText(fileName, sb.ToString(), Encoding.UTF8);
        }
    }
}
