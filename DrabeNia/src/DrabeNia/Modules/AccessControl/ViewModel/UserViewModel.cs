/*
 * Wraps one stored user model for the users list. Each property reads and writes straight through
 * to the model and raises a change notification, and Type turns the administrator flag into a
 * display label. UsersViewModel hands the wrapped model itself to the repository.
 */
using DrabeNia.Core;
using DrabeNia.Data.Model;
using DrabeNia.Properties;

namespace DrabeNia.Modules.AccessControl.ViewModel
{
    public class UserViewModel : BaseViewModel
    {
        private UserModel user;

        public UserViewModel(UserModel user)
        {
            this.user = user;
        }

        public UserModel User
        {
            get => user;
            set => user = value;
        }

        public string Name
        {
            get => User.Name;
            set
            {
                User.Name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Password
        {
            get => User.Password;
            set
            {
                User.Password = value;
                OnPropertyChanged("Password");
            }
        }

        public string FirstName
        {
            get => User.FirstName;
            set
            {
                User.FirstName = value;
                OnPropertyChanged("FirstName");
            }
        }

        public string LastName
        {
            get => User.LastName;
            set
            {
                User.LastName = value;
                OnPropertyChanged("LastName");
            }
        }

        public bool IsAdministrator
        {
            get => User.IsAdministrator;
            set
            {
                // Raises the change for Type, the label derived from this flag, so that label
                // refreshes.
                User.IsAdministrator = value;
                OnPropertyChanged("Type");
            }
        }

        public string Type
        {
            get
            {
                // Gives the administrator resource text when the flag is set, otherwise the normal
                // one.
                if (IsAdministrator)
                {
                    return Resources.Administrator;
                }

                return Resources.Normal;
            }
        }
    }
}
