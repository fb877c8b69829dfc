/*
 * Base view model that provides WPF change notification and per-property validation errors.
 * OnPropertyChanged uses the caller's member name when no name is passed. Errors are kept in a
 * dictionary with at most one message per property. AddError and RemoveError update that
 * dictionary and then raise ErrorsChanged for the property when anyone listens, which makes bound
 * controls call GetErrors again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;

namespace DrabeNia.Core
{
    public class BaseViewModel : INotifyPropertyChanged, INotifyDataErrorInfo
    {
        protected bool IsInDesignMode
        {
            // Reads the default value of the designer flag, which is true when the WPF designer
            // loads the view and false at run time.
            get { return (bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue; }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();

        public bool HasErrors
        {
            get { return _errors.Count > 0; }
        }

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public IEnumerable GetErrors(string propertyName)
        {
            // A null name asks for whole-object errors. Both that case and a property without
            // errors return null rather than an empty list.
            if (propertyName != null && _errors.ContainsKey(propertyName))
            {
                return _errors[propertyName];
            }
            return null;
        }

        public void AddError(string propertyName, string error)
        {
            // Replaces any earlier messages, so each property holds one error at a time.
            _errors[propertyName] = new List<string>() { error };
            NotifyErrorsChanged(propertyName);
        }

        public void RemoveError(string propertyName)
        {
            if (_errors.ContainsKey(propertyName))
            {
                _errors.Remove(propertyName);
            }
            // Raised even when there was nothing to remove.
            NotifyErrorsChanged(propertyName);
        }

        public void NotifyErrorsChanged(string propertyName)
        {
            if (ErrorsChanged != null)
            {
                ErrorsChanged(this, new DataErrorsChangedEventArgs(propertyName));
            }
        }
    }
}
