using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// Base for objects that tell bindings when one of their properties changes.
    /// </summary>
    public abstract class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Raises the event for the property the expression names, e.g. () => IsPlaying. Anything
        /// but a property or field access throws ArgumentException.
        /// </summary>
        protected void RaisePropertyChanged<TProperty>(Expression<Func<TProperty>> property)
        {
            OnPropertyChanged(ExtractPropertyName(property));
        }

        /// <summary>
        /// Sets storage and raises the event for the named property, only when the value changed.
        /// </summary>
        /// <returns>True if the value was changed.</returns>
        protected bool SetProperty<TProperty>(ref TProperty storage, TProperty value, Expression<Func<TProperty>> property)
        {
            if (Equals(storage, value))
            {
                return false;
            }
            storage = value;
            OnPropertyChanged(ExtractPropertyName(property));
            return true;
        }

        /// <summary>
        /// The name of the property the expression names, e.g. "IsPlaying" for () => IsPlaying.
        /// </summary>
        protected string ExtractPropertyName<TProperty>(Expression<Func<TProperty>> property)
        {
            MemberExpression member = property.Body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression must name a property, e.g. () => Name.", nameof(property));
            }
            return member.Member.Name;
        }
    }
}
