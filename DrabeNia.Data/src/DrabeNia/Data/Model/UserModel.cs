/*
 * Holds a user as plain data: a login Name and Password, first and last names, an IsAdministrator
 * flag, and one boolean per area the user may open or action the user may take. The class only
 * holds these flags and does not combine IsAdministrator with them.
 */
namespace DrabeNia.Data.Model
{
    /// <summary>
    /// A user with the permissions the program checks.
    /// </summary>
    public class UserModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public bool IsAdministrator { get; set; }
        public bool HasAccessToProducts { get; set; }
        public bool HasAccesToReports { get; set; }
        public bool HasAccessToCateogories { get; set; }
        public bool HasAccessToCustomers { get; set; }
        public bool HasAccessToPurchases { get; set; }
        public bool HasAccessToExpenses { get; set; }
        public bool CanAddProducts { get; set; }
        public bool CanDeleteProducts { get; set; }
        public bool CanDeleteInvoices { get; set; }
        public bool CanEditProducts { get; set; }
        /// <summary>
        /// The seven issue flags map one to one to the DocumentType values from Invoice to Receipt.
        /// </summary>
        public bool CanIssueInvoice { get; set; }
        public bool CanEditInvoice { get; set; }
        public bool CanIssueQuotation { get; set; }
        public bool CanIssueProforma { get; set; }
        public bool CanIssueCreditInvoice { get; set; }
        public bool CanIssueReturnInvoice { get; set; }
        public bool CanIssuePurchaseInvoice { get; set; }
        public bool CanIssueReceipt { get; set; }
        public bool CanDeletePurchaseInvoice { get; set; }
    }
}
