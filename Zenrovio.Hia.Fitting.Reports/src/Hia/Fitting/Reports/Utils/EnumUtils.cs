using System;

namespace Zenrovio.Hia.Fitting.Reports.Utils
{
    /// <summary>
    /// Enum Utils
    /// </summary>
    internal static class EnumUtils
    {
        /// <summary>
        /// Parse given value to enum of type T
        /// </summary>
        /// <typeparam name="T">Enum type</typeparam>       
        /// <param name="value">Value to be parsed</param>
        /// <param name="defaultValue">Default value in case of not value not parsable, must be Enum type T</param>
        /// <returns>Parsed value or default</returns>
        public static T Parse<T>(string value, T defaultValue)
        {
            // The default is returned when T is not an enum or the text is not a defined member
            // name or value.
            T parsedvalue = defaultValue;
            Type type = typeof(T);

            // Enum.IsDefined is case-sensitive and throws when value is null, so a null value
            // never reaches the default.
            if (type.IsEnum && Enum.IsDefined(type, value))
            {
                parsedvalue = (T)Enum.Parse(type, value);
            }

            return parsedvalue;
        }
    }
}
