/*
 * Reuses the contractor list page as a picker: choosing a customer closes the hosting dialog as
 * accepted, while any other contractor only produces an information message.
 */
using System.Windows;
using System.Windows.Input;
using FakturaMVVM.Core;

namespace FakturaMVVM.ViewModel
{
    public class CustomersListViewModel : CustomersPageVM
    {
        #region Members

        #endregion

        Model.Contractor Contractor { get; set; }

        #region Commands
        private ICommand c_selectCommand;
        public ICommand SelectCommand
        {
            get
            {
                if (c_selectCommand == null)
                {
                    c_selectCommand = new RelayCommand((param) =>
                    {
                        // The parameter must be an object array holding the contractor first and
                        // the dialog window second; setting DialogResult to true closes a window
                        // shown with ShowDialog and reports acceptance.
                        var val = param as object[];
                        Contractor = (Model.Contractor)val[0];
                        if (Contractor.IsCustomer)
                        {
                            var win = val[1] as Window;
                            win.DialogResult = true;
                            win.Close();
                        }
                        else
                        {

                            Messages.ShowInformationMessage("You can select only Customer type");
                        }
                    }, null);
                }
                return c_selectCommand;
            }
        }


        #endregion


    }


}
