/*
 * Gathers what a customer statement prints from an IFilter: the customer, the dates the statement
 * covers and the invoices with their totals, payments and balances. The constructor takes the
 * customer from the filter and sets bank visibility from configuration. The getters read the
 * shared document collection in FakturaModel on each access, and only the two date getters keep
 * their text once it is found.
 */
using FakturaMVVM.Interfaces;
using FakturaMVVM.Model;
using System.Collections.Generic;
using System.Linq;

namespace FakturaMVVM.Print
{
    public class StatementTemplateVM : PrintTemplateBase
    {        
        IFilter filter;
        /// <summary>
        /// Taken from the filter in the constructor. Every getter reads its ID, so it must be
        /// non-null before any of them is used.
        /// </summary>
        Contractor Customer;

        public string dateFrom = string.Empty;
        public string DateFrom
        {
            get
            {                
                if (string.IsNullOrEmpty(dateFrom))
                {
                // A filter date takes priority; otherwise the customer's earliest issue date is
                // used. The filter date is formatted with the current culture, while the fallback
                // uses the invariant culture. If neither date exists, the field stays empty and
                // the lookup runs again on the next read.
                if (filter.DateFrom != null)
                        dateFrom = filter.DateFrom.Value.ToString(Configuration.DocumentSettings.DateFormat);
                else if (FakturaModel.Documents.Collection.Where(s => s.ContractorID == Customer.ID).Any())
                        dateFrom = FakturaModel.Documents.Collection.Where(s => s.ContractorID == Customer.ID).OrderBy(s => s.IssueDate).First().IssueDate.ToString(Configuration.DocumentSettings.DateFormat, System.Globalization.CultureInfo.InvariantCulture);
                }
                return dateFrom;
            }            
        }

        private string dateTo = string.Empty;
        public string DateTo
        {
            get
            {                
                if (string.IsNullOrEmpty(dateTo))
                {
                    // Mirrors DateFrom but takes the latest issue date instead of the earliest.
                    if (filter.DateTo != null)
                        dateTo = filter.DateTo.Value.ToString(Configuration.DocumentSettings.DateFormat);
                    else if (FakturaModel.Documents.Collection.Where(s => s.ContractorID == Customer.ID).Any())
                        dateTo = FakturaModel.Documents.Collection.Where(s => s.ContractorID == Customer.ID).OrderByDescending(s => s.IssueDate).First().IssueDate.ToString(Configuration.DocumentSettings.DateFormat,System.Globalization.CultureInfo.InvariantCulture);
                }
                return dateTo;
            }
        }

        public string StatementAddress
        {
            get { return GetAddressFromCustomer(Customer); }
        }

        public List<StatementItem> ItemsSource
        {
            get
            {                
                // Keeps the customer's documents, limited to unpaid ones when ShowOnlyUnpaid is
                // set. Unless SelectAllDue is on, only documents issued within the filter bounds
                // are kept, and a null bound leaves that side open. For example, a filter with
                // only DateTo set keeps every document issued on or before that date.
                return FakturaModel.Documents
                    .Collection.Where(d => d.ContractorID == Customer.ID && ((d.Paid == false && Properties.Settings.Default.ShowOnlyUnpaid == true) || (Properties.Settings.Default.ShowOnlyUnpaid == false)) && (Properties.Settings.Default.SelectAllDue || (filter.DateFrom == null || d.IssueDate >= filter.DateFrom) && (filter.DateTo==null || d.IssueDate <= filter.DateTo)))                    
                    .Select(d => new StatementItem { InvoiceDate = d.IssueDate.ToString(Configuration.DocumentSettings.DateFormat), InvoiceNumber = d.NumberFormatted, Amount = d.Total, Payments = d.Payments, Balance = d.Balance })
                    .ToList();                
            }            
        }

        public StatementTemplateVM(IFilter filter)
        {             
            this.filter = filter;
            Customer = filter.Customer;
            BankVisibility = Configuration.DocumentSettings.ShowBankOnStatement ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }
    }
}
