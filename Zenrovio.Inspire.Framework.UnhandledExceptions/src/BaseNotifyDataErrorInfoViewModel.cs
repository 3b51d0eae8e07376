using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Framework.UnhandledExceptions
{
    /// <summary>
    /// View model that reports validation errors to its bindings through INotifyDataErrorInfo.
    /// A derived class checks a property in ValidateProperty, clearing its errors and adding one
    /// text per fault; each change of a property's errors raises ErrorsChanged.
    /// </summary>
    public abstract class BaseNotifyDataErrorInfoViewModel : PropertyChangedViewModel, INotifyDataErrorInfo
    {
        private readonly Dictionary<string, List<string>> _errors = new Dictionary<string, List<string>>();

        public event EventHandler<DataErrorsChangedEventArgs> ErrorsChanged;

        public bool HasErrors => _errors.Count > 0;

        /// <summary>
        /// The errors of one property; a null or empty name gives the errors of every property.
        /// </summary>
        public IEnumerable GetErrors(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                return _errors.Values.SelectMany(e => e).ToList();
            }

            return _errors.TryGetValue(propertyName, out var errors) ? errors : Enumerable.Empty<string>();
        }

        protected abstract void ValidateProperty(string propertyName);

        protected void AddError(string propertyName, string error)
        {
            if (!_errors.TryGetValue(propertyName, out var errors))
            {
                _errors[propertyName] = errors = new List<string>();
            }

            if (!errors.Contains(error))
            {
                errors.Add(error);
                OnErrorsChanged(propertyName);
            }
        }

        protected void ClearErrors(string propertyName)
        {
            if (_errors.Remove(propertyName))
            {
                OnErrorsChanged(propertyName);
            }
        }

        private void OnErrorsChanged(string propertyName)
        {
            ErrorsChanged?.Invoke(this, new DataErrorsChangedEventArgs(propertyName));
        }
    }
}
