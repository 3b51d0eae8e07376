using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.ProductSelection
{
    /// <summary>
    /// A group of product items shown together; items may be plain products or headers whose
    /// sub-items are the real choices, and a separate selection is kept for each ear.
    /// </summary>
    public class ProductGroup : IIdentifiable, INotifyPropertyChanged
    {
        private float _fontSize;
        private ProductItem _selectedProductItemLeft;
        private ProductItem _selectedProductItemRight;

        #region private vars

        private readonly ProductItems _productItems = new ProductItems();

        private string _fontName = "";

        private string _iconKey = "";

        private int _id = -1;

        private string _styleGroupFilterKey = "";

        private string _text = "";

        #endregion

        #region Public vars
        public int Id
        {
            get { return _id; }
            set
            {
                _id = value;
                RaisePropertyChanged(() => Id);
            }
        }

        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                RaisePropertyChanged(() => Text);
            }
        }

        public string FontName
        {
            get { return _fontName; }
            set
            {
                _fontName = value;
                RaisePropertyChanged(() => FontName);
            }
        }

        public float FontSize
        {
            get { return _fontSize; }
            set
            {
                _fontSize = value;
                RaisePropertyChanged(() => FontSize);
            }
        }

        public string IconKey
        {
            get { return _iconKey; }
            set
            {
                _iconKey = value;
                RaisePropertyChanged(() => IconKey);
            }
        }

        public string StyleGroupFilterKey
        {
            get { return _styleGroupFilterKey; }
            set
            {
                _styleGroupFilterKey = value;
                RaisePropertyChanged(() => StyleGroupFilterKey);
            }
        }

        public ProductItems ProductItems
        {
            get { return _productItems; }
        }
        #endregion

        /// <summary>
        /// Flattens one level: a header contributes its sub-items in place of itself, anything else
        /// is copied as is. Headers nested inside a header's sub-items are not expanded. A new
        /// collection is built on every read, so changes to it do not reach ProductItems.
        /// </summary>
        public ProductItems ProductItemsWithoutHeaders
        {
            get
            {
                var items = new ProductItems();
                foreach (var item in ProductItems)
                {
                    var groupItem = item as ProductHeader;
                    if (groupItem != null)
                    {
                        foreach (var childItem in groupItem.SubItems)
                        {
                            items.Add(childItem);
                        }
                    }
                    else
                    {
                        items.Add(item);
                    }
                }
                return items;
            }
        }

        public ProductItem SelectedProductItemLeft
        {
            get
            {
                if (((_selectedProductItemLeft == null)))
                {
                    // Lazily defaults to the first selectable item, so the getter never returns
                    // null while the group has any item. The default is stored without raising
                    // PropertyChanged or SelectionChanged. An empty group leaves the field null
                    // and the lookup runs again on the next read. The cast throws if the first
                    // flattened item is not a ProductItem.
                    _selectedProductItemLeft = (ProductItem)ProductItemsWithoutHeaders.FirstOrDefault();
                }
                return _selectedProductItemLeft;
            }
            set
            {
                // No equality check: assigning the same item still raises PropertyChanged and
                // SelectionChanged, so listeners must tolerate repeats. Assigning null makes the
                // next read fall back to the first item.
                _selectedProductItemLeft = value;
                RaisePropertyChanged(() => SelectedProductItemLeft);
                if (SelectionChanged != null)
                {
                    SelectionChanged(Side.Left);
                }
            }
        }

        public ProductItem SelectedProductItemRight
        {
            get
            {
                if (((_selectedProductItemRight == null)))
                {
                    // Same lazy default as the left side; both ears start on the same first item
                    // until one is set.
                    _selectedProductItemRight = (ProductItem)ProductItemsWithoutHeaders.FirstOrDefault();
                }
                return _selectedProductItemRight;
            }
            set
            {
                _selectedProductItemRight = value;
                RaisePropertyChanged(() => SelectedProductItemRight);
                if (SelectionChanged != null)
                {
                    SelectionChanged(Side.Right);
                }
            }
        }

        /// <summary>
        /// Set by the owner to hear which ear changed. It is a single delegate, not an event, so
        /// assigning it replaces any earlier handler.
        /// </summary>
        internal Action<Side> SelectionChanged { get; set; }

        /// <summary>
        /// Gets a name that can represent the unique nature of this object.
        /// </summary>
        public string GetIdentifiableName()
        {
            // Invariant culture keeps the name stable across locales, e.g. Text "Premium" with Id
            // 12 gives "Premium - 12". With the default Id of -1 it gives "Premium - -1".
            return string.Format(CultureInfo.InvariantCulture, "{0} - {1}", Text, Id.ToString(CultureInfo.InvariantCulture));
        }
        #region INotifyPropertyChanged Members
        /// <summary>
        /// Event is invoked when a public property is modified.  All public properties should raise this
        /// event.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Mehotd is used to update a value on an internal field.  The method compares the value in the "storage"
        /// to the value in "value" and if different , this will update the value in "storage" and then raise the
        /// PropertyChanged event and return true, else it returns false. Use the lambda expression version over
        /// this method if you want to have a safer method to specify the propertyExpression.
        /// </summary>
        /// <typeparam name="T">The type of the private property.  This is infered from the parameters passed in.</typeparam>
        /// <param name="storage">A reference to the private value to update.</param>
        /// <param name="value">The value to set to storage if different.</param>
        /// <param name="propertyExpression">An expression selecting the public property that references storage.</param>
        /// <returns>True if a change occurred, false otherwise.</returns>
        protected bool SetProperty<T>(ref T storage, T value, Expression<Func<T>> propertyExpression)
        {
          return SetProperty<T>(ref storage, value, this.ExtractPropertyName<T>(propertyExpression));
        }

        /// <summary>
        /// Mehotd is used to update a value on an internal field.  The method compares the value in the "storage"
        /// to the value in "value" and if different, this will update the value in "storage" and then raise the
        /// PropertyChanged event and return true, else it returns false.
        /// </summary>
        /// <typeparam name="T">The type of the private property.  This is infered from the parameters passed in.</typeparam>
        /// <param name="storage">A reference to the private value to update.</param>
        /// <param name="value">The value to set to storage if different.</param>
        /// <param name="propertyName">The public property that references storage.  Use the nameof() keyword in C#6.</param>
        /// <returns>True if a change occurred, false otherwise.</returns>
        protected bool SetProperty<T>(ref T storage, T value, string propertyName)
        {
            bool returnValue = false;

            // object.Equals handles null on either side, so setting null over null raises nothing
            // and returns false.
            if (!object.Equals(storage, value))
            {
                storage = value;
                this.OnPropertyChanged(propertyName);
                returnValue = true;
            }

            return returnValue;
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local first means a subscriber that unsubscribes between
            // the null check and the call cannot cause a null reference.
            var changed = this.PropertyChanged;

            if (changed != null)
            {
                changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName"></param>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            var changed = this.PropertyChanged;

            if (changed != null)
            {
                changed(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyNames"></param>
        protected void RaisePropertyChanged(params string[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
            {
                this.RaisePropertyChanged(propertyName);
            }
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyExpresssion"></param>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpresssion)
        {
            // The lambda form keeps the property name tied to the member, so renaming a property
            // cannot leave a stale string behind.
            var propertyName = this.ExtractPropertyName<T>(propertyExpresssion);
            this.RaisePropertyChanged(propertyName);
        }


        /// <summary>
        /// Extracts the property name from an expression.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="propertyExpresssion"></param>
        /// <returns></returns>
        protected string ExtractPropertyName<T>(Expression<Func<T>> propertyExpresssion)
        {
            if (propertyExpresssion == null)
            {
                // All exceptions name "propertyExpression" while the parameter itself is spelled
                // differently, so messages do not match the signature.
                throw new ArgumentNullException("propertyExpression");
            }

            // Only a bare member access such as () => Id is accepted; a conversion-wrapped body
            // such as a boxed value type fails here.
            var memberExpression = propertyExpresssion.Body as MemberExpression;

            if (memberExpression == null)
            {
                throw new ArgumentException("The expression is not a member access expression.", "propertyExpression");
            }

            var property = memberExpression.Member as PropertyInfo;
            if (property == null)
            {
                throw new ArgumentException("The member access expression does not access a property.", "propertyExpression");
            }

            var getMethod = property.GetGetMethod(true);
            if (getMethod == null)
            {
                throw new ArgumentException("The referenced property does not have a get method.", "propertyExpression");
            }

            if (getMethod.IsStatic)
            {
                throw new ArgumentException("The referenced property is a static property.", "propertyExpression");
            }

            // The getter may be private, since GetGetMethod(true) includes non-public accessors,
            // but the property must be an instance property.
            return memberExpression.Member.Name;
        }

        #endregion
    }
}
