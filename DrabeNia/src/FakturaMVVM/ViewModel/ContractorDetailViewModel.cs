/*
 * Backs the contractor edit dialog: the string properties read and write straight through to the
 * wrapped Contractor model, while the customer and supplier flags are held locally and copied to
 * the model only when saving. Any PropertyChanged raised after the constructor subscribes sets a
 * dirty flag, and that flag together with the absence of validation errors enables SaveCommand.
 * Saving sets DialogResult and closes the window, and the caller reads DialogResult after
 * ShowDialog to decide whether to persist. Closing without saving restores an existing
 * contractor's fields from the stored collection, and closing also detaches the dirty-flag
 * handler.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using FakturaMVVM.Core;
using FakturaMVVM.Model;
using FakturaMVVM.Properties;

namespace FakturaMVVM.ViewModel
{
    public class ContractorDetailViewModel : BaseNotifyErrorViewModel
    {
        #region Members

        /// <summary>
        /// Dirty flag set by the handler on this object's own PropertyChanged; it gates SaveCommand
        /// and decides whether Reset has anything to restore.
        /// </summary>
        private bool propertyChanged;
        private bool isSupplier;
        #endregion

        #region Css
        public string Name
        {
            get { return Contractor.Name; }
            set
            {
                // A null or empty name records an error under the key "Name", which makes
                // HasErrors true and disables SaveCommand; any other value clears it. The value is
                // stored either way, so the model can briefly hold an empty name.
                Action validate = () =>
                {
                    if (string.IsNullOrEmpty(value))
                        AddError("Name", MessageResources.ThisFieldCanNotBeEmpty);
                    else
                        RemoveError("Name");
                };
                validate();
                Contractor.Name = value;
                OnPropertyChanged("Name");
            }
        }
        public string TaxNumber
        {
            get { return Contractor.TaxNumber; }
            set
            {
                Contractor.TaxNumber = value;
                OnPropertyChanged("TaxNumber");
            }
        }
        public string Number
        {
            get { return Contractor.Number; }
            set
            {
                Contractor.Number = value;
                OnPropertyChanged("Number");
            }
        }
        public string City
        {
            get { return Contractor.City; }
            set
            {
                Contractor.City = value;
                OnPropertyChanged("City");
            }
        }
        public string Address
        {
            get { return Contractor.Address; }
            set
            {
                Contractor.Address = value;
                OnPropertyChanged("Address");
            }
        }
        public string Country
        {
            get { return Contractor.Country; }
            set
            {
                Contractor.Country = value;
                OnPropertyChanged("Country");
            }
        }
        public string ZipCode
        {
            get { return Contractor.PostCode; }
            set
            {
                Contractor.PostCode = value;
                OnPropertyChanged("ZipCode");
            }
        }
        public string Phone
        {
            get { return Contractor.Phone; }
            set
            {
                Contractor.Phone = value;
                OnPropertyChanged("Phone");
            }
        }
        public string Mobile
        {
            get { return Contractor.Mobile; }
            set
            {
                Contractor.Mobile = value;
                OnPropertyChanged("Mobile");
            }
        }
        public string WWW
        {
            get { return Contractor.WWW; }
            set
            {
                Contractor.WWW = value;
                OnPropertyChanged("WWW");
            }
        }
        public string Email
        {
            get { return Contractor.Email; }
            set
            {
                Contractor.Email = value;
                OnPropertyChanged("Email");
            }
        }
        public string Person
        {
            get { return Contractor.Person; }
            set
            {
                Contractor.Person = value;
                OnPropertyChanged("Person");
            }
        }
        public string State
        {
            get { return Contractor.State; }
            set
            {
                Contractor.State = value;
                OnPropertyChanged("State");
            }
        }
        public string DeliveryName
        {
            get { return Contractor.DeliveryName; }
            set
            {
                Contractor.DeliveryName = value;
                OnPropertyChanged("DeliveryName");
            }
        }
        public string DeliveryAddress
        {
            get { return Contractor.DeliveryAddress; }
            set
            {
                Contractor.DeliveryAddress = value;
                OnPropertyChanged("DeliveryAddress");
            }
        }

        /// <summary>
        /// New contractors start as customers; the edit constructor overwrites this from the model.
        /// Both flags reach the model only in SaveCommand, so cancelling needs no undo for them.
        /// </summary>
        private bool isCustomer = true;
        public bool IsCustomer
        {
            get { return isCustomer; }
            set
            {
                isCustomer = value;
                OnPropertyChanged("IsCustomer");
            }
        }

        public bool IsSupplier
        {
            get { return isSupplier; }
            set
            {
                isSupplier = value;
                OnPropertyChanged("IsSupplier");
            }
        }


        /// <summary>
        /// Plain flag with no notification: set by SaveCommand and read by the dialog's opener
        /// after ShowDialog returns, and by Close to skip Reset after a save.
        /// </summary>
        public bool DialogResult { get; set; }

        private Contractor contractor;
        public Contractor Contractor
        {
            get { return contractor; }
            // Replacing the model re-assigns Name and City through their setters, which raises
            // notifications and re-runs name validation against the new object; once the
            // constructor has subscribed, those notifications also set the dirty flag.
            set
            {
                contractor = value;
                this.Name = value.Name;
                this.City = value.City;
            }
        }
        #endregion
        #region Commands

        private ICommand closeCommand;
        public ICommand Close
        {
            get
            {
                if (closeCommand == null)
                {
                    // On close, an unsaved dialog runs Reset, and in both cases the handler is
                    // detached so this view model stops flipping the dirty flag.
                    closeCommand = new RelayCommand((arg) =>
                    {
                        if (!DialogResult)
                        {
                            Reset();
                        }
                        this.PropertyChanged -= this.ContractorDetailViewModel_PropertyChanged;
                    });
                }
                return closeCommand;
            }
            set
            {
                closeCommand = value;
            }
        }

        private ICommand saveCommand;
        public ICommand SaveCommand
        {
            get
            {
                if (saveCommand == null)
                {
                    saveCommand = new RelayCommand((arg) =>
                    {
                        // The dialog-local flags are written to the model only here, and the
                        // command argument is cast to the owning Window, so the view must pass its
                        // window as the command parameter.
                        contractor.IsCustomer = this.IsCustomer;
                        contractor.IsSupplier = this.IsSupplier;
                        DialogResult = true;
                        ((Window)arg).Close();
                    }, arg =>
                    {
                        // Enabled only after some property change has been seen and while no
                        // validation errors remain.
                        return !HasErrors && this.propertyChanged;
                    });
                }
                return saveCommand;
            }
            set
            {
                saveCommand = value;
            }
        }
        private ICommand saveAndSelectCommand;
        public ICommand SaveAndSelectCommand
        {
            // Holds no command unless one is assigned from outside; the setter notifies so a bound
            // button picks up the assigned command.
            get { return saveAndSelectCommand; }
            set
            {
                saveAndSelectCommand = value;
                OnPropertyChanged("SaveAndSelectCommand");
            }
        }
        #endregion

        #region Initialization
        /// <summary>
        /// Creates a blank contractor and pre-fills its Number from the highest stored ID plus one,
        /// e.g. last ID 41 gives "42" before ConvertToNumber is applied. The model is assigned
        /// before subscribing, so this setup does not mark the view model dirty.
        /// </summary>
        public ContractorDetailViewModel()
        {
            Contractor = new Contractor();
            var last = FakturaModel.Contractors.GetLastID;
            Contractor.Number = (last + 1).ToString().ConvertToNumber();
            this.PropertyChanged += this.ContractorDetailViewModel_PropertyChanged;
        }

        private void ContractorDetailViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            propertyChanged = true;
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the handler is already attached when the
        /// given contractor replaces the blank one; the flags go into the backing fields directly,
        /// skipping notifications.
        /// </summary>
        public ContractorDetailViewModel(Contractor contractor) : this()
        {
            this.Contractor = contractor;
            this.isCustomer = contractor.IsCustomer;
            this.isSupplier = contractor.IsSupplier;
        }

        #endregion

        /// <summary>
        /// Only a stored contractor (non-zero ID) that was marked dirty is restored. The stored
        /// record is found by ID with Single, which throws if no record or more than one matches.
        /// Fields are written to the model directly, bypassing the view-model setters, so no
        /// notifications are raised.
        /// </summary>
        private void Reset()
        {
            if (this.propertyChanged && Contractor.ID != 0)
            {
                var a = (from s in FakturaModel.Contractors.Collection where s.ID == this.Contractor.ID select s).Single();
                Contractor.Name = a.Name;
                Contractor.TaxNumber = a.TaxNumber;
                this.contractor.Number = a.Number;
                Contractor.Person = a.Person;
                Contractor.City = a.City;
                Contractor.Address = a.Address;
                Contractor.Country = a.Country;
                Contractor.PostCode = a.PostCode;
                Contractor.Phone = a.Phone;
                Contractor.Mobile = a.Mobile;
                Contractor.WWW = a.WWW;
                Contractor.Email = a.Email;
                Contractor.State = a.State;
                Contractor.DeliveryName = a.DeliveryName;
                Contractor.DeliveryAddress = a.DeliveryAddress;
            }


        }
    }


}
