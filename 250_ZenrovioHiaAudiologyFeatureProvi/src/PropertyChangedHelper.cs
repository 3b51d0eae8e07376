using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Common
{
    /// <summary>
    /// Base class for feature controllers that tell their views about changed properties. The property is
    /// named by an expression such as <c>() =&gt; SelectedOption</c>, so a rename cannot leave a stale string.
    /// </summary>
    public abstract class PropertyChangedHelper : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises <see cref="PropertyChanged"/> for the property the expression reads.
        /// </summary>
        /// <exception cref="ArgumentNullException">The expression is null.</exception>
        /// <exception cref="ArgumentException">The expression does not read a property.</exception>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException(nameof(propertyExpression));
            }

            var member = propertyExpression.Body as MemberExpression;
            if (member == null || member.Member.MemberType != System.Reflection.MemberTypes.Property)
            {
                throw new ArgumentException("The expression must read a property, e.g. () => Name.", nameof(propertyExpression));
            }

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(member.Member.Name));
        }
    }
}
