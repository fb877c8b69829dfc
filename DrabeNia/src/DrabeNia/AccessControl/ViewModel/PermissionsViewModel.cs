/*
 * Edits a user's twelve permission flags in a dialog. The constructor copies each flag into a
 * named Permission entry, and the dialog edits that list. SaveCommand writes the entries back onto
 * the user by position and then closes the window, so nothing on the user changes until save.
 */
using DrabeNia.Common;
using DrabeNia.Core;
using DrabeNia.Domain.Entities;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Action = System.Action;

namespace DrabeNia.AccessControl.ViewModel
{
    public class PermissionsViewModel : BaseDialogViewModel
    {
        private User user;
        private List<Permission> permissions;
        private ICommand saveCommand;

        public PermissionsViewModel(User user)
        {
            this.user = user;

            // This order is the contract with SaveAction: entry 0 is access to products and entry
            // 11 is issuing credit invoices. Adding or moving an entry means changing both places.
            permissions = new List<Permission>()
            {
                new Permission(){Name = Properties.Resources.HasAccessToProducts, Value = user.HasAccessToProducts},
                new Permission(){Name = Properties.Resources.HasAccesToReports, Value = user.HasAccesToReports},
                new Permission(){Name = Properties.Resources.HasAccessToCateogories, Value = user.HasAccessToCateogories},
                new Permission(){Name = Properties.Resources.HasAccessToCustomers, Value = user.HasAccessToCustomers},
                new Permission(){Name = Properties.Resources.CanAddProducts, Value = user.CanAddProducts},
                new Permission(){Name = Properties.Resources.CanEditProducts, Value = user.CanEditProducts},
                new Permission(){Name = Properties.Resources.CanDeleteProducts, Value = user.CanDeleteProducts},
                new Permission(){Name = Properties.Resources.CanDeleteInvoices, Value = user.CanDeleteInvoices},
                new Permission(){Name = Properties.Resources.CanIssueInvoice, Value = user.CanIssueInvoice},
                new Permission(){Name = Properties.Resources.CanIssueQuotation, Value = user.CanIssueQuotation},
                new Permission(){Name = Properties.Resources.CanIssueProforma, Value = user.CanIssueProforma},
                new Permission(){Name = Properties.Resources.CanIssueCreditInvoice, Value = user.CanIssueCreditInvoice}
            };
        }

        /// <summary>
        /// A replacement list must keep at least twelve entries in the same order; otherwise
        /// SaveAction reads the wrong flags or throws ArgumentOutOfRangeException.
        /// </summary>
        public List<Permission> Permissions
        {
            get { return permissions; }
            set { permissions = value; }
        }

        public ICommand SaveCommand
        {
            get
            {
                return saveCommand ?? (saveCommand = new RelayCommand(param => SaveAction(),null));
            }
        }

        private void SaveAction()
        {
            // Each index goes back to the same flag it was read from in the constructor.
            user.HasAccessToProducts = permissions[0].Value;
            user.HasAccesToReports = permissions[1].Value;
            user.HasAccessToCateogories = permissions[2].Value;
            user.HasAccessToCustomers = permissions[3].Value;
            user.CanAddProducts = permissions[4].Value;
            user.CanEditProducts = permissions[5].Value;
            user.CanDeleteProducts = permissions[6].Value;
            user.CanDeleteInvoices = permissions[7].Value;
            user.CanIssueInvoice = permissions[8].Value;
            user.CanIssueQuotation = permissions[9].Value;
            user.CanIssueProforma = permissions[10].Value;
            user.CanIssueCreditInvoice = permissions[11].Value;

            // The window closes only after all twelve flags are written.
            CurrentWindowService.CloseWindow();
        }


        #region Overrides of BaseDialogViewModel

        public override string DialogTitle
        {
            get { return DrabeNia.Properties.Resources.Permissions; }
            // Assignments are ignored, and the title always comes from resources.
            set { }
        }

        #endregion
    }

    /// <summary>
    /// Holds the display name and on/off state of one permission; edits to Value stay here until
    /// save.
    /// </summary>
    public class Permission
    {
        public string Name { get; set; }

        public bool Value { get; set; }
    }
}
