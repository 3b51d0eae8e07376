using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Zenrovio.Shared.Controls.WPF
{
    public partial class MarqueeComboBox : ComboBox, INotifyPropertyChanged
    {
        public MarqueeComboBox() : base()
        {
            InitializeComponent();
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            // SelectedItemString is computed, so it has no setter to raise the notification;
            // selection change is its only trigger.
            this.RaisePropertyChanged(() => SelectedItemString);
        }

        private void toggleButton_MouseEvent(object sender, MouseEventArgs e)
        {
            if (sender is FrameworkElement frameworkElement)
            {
                // Searches from the toggle button's parent so labels beside the button in the
                // template also receive the event.
                var marqueeTextBlocks = WPFUtilities.FindVisualDescendants<MarqueeTextBlock>(frameworkElement.Parent, 5);

                // ForEach here is the IEnumerable extension from Extensions.
                marqueeTextBlocks?.ForEach(mtb => mtb.RaiseEvent(e));
            }
        }

        public string SelectedItemString
        {
            get
            {
                // Without DisplayMemberPath the value's ToString is shown.
                if ( string.IsNullOrEmpty(this.DisplayMemberPath) )
                {
                    return SelectedValue?.ToString();
                }
                // DisplayMemberPath is read as a single property name by reflection, not as a
                // binding path, so "A.B" yields null; a non-string property throws on the cast.
                return (string)SelectedItem?.GetType()?.GetProperty(DisplayMemberPath)?.GetValue(SelectedItem, null);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Checks if a property already matches a desired value.  Sets the property and
        /// notifies listeners only when necessary.
        /// </summary>
        /// <typeparam name="T">Type of the property.</typeparam>
        /// <param name="storage">Reference to a property with both getter and setter.</param>
        /// <param name="value">Desired value for the property.</param>
        /// <param name="propertyExpression">Expression naming the property used to notify listeners.</param>
        /// <returns>True if the value was changed, false if the existing value matched the
        /// desired value.</returns>
        protected bool SetProperty<T>(
            ref T storage,
            T value,
            Expression<Func<T>> propertyExpression
            )
        {
            return SetProperty(ref storage, value, ExtractPropertyName(propertyExpression));
        }

        protected bool SetProperty<T>( ref T storage, T value, string propertyName)
        {
            var changed = false;

            // Uses object.Equals, so reference types without value equality always count as
            // changed.
            if (!Equals(storage, value))
            {
                storage = value;
                OnPropertyChanged(propertyName);

                changed = true;
            }

            return changed;
        }

        protected virtual void OnPropertyChanged( string propertyName )
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Notifies listeners that a property value has changed.
        /// </summary>
        /// <param name="propertyNames">One or more property names
        /// whos values have changed.</param>
        protected void RaisePropertyChanged( params string[] propertyNames )
        {
            foreach ( string name in propertyNames )
            {
                OnPropertyChanged( name );
            }
        }

        /// <summary>
        /// Notifies listeners that the property named by the expression has changed.
        /// </summary>
        protected void RaisePropertyChanged<T>( Expression<Func<T>> propertyExpresssion )
        {
            var propertyName = ExtractPropertyName( propertyExpresssion );

            RaisePropertyChanged( propertyName );
        }

        /// <summary>
        /// Extracts the name of the property from a strongly-typed property expression.
        /// </summary>
        protected string ExtractPropertyName<T>( Expression<Func<T>> propertyExpresssion )
        {

            if (propertyExpresssion == null)
            {
                throw new ArgumentNullException( "propertyExpression" );
            }

            // Accepts only bodies like () => Prop; a body wrapped in a conversion, as for boxed
            // value types, is rejected.
            if ( !( propertyExpresssion.Body is MemberExpression memberExpression ) )
            {
                throw new ArgumentException( "The expression is not a member access expression.", "propertyExpression" );
            }

            if ( !( memberExpression.Member is PropertyInfo property ) )
            {
                throw new ArgumentException( "The member access expression does not access a property.", "propertyExpression" );
            }

            // True includes non-public getters, so private properties are accepted.
            MethodInfo getMethod = property.GetGetMethod( true );

            if ( getMethod == null )
            {
                throw new ArgumentException( "The referenced property does not have a get method.", "propertyExpression" );
            }

            if ( getMethod.IsStatic )
            {
                throw new ArgumentException( "The referenced property is a static property.", "propertyExpression" );
            }

            // Only the member name is returned; the expression is never compiled or evaluated.
            return memberExpression.Member.Name;
        }
    }
}
