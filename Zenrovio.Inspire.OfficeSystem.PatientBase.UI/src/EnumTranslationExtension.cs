/*
 * A XAML markup extension that turns an enum type into an array of value and display-text pairs,
 * for example to bind a list of choices. A nullable enum type is accepted and unwrapped to its
 * underlying enum wherever values or fields are read. Display text comes from each member's
 * DescriptionAttribute, used as a key for PatientBaseTranslator. When no attribute is present, the
 * member name is used instead.
 */
using System;
using System.Linq;

using System.Windows.Markup;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
    public class EnumTranslationExtension : MarkupExtension
    {
        #region private variables

        private Type _enumType;

        #endregion

        #region constructor\destructors

        public EnumTranslationExtension(Type enumType)
        {
            if (enumType == null)
                throw new ArgumentNullException("enumType");

            this.EnumType = enumType;
        }

        #endregion

        #region properties

        public Type EnumType
        {
            get { return this._enumType; }
            set
            {
                // Assigning the same type again does nothing and skips validation.
                if (this._enumType == value) return;

                var enumType = Nullable.GetUnderlyingType(value) ?? value;

                if (enumType.IsEnum == false)
                    throw new ArgumentException("Type must be an enum");

                // Stores the type as given, possibly nullable, so each reader must unwrap it
                // again.
                this._enumType = value;
            }
        }

        #endregion

        #region Public Methods

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            var enumValues = Enum.GetValues(Nullable.GetUnderlyingType(EnumType) ?? EnumType)
                .Cast<object>();

            // Produces one EnumerationMember per defined value, in the order Enum.GetValues
            // returns them.
            return enumValues.Select(enumValue => new EnumerationMember
            {
                Value = enumValue,
                Description = GetDescription(enumValue)
            })
                .ToArray();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Finds the member's field by the value's name. The attribute's Description is a
        /// translation key, not the displayed text itself.
        /// </summary>
        private string GetDescription(object enumValue)
        {
            var descriptionAttribute = (System.ComponentModel.DescriptionAttribute)(Nullable.GetUnderlyingType(EnumType) ?? EnumType)
                .GetField(enumValue.ToString())
                .GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false)
                .FirstOrDefault();

            if (descriptionAttribute == null)
                return enumValue.ToString();
            return PatientBaseTranslator.GetString(descriptionAttribute.Description);

        }

        #endregion

        #region internal classes

        public class EnumerationMember
        {
            public string Description { get; set; }
            public object Value { get; set; }
        }

        #endregion

    }
}
