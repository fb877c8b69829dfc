/*
 * Edits a user's access rights in a dialog, shown as a list of name and flag rows. The constructor
 * copies 19 flags from the UserModel into Permission rows in a fixed order, and the view works on
 * those copies. The save command writes them back by position and closes the window. Until save
 * runs, the user object is left as it was. The command itself only sets properties and does not
 * store the user anywhere.
 */
using System.Collections.Generic;
using System.Windows.Input;
using DrabeNia.Data.Model;
using DrabeNia.Services;
using DrabeNia.Core;

namespace DrabeNia.Modules.AccessControl.ViewModel
{
    public class PermissionsViewModel : BaseDialogViewModel
    {
        #region Private Variables

        private UserModel user;
        private List<Permission> permissions;
        private ICommand saveCommand;

        #endregion

        /// <summary>
        /// Each row holds a copy of the flag, so ticking a row changes nothing on the user until
        /// SaveCommand runs. Row position is the only link to the property: row 0 is
        /// HasAccessToProducts and row 18 is CanDeletePurchaseInvoice. Adding or moving a row here
        /// must be matched by the same index in SaveCommand.
        /// </summary>
        public PermissionsViewModel(UserModel user)
        {
            this.user = user;
            permissions = new List<Permission>
            {
                new Permission { Name = Properties.Resources.HasAccessToProducts, Value = user.HasAccessToProducts},
                new Permission { Name = Properties.Resources.HasAccesToReports, Value = user.HasAccesToReports},
                new Permission { Name = Properties.Resources.HasAccessToCateogories, Value = user.HasAccessToCateogories},
                new Permission { Name = Properties.Resources.HasAccessToCustomers, Value = user.HasAccessToCustomers},
                new Permission { Name = Properties.Resources.HasAccessToPurchases, Value = user.HasAccessToPurchases},
                new Permission { Name = Properties.Resources.HasAccessToExpenses, Value = user.HasAccessToExpenses},
                new Permission { Name = Properties.Resources.CanAddProducts, Value = user.CanAddProducts},
                new Permission { Name = Properties.Resources.CanEditProducts, Value = user.CanEditProducts},
                new Permission { Name = Properties.Resources.CanDeleteProducts, Value = user.CanDeleteProducts},
                new Permission { Name = Properties.Resources.CanDeleteInvoices, Value = user.CanDeleteInvoices},
                new Permission { Name = Properties.Resources.CanIssueInvoice, Value = user.CanIssueInvoice},
                new Permission { Name = Properties.Resources.CanEditInvoice, Value = user.CanEditInvoice},
                new Permission { Name = Properties.Resources.CanIssueQuotation, Value = user.CanIssueQuotation},
                new Permission { Name = Properties.Resources.CanIssueProforma, Value = user.CanIssueProforma},
                new Permission { Name = Properties.Resources.CanIssueCreditInvoice, Value = user.CanIssueCreditInvoice},
                new Permission { Name = Properties.Resources.CanIssueReceipt, Value = user.CanIssueReceipt},
                new Permission { Name = Properties.Resources.CanIssueReturnInvoice, Value = user.CanIssueReturnInvoice},
                new Permission { Name = Properties.Resources.CanIssuePurchaseInvoice, Value = user.CanIssuePurchaseInvoice},
                new Permission { Name = Properties.Resources.CanDeletePurchaseInvoice, Value = user.CanDeletePurchaseInvoice}
            };
        }

        #region Properties
        /// <summary>
        /// A list assigned here must keep all 19 rows in the constructor's order, since SaveCommand
        /// reads indexes 0 to 18 and a shorter list makes it throw.
        /// </summary>
        public List<Permission> Permissions
        {
            get => permissions;
            set => permissions = value;
        }

        public ICommand SaveCommand
        {
            get
            {
                // Built once and cached. Every flag is overwritten from its row, whether it
                // changed or not, and the window closes only after all 19 are copied.
                return saveCommand ?? (saveCommand = new RelayCommand(param =>
                {
                    user.HasAccessToProducts = permissions[0].Value;
                    user.HasAccesToReports = permissions[1].Value;
                    user.HasAccessToCateogories = permissions[2].Value;
                    user.HasAccessToCustomers = permissions[3].Value;
                    user.HasAccessToPurchases = permissions[4].Value;
                    user.HasAccessToExpenses = permissions[5].Value;
                    user.CanAddProducts = permissions[6].Value;
                    user.CanEditProducts = permissions[7].Value;
                    user.CanDeleteProducts = permissions[8].Value;
                    user.CanDeleteInvoices = permissions[9].Value;
                    user.CanIssueInvoice = permissions[10].Value;
                    user.CanEditInvoice = permissions[11].Value;
                    user.CanIssueQuotation = permissions[12].Value;
                    user.CanIssueProforma = permissions[13].Value;
                    user.CanIssueCreditInvoice = permissions[14].Value;
                    user.CanIssueReceipt = permissions[15].Value;
                    user.CanIssueReturnInvoice = permissions[16].Value;
                    user.CanIssuePurchaseInvoice = permissions[17].Value;
                    user.CanDeletePurchaseInvoice = permissions[18].Value;
                    CurrentWindowService.CloseWindow();
                }));
            }
        }

        /// <summary>
        /// The title always comes from the resources; any value assigned is ignored.
        /// </summary>
        public override string DialogTitle
        {
            get { return Properties.Resources.Permissions; }
            set { }
        }
        #endregion
    }

    /// <summary>
    /// One row of the permissions list: a display name taken from the resources and the flag value
    /// copied to or from the user.
    /// </summary>
    public class Permission
    {
        public string Name { set; get; }
        public bool Value { set; get; }
    }
}
