using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Base of the view models: INotifyPropertyChanged with the helpers to set a backing field
    /// and to raise the notification by name or by a property expression. Every notification
    /// goes through OnPropertyChanged, so a derived class that overrides it sees all of them.
    /// </summary>
    public abstract class PropertyChangedViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sets storage and raises the notification only when the value changed (object.Equals).
        /// Without a name, the calling property's name is used.
        /// </summary>
        /// <returns>True if the value was changed.</returns>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(storage, value))
            {
                return false;
            }

            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected bool SetProperty<T>(ref T storage, T value, Expression<Func<T>> propertyExpression)
        {
            return SetProperty(ref storage, value, ExtractPropertyName(propertyExpression));
        }

        /// <summary>
        /// Raises PropertyChanged; a null or empty name tells bindings that every property may
        /// have changed.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Tells bindings that every property may have changed.
        /// </summary>
        protected void OnPropertyChanged()
        {
            OnPropertyChanged(string.Empty);
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            OnPropertyChanged(ExtractPropertyName(propertyExpression));
        }

        protected void RaisePropertyChanged(params string[] propertyNames)
        {
            foreach (string propertyName in propertyNames)
            {
                OnPropertyChanged(propertyName);
            }
        }

        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            OnPropertyChanged(ExtractPropertyName(propertyExpression));
        }

        /// <summary>
        /// Name of the instance property that an expression such as () => Name selects.
        /// </summary>
        protected string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException(nameof(propertyExpression));
            }

            if (!(propertyExpression.Body is MemberExpression memberExpression))
            {
                throw new ArgumentException("The expression is not a member access expression.", nameof(propertyExpression));
            }

            if (!(memberExpression.Member is PropertyInfo property))
            {
                throw new ArgumentException("The member access expression does not access a property.", nameof(propertyExpression));
            }

            MethodInfo getMethod = property.GetGetMethod(true);
            if (getMethod == null)
            {
                throw new ArgumentException("The referenced property does not have a get method.", nameof(propertyExpression));
            }

            if (getMethod.IsStatic)
            {
                throw new ArgumentException("The referenced property is a static property.", nameof(propertyExpression));
            }

            return memberExpression.Member.Name;
        }
    }
}
