using System;
using System.ComponentModel;

namespace FakturaMVVM.Model
{    
    public class User : INotifyPropertyChanged
    {
        /// <summary>
        /// New users start active. Every other flag starts false.
        /// </summary>
        private bool isActive = true;
        private string fullName;
        private string name;
        private bool isAdmin ;
        private bool isDefault;
        private DateTime? point;

        //Pole typu int, służy do przechowywania informacji o identyfikatorze w bazie danych 
        public int ID { get; set; }
        //Właściwość, która zwraca oraz przyjmuje nazwę uzytkownika
        public string Name 
        {
            get 
            {
                return name;
            }
            set 
            {
                name = value;
                OnPropertyChanged("Name");
            } 
        }        
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raised after every assignment, even when the new value equals the old one.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        
        // Pole typu string, służy do przechowywania pełnej nazwy użytkownika
        public string FullName 
        {
            get { return fullName; }
            set
            {
                fullName = value;
                OnPropertyChanged("FullName");
            }
        }
        // Pole typu string, służy do przechowywania hasła użytkownika.
        public string Password { get; set; }
        
        //Właściwość to jest atrybut publiczny który zwraca i przyjmuje dane z/do pól prywatnych
        public bool Admin
        {
            get { return isAdmin; }

            set 
            {
                isAdmin = value;
                OnPropertyChanged("Admin");
            }
        }
        public bool IsActive 
        {
            get { return isActive; }

            set
            {
                isActive = value;
                OnPropertyChanged("IsActive");
            }
        }
        public bool IsDefault
        {
            get { return isDefault; }
            set
            {
                isDefault = value;
                OnPropertyChanged("IsDefault");
            }
        }        
        /// <summary>
        /// Never raises PropertyChanged, so a bound checkbox only re-reads this when the binding is
        /// refreshed.
        /// </summary>
        public bool IsCheckBoxEnabled
        {
            get
            {
                // Disabled on the logged-in user's own row, and on every row when the current user
                // is not an admin. Configuration.CurrentUser must be set before this is read.
                if (ID == Configuration.CurrentUser.ID || !Configuration.CurrentUser.Admin)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }


        /// <summary>
        /// Has no change notification, so bindings do not see later assignments.
        /// </summary>
        public DateTime Point
        {
            get
            { 
                // wyolywane raz
                if (point == null)
                {
                    point = Trial.GetTrialStratDate();
                }
                return point.Value;
            }
            set 
            {
                point = value;
            }
        }  
        //Postać tekstowa klasy
        public override string ToString()
        {
            return String.Format("{0}", FullName);
        }

    }//end of class
}
