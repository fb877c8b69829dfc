/*
 * Lists the stored payment methods as PaymentMethodViewModel rows and adds, edits and removes them
 * through the PaymentMethodEditViewModel dialog, writing each change to the repository straight
 * away. Every row holds a callback to ChangeIsDefault, which clears IsDefault on each listed row
 * before a row or a new method is made default. Because a row's IsDefault setter saves its model,
 * clearing the other defaults also writes each of them.
 */
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Data;
using DrabeNia.Data.Model;
using DrabeNia.Properties;
using DrabeNia.Services;

using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace DrabeNia.Modules.Settings.ViewModel
{
    public class PaymentMethodSettingsViewModel : BaseViewModel
    {
        #region Repos & Services
        private IDialogService dialogService;
        private IMessageService messageService;
        private IRepository repository;
        private IViewModelLocator locator;
        #endregion

        public ObservableCollection<PaymentMethodViewModel> PaymentMethods { get; set; } = new ObservableCollection<PaymentMethodViewModel>();

        public PaymentMethodSettingsViewModel(IViewModelLocator locator, IDialogService dialogService, IMessageService messageService, IRepository repository)
        {
            this.locator = locator;
            this.dialogService = dialogService;
            this.messageService = messageService;
            this.repository = repository;

            // The list is filled once here from the repository and is not reloaded afterwards.
            foreach(var method in repository.PaymentMethodRepository.Collection)
            {
                this.PaymentMethods.Add(new PaymentMethodViewModel(this.repository.PaymentMethodRepository, method, ChangeIsDefault));
            }

        }

        public PaymentMethodViewModel SelectedItem { get; set; }

        private ICommand addCommand;
        public ICommand AddCommand
        {
            get
            {
                return addCommand ?? (addCommand = new RelayCommand(param =>
                {
                    var addVM = locator.Get<PaymentMethodEditViewModel>();
                    // The method is added only when the dialog result is true; the values are read
                    // from the dialog view model after it closes.
                    if (dialogService.ShowDialog(addVM, param,  System.Windows.ResizeMode.NoResize).Value)
                    {
                        var method = new PaymentMethodModel
                        {
                            Name = addVM.Name,
                            IsDefault = addVM.IsDefault
                        };

                        // Defaults are cleared before the new row joins the list, so the loop in
                        // ChangeIsDefault cannot reach the new method.
                        if (method.IsDefault)
                        {
                            ChangeIsDefault();
                        }

                        this.PaymentMethods.Add(new PaymentMethodViewModel(repository.PaymentMethodRepository, method, new Action(ChangeIsDefault)));

                        repository.PaymentMethodRepository.Add(method);
                        repository.PaymentMethodRepository.SaveChanges();
                    }
                }));
            }
        }

        private ICommand editCommand;
        public ICommand EditCommand
        {
            get
            {
                return editCommand ?? (editCommand = new RelayCommand(param =>
                {
                    var editVM = locator.Get<PaymentMethodEditViewModel>();
                    // The dialog is filled from the stored model rather than from the row's
                    // fields.
                    editVM.Name = this.SelectedItem.PaymentMethod.Name;
                    editVM.IsDefault = this.SelectedItem.PaymentMethod.IsDefault;

                    if (dialogService.ShowDialog(editVM, param, System.Windows.ResizeMode.NoResize).Value)
                    {
                        // These setters write into the model; setting IsDefault to true first
                        // clears every default row, this one included, then sets it again and
                        // saves, all before the Update below.
                        this.SelectedItem.Name = editVM.Name;
                        this.SelectedItem.IsDefault = editVM.IsDefault;

                        repository.PaymentMethodRepository.Update(this.SelectedItem.PaymentMethod);
                        repository.PaymentMethodRepository.SaveChanges();
                    }

                }, select =>
                {
                    // Edit and Remove are enabled only while a row is selected.
                    return this.SelectedItem != null;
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
                    // A method used by any sale's PaymentMethodId needs confirmation, and
                    // answering no returns before anything is deleted.
                    if (repository.SaleRepository.Collection.Where(s => s.PaymentMethodId == this.SelectedItem.PaymentMethod.Id).Any())
                    {
                        if (!this.messageService.ShowQuestionMessage(MessageResources.This_Payment_Method_is_in_use_by_one_or_more_invoices_Remove_it_anyway))
                        {
                            return;
                        }
                    }

                    repository.PaymentMethodRepository.Delete(this.SelectedItem.PaymentMethod);
                    repository.PaymentMethodRepository.SaveChanges();
                    this.PaymentMethods.Remove(this.SelectedItem);

                }, select =>
                {
                    return this.SelectedItem != null;
                }));
            }
        }

        /// <summary>
        /// Clearing each row goes through its setter, which skips the callback for false but saves
        /// that row's model.
        /// </summary>
        private void ChangeIsDefault()
        {
            foreach (var p in this.PaymentMethods.Where(s => s.IsDefault))
            {
                p.IsDefault = false;
            }
        }

        /// <summary>
        /// Wraps one PaymentMethodModel; the setters copy each value into the model so the outer
        /// view model can hand PaymentMethod to the repository.
        /// </summary>
        public class PaymentMethodViewModel : BaseViewModel
        {
            #region Repos
            private IRepository<PaymentMethodModel> paymentMethodRepository;
            #endregion

            private Action ChangeDefault;

            public PaymentMethodModel PaymentMethod { get; set; }

            private string name;
            public string Name
            {
                get
                {
                    return this.name;
                }
                set
                {
                    this.name = value;
                    this.PaymentMethod.Name = value;
                    OnPropertyChanged("Name");
                }
            }

            private bool isDefault;
            public bool IsDefault
            {
                get
                {
                    return this.isDefault;
                }
                set
                {
                    // The callback runs before this row's flag changes, so a row that is already
                    // default is cleared and saved once, then set to true again.
                    if (value)
                    {
                        this.ChangeDefault.Invoke();
                    }

                    this.isDefault = value;
                    this.PaymentMethod.IsDefault = value;
                    // Every change to IsDefault, true or false, is saved at once, while Name waits
                    // for the caller's Update.
                    this.paymentMethodRepository.Update(this.PaymentMethod);
                    this.paymentMethodRepository.SaveChanges();

                    OnPropertyChanged("IsDefault");
                }
            }

            /// <summary>
            /// The fields are set directly instead of through the setters, so building a row saves
            /// nothing and does not run the callback.
            /// </summary>
            public PaymentMethodViewModel(IRepository<PaymentMethodModel> paymentMethods, PaymentMethodModel paymentMethod, Action changeDefault)
            {
                this.name = paymentMethod.Name;
                this.paymentMethodRepository = paymentMethods;
                this.PaymentMethod = paymentMethod;
                this.isDefault = paymentMethod.IsDefault;
                this.ChangeDefault = changeDefault;
            }
        }
    }
}
