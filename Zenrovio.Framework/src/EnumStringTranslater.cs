using System;
using System.Collections;
using System.Collections.Generic;

namespace Zenrovio.Framework
{
    /// <summary>
    /// Two-way map between the members of an enum and their names.
    /// </summary>
    public class EnumStringTranslater
    {
        private readonly Dictionary<object, string> _enumToString = new Dictionary<object, string>();
        private readonly Dictionary<string, object> _stringToEnum = new Dictionary<string, object>();

        public EnumStringTranslater(Type enumType)
        {
            foreach (object value in Enum.GetValues(enumType))
            {
                string name = Enum.GetName(enumType, value);
                _enumToString[value] = name;
                _stringToEnum[name] = value;
            }
        }

        /// <summary>
        /// Enum member to its name; an unknown member reads as null.
        /// </summary>
        public IDictionary EnumToStringMap
        {
            get { return _enumToString; }
        }

        /// <summary>
        /// Name to its (boxed) enum member; an unknown name reads as null.
        /// </summary>
        public IDictionary StringToEnumMap
        {
            get { return _stringToEnum; }
        }
    }
}
