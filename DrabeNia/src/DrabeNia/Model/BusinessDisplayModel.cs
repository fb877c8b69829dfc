/*
 * Bindable business row that raises change notifications for its name and default flag, and calls
 * an owner-supplied callback when the business is marked default.
 */
using DrabeNia.Core;
using System;

namespace DrabeNia.Model
{
    public class BusinessDisplayModel : BaseViewModel
    {
        public int Id { get; set; }
        private string name;
        private bool isDefault;

        public string Name
        {
            get { return name; }
            set { name = value; OnPropertyChanged("Name"); }
        }

        public bool IsDefault
        {
            get { return isDefault; }
            set
            {
                if (value)
                {
                    // The callback runs only when the flag is set to true, and before the field is
                    // stored or any notification is raised. A null callback is skipped.
                    ChangeDefault?.Invoke(Id);
                }
                isDefault = value; OnPropertyChanged("IsDefault");
            }
        }

        public Action<int> ChangeDefault;
    }
}
