using System;
using System.Globalization;

namespace Zenrovio.Framework
{
    /// <summary>
    /// Helpers that answer questions about types.
    /// </summary>
    public static class TypeUtl
    {
        /// <summary>
        /// Gets the smallest and largest values of an enumeration, as Int32. An enumeration without
        /// values gives 0 for both.
        /// </summary>
        public static void GetMinAndMaxInt32EnumValues(Type enumType, out int minValue, out int maxValue)
        {
            if (enumType == null)
            {
                throw new ArgumentNullException("enumType");
            }
            if (!enumType.IsEnum)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "The type '{0}' is not an enumeration.", enumType.FullName), "enumType");
            }

            minValue = 0;
            maxValue = 0;
            bool first = true;
            foreach (object value in Enum.GetValues(enumType))
            {
                int intValue = Convert.ToInt32(value, CultureInfo.InvariantCulture);
                if (first || intValue < minValue)
                {
                    minValue = intValue;
                }
                if (first || intValue > maxValue)
                {
                    maxValue = intValue;
                }
                first = false;
            }
        }
    }
}
