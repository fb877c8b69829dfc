/*
 * Wraps one User entity for data binding. Each editable property reads and writes the wrapped
 * entity directly and raises a change notification through the base class. Type is a read-only
 * display text derived from the administrator flag.
 */
using System;
using DrabeNia.Abstract;
using DrabeNia.Core;
using DrabeNia.Domain.Abstract;
using DrabeNia.Domain.Entities;
using DrabeNia.Properties;

namespace DrabeNia.AccessControl.ViewModel
{
    public class UserViewModel : BaseViewModel
    {
        /// <summary>
        /// Every property below goes through User, so a null entity here makes each of them throw.
        /// </summary>
        private User user;

        public UserViewModel(User user)
        {
            this.user = user;
        }

        /// <summary>
        /// Swapping the entity raises no change notification, so bound views keep their old values
        /// until another property changes.
        /// </summary>
        public User User
        {
            get
            {
                return user;
            }

            set
            {
                user = value;
            }
        }

        public string Name
        {
            get
            {
                return User.Name;
            }

            set
            {
                // Setters change the shared entity at once; nothing is saved here, and
                // UsersViewModel later passes this entity to the repository.
                User.Name = value;
                OnPropertyChanged("Name");
            }
        }

        public string Password
        {
            get
            {
                return User.Password;
            }

            set
            {
                User.Password = value;
                OnPropertyChanged("Password");
            }
        }

        public string FirstName
        {
            get
            {
                return User.FirstName;
            }

            set
            {
                User.FirstName = value;
                OnPropertyChanged("FirstName");
            }
        }

        public string LastName
        {
            get
            {
                return User.LastName;
            }

            set
            {
                User.LastName = value;
                OnPropertyChanged("LastName");
            }
        }

        public bool IsAdministrator
        {
            get
            {
                return User.IsAdministrator;
            }

            set
            {
                User.IsAdministrator = value;
                // The notification names Type because Type is computed from this flag, so a view
                // showing the access level refreshes its text.
                OnPropertyChanged("Type");
            }
        }

        public string Type
        {
            get
            {
                // An administrator shows Resources.Administrator and any other user shows
                // Resources.Normal.
                return IsAdministrator ? Resources.Administrator : Resources.Normal;
            }
        }
    }
}
