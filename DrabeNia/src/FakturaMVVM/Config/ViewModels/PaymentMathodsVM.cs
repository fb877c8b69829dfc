/*
 * Backs the payment-method settings list. Each stored PaymentMethod is wrapped in a
 * PaymentMethodViewModel that writes changes straight to FakturaModel.PaymentMethods. The list
 * owns one callback, ChangeIsDefault, which every item calls before it becomes the default, so at
 * most one item is marked default. Add, edit and remove open modal dialogs or prompts and then
 * update both the visible collection and the model.
 */
using FakturaMVVM.Model;
using FakturaMVVM.Views.UserControles;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FakturaMVVM.Core;
using FakturaMVVM.Config.Views;
using FakturaMVVM.Properties;
using System.Windows.Data;

namespace FakturaMVVM.Config.ViewModels
{
    /// <summary>
    /// Items are created with a reference to ChangeIsDefault and so share this list's state. An
    /// item taken from one list must not be placed in another.
    /// </summary>
    public class PaymentMathodsVM : BaseViewModel
    {
        public ObservableCollection<PaymentMethodViewModel> PaymentMethods { get; set; }
        public PaymentMethodViewModel SelectedItem { get; set; }

        private ICommand addCommand;
        public ICommand AddCommand
        {
            get
            {
                // The command is created on first read and reused. Its parameter must be a Window,
                // because it is cast and used as the owner of the modal dialog.
                return addCommand ?? (addCommand = new RelayCommand(param =>
                {
                    EditPaymentMethodView add = new EditPaymentMethodView();
                    Window owner = (Window)param;
                    add.Owner = owner;
                    add.ShowDialog();

                    if (add.DialogResult == true)
                    {
                        EditPaymentMethodVM editPaymentMethodVM = (EditPaymentMethodVM)add.DataContext;
                        PaymentMethod payment = new PaymentMethod() { Name = editPaymentMethodVM.Name, IsDefault = editPaymentMethodVM.IsDefault };

                        // Existing defaults are cleared before the new item joins the list, so the
                        // new item itself is not cleared.
                        if (payment.IsDefault)
                        {
                            ChangeIsDefault();
                        }
                        
                        // The item is added to the visible collection and to the model, but no
                        // call here checks for an existing method with the same name, so
                        // duplicates are accepted.
                        PaymentMethods.Add(new PaymentMethodViewModel(payment, ChangeIsDefault));
                        FakturaModel.PaymentMethods.Add(payment);
                    }
                }));
            }
        }

        private ICommand editCommand;
        public ICommand EditCommand
        {
            get
            {
                // This assumes SelectedItem is set. The dialog is filled from the selected method,
                // and the values are copied back only when the dialog returns true.
                return editCommand ?? (editCommand = new RelayCommand(param =>
                {
                    EditPaymentMethodView edit = new EditPaymentMethodView();
                    Window owner = (Window)param;
                    edit.Owner = owner;
                    EditPaymentMethodVM editPaymentMethodVM = (EditPaymentMethodVM)edit.DataContext;
                    editPaymentMethodVM.Name = SelectedItem.PaymentMethod.Name;
                    editPaymentMethodVM.IsDefault = SelectedItem.PaymentMethod.IsDefault;
                    edit.ShowDialog();
                    if (edit.DialogResult == true)
                    {
                        // The name is written to the model object directly, not through a
                        // notifying property, which is why the default view is refreshed
                        // afterwards so bound lists re-read it.
                        SelectedItem.PaymentMethod.Name = editPaymentMethodVM.Name;
                        // Setting IsDefault through the wrapper runs its setter, which clears the
                        // other defaults when the value is true and saves the method through
                        // Update. The second Update then stores the new name.
                        SelectedItem.IsDefault = editPaymentMethodVM.IsDefault;
                        FakturaModel.PaymentMethods.Update(SelectedItem.PaymentMethod);
                        CollectionViewSource.GetDefaultView(PaymentMethods).Refresh();
                    }
                }));
            }
        }

        private ICommand removeCommand;
        public ICommand RemoveCommand
        {
            get
            {
                return removeCommand ?? (removeCommand = new RelayCommand(param =>
                {
                    // If any document refers to this method's ID, the user must confirm. Without
                    // confirmation the command stops and nothing is removed.
                    if (FakturaModel.Documents.Collection.Where(s => s.PaymentMethodID == SelectedItem.PaymentMethod.ID).Any())
                    {
                        if (!Messages.ShowQuestionMessage(MessageResources.This_Payment_Method_is_in_use_by_one_or_more_invoices_Remove_it_anyway))
                        {
                            return;
                        }
                    }

                    // The method is removed from the model first, then its wrapper from the
                    // visible list.
                    FakturaModel.PaymentMethods.Remove(SelectedItem.PaymentMethod);
                    PaymentMethods.Remove(SelectedItem);
                }));
            }
        }

        public PaymentMathodsVM()
        {
            // In design mode PaymentMethods stays null, because the model is not read.
            if (!IsInDesignMode)
            {
                PaymentMethods = new ObservableCollection<PaymentMethodViewModel>();

                foreach (PaymentMethod item in FakturaModel.PaymentMethods.Collection)
                {
                    PaymentMethods.Add(new PaymentMethodViewModel(item, ChangeIsDefault));
                }
            }
        }

        /// <summary>
        /// This clears every item currently marked default. Setting a value to false does not call
        /// back here, so the loop does not recurse.
        /// </summary>
        private void ChangeIsDefault()
        {
            foreach (PaymentMethodViewModel item in PaymentMethods.Where(s => s.IsDefault))
            {
                item.IsDefault = false;
            }
        }

        public class PaymentMethodViewModel : BaseViewModel
        {
            public PaymentMethod PaymentMethod { get; set; }

            private Action ChangeDefault;

            private bool isDefault;

            public bool IsDefault
            {
                get { return isDefault; }
                // Setting true first clears all defaults in the list, including this item if it
                // was already default. It then sets this item true, saves it and raises the change
                // notice. Setting false only saves this item.
                set 
                {
                    if (value)
                    {
                        ChangeDefault();
                    }
                    
                    isDefault = value;
                    PaymentMethod.IsDefault = value;
                    FakturaModel.PaymentMethods.Update(PaymentMethod);
                    OnPropertyChanged("IsDefault");
                }
            }

            public PaymentMethodViewModel(PaymentMethod paymentMethod, Action changeDefault)
            {
                PaymentMethod = paymentMethod;
                // The backing field is set directly, so building a wrapper neither saves to the
                // model nor clears other defaults.
                this.isDefault = paymentMethod.IsDefault;

                this.ChangeDefault = changeDefault;
            }

        }
    }
}
