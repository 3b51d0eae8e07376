/*
 * Maps an enum type's members to their names and back, and lets callers register further strings
 * that get integer values above every declared member. The constructor fills both maps from
 * Enum.GetValues. AddStringIfNeeded then extends them under a lock, drawing new numbers from a
 * FreeValues instance that scans the same enum once, on its first request. In the int-to-string
 * map, declared members are keyed by boxed enum values and added strings by boxed ints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace Zenrovio.Hia
{
    public class IntStringTranslater
    {
        private FreeValues _FreeValues = null;
        private Type _enumType = null;
        private IDictionary _intToStringMap = null;
        private IDictionary _stringToIntMap = null;

        public IDictionary EnumToStringMap
        {
            get { return _intToStringMap; }
        }
        public IDictionary StringToEnumMap
        {
            get { return _stringToIntMap; }
        }

        private FreeValues FreeValue
        {
            get { return _FreeValues; }
        }

        /// <summary>
        /// Guards the check-then-add in AddStringIfNeeded, so two threads adding the same string
        /// get one number and no number is handed out twice.
        /// </summary>
        private readonly object _lock = new object();

        public IntStringTranslater(Type enumType)
        {
            _enumType = enumType;
            _FreeValues = new FreeValues(enumType);
            InitializeMaps();
        }

        private void InitializeMaps()
        {
            if (_enumType == null)
            {
                // better handled by unit test assertion, if it happens
                throw (new Exception("Enumerated type not set before accessing mapping."));
            }

            _intToStringMap = new EnumIntDictionary(_enumType, Enum.GetValues(_enumType).Length);
            _stringToIntMap = new Dictionary<string, int>(Enum.GetValues(_enumType).Length);

            // Aliased enum values share one entry. Any other failure partway through is only
            // written to the console, leaving the maps partly filled.
            try
            {
                foreach (Enum enumVal in Enum.GetValues(_enumType))
                {
                    string s = enumVal.ToString();
                    // Takes the member's underlying value, so a member declared as 7 gives i = 7
                    // whatever its name.
                    int i = ((IConvertible)enumVal).ToInt32(CultureInfo.InvariantCulture);

                    _intToStringMap[enumVal] = s;
                    _stringToIntMap[s] = i;
                }
            }
            catch (Exception exc)
            {
                string s = exc.ToString();
                Console.WriteLine(s);
            }
        }

        public int AddStringIfNeeded(string newValue)
        {
            lock (_lock)
            {
                // A known string, whether a declared member name or one added earlier, returns its
                // existing number and allocates nothing.
                if (StringToEnumMap.Contains(newValue))
                {
                    return (int)StringToEnumMap[newValue];
                }

                // FreeValues has no locking of its own and relies on this lock.
                int newInt = FreeValue.GetNextValue();
                StringToEnumMap.Add(newValue, newInt);
                // Keyed by the boxed int rather than an enum value, because the new number need
                // not be a declared member.
                EnumToStringMap[newInt] = newValue;

                return newInt;
            }
        }
    }

    /// <summary>
    /// Dictionary keyed by object whose own indexer turns int keys into values of the stored enum
    /// type on reads; calls made through the IDictionary interface use the base dictionary with
    /// keys as given.
    /// </summary>
    class EnumIntDictionary : Dictionary<object, object>
    {
        private Type _enumType;

        public EnumIntDictionary(Type enumType, int size) : base(size)
        {
            _enumType = enumType;
        }

        public void Add(int key, String value)
        {
            //Note this method is used when the enum is the key
            Add(Enum.ToObject(_enumType, key), value);
        }

        public new object this[object key]
        {
            get
            {
                if (key is int)
                {
                    return (String)base[Enum.ToObject(_enumType, key)];
                }
                else
                {
                    return (String)base[key];
                }
            }
            set
            {
                int newKey = (int)key;
                base[newKey] = value;
            }
        }

    }

    public class FreeValues
    {
        private Queue<int> _queue = null;
        private int _maxValue = 0;
        private Type _enumType;

        public FreeValues(Type enumType)
        {
            _enumType = enumType;
        }

        /// <summary>
        /// Returns the number one above the enum's largest member on the first call and counts up
        /// by one on each later call; for members 0, 1 and 5 it returns 6, then 7, then 8.
        /// </summary>
        public int GetNextValue()
        {
            int nextVal = 0;
            if (_queue == null)
            {
                Initialize();
            }

            nextVal = _maxValue;
            _maxValue++;
            return nextVal;
        }

        /// <summary>
        /// Runs once, when _queue is first null, and sets _maxValue from a single pass over the
        /// enum's values.
        /// </summary>
        private void Initialize()
        {
            _queue = new Queue<int>();
            Array values = Enum.GetValues(_enumType);
            int first = (int)values.GetValue(values.GetLowerBound(0));
            int maxValue = first;
            int lastValue = first;
            for (int i = values.GetLowerBound(0) + 1; i <= values.GetUpperBound(0); i++)
            {
                int enumValue = (int)values.GetValue(i);
                while (enumValue > lastValue + 1)
                {
                    lastValue++;
                }
                lastValue = enumValue;
                if (enumValue > maxValue)
                {
                    maxValue = enumValue;
                }
            }

            // Only the largest member value affects the result, so gaps between members are never
            // handed out.
            _maxValue = maxValue + 1;
        }
    }
}
