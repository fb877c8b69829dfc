/*
 * Holds an application user's login name, password, first and last names, and a set of boolean
 * permission flags. The class only stores these values and checks none of them itself.
 */
namespace DrabeNia.Domain.Entities
{
    /// <summary>
    /// Użytkownik aplikacji
    /// </summary>
    public class User
    {
        /// <summary>
        /// Identyfikator użytkownika
        /// </summary>
        public int ID { get; set; }
        /// <summary>
        /// Nazwa użytkownika
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// Hasło
        /// </summary>
        public string Password { get; set; }
        /// <summary>
        /// Imię
        /// </summary>
        public string FirstName { get; set; }
        /// <summary>
        /// Nazwisko
        /// </summary>
        public string LastName { get; set; }

        #region Access Rights

        /// <summary>
        /// Every flag defaults to false, so a new User has no rights until each flag is set. Within
        /// this class IsAdministrator neither sets nor implies any of the other flags.
        /// </summary>
        public bool IsAdministrator { get; set; }
        public bool HasAccessToProducts { get; set; }
        public bool HasAccesToReports { get; set; }
        public bool HasAccessToCateogories { get; set; }
        public bool HasAccessToCustomers { get; set; }
        public bool CanAddProducts { get; set; }
        public bool CanDeleteProducts { get; set; }
        public bool CanEditProducts { get; set; }
        public bool CanDeleteInvoices { get; set; }
        public bool CanIssueInvoice { get; set; }
        public bool CanIssueQuotation { get; set; }
        public bool CanIssueProforma { get; set; }
        public bool CanIssueCreditInvoice { get; set; }

        #endregion
    }
}
