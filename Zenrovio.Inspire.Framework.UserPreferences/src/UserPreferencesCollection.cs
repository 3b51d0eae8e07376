/*
 * Keeps a list of UserPreference enum values on top of CollectionBase and rejects any other value.
 * The typed Add, Insert, Remove and indexer go through CollectionBase, which calls OnValidate and
 * then OnInsert, OnSet or OnRemove. Each boxed value is therefore checked for its exact runtime
 * type and for being a named member before the list changes. IndexOf and Contains check their
 * argument themselves before searching.
 */
using System;

namespace Zenrovio.Inspire.Framework.UserPreferences
{
    public class UserPreferencesCollection : System.Collections.CollectionBase
    {
        public UserPreferencesCollection()
            : base()
        {
        }

        /// <summary>Gets or sets the item at the given index.</summary>
        /// <param name="index">The zero-based index of the collection item to get
        ///   or set.</param>
        public UserPreference this[int index]
        {
            get { return (UserPreference)List[index]; }
            set { List[index] = value; }
        }

        public int Add(UserPreference value)
        {
            return (List.Add(value));
        }

        public int IndexOf(UserPreference value)
        {
            // An undefined value, such as a cast number with no matching member, throws here
            // instead of returning -1.
            if (!Enum.IsDefined(typeof(UserPreference), value))
                throw new ArgumentException("value is not a valid UserPreference enumeration", "value");
            return (List.IndexOf(value));
        }

        public void Insert(int index, UserPreference value)
        {
            List.Insert(index, value);
        }

        public void Remove(UserPreference value)
        {
            // CollectionBase throws ArgumentException when the value is not in the list, so
            // removing an absent member fails rather than doing nothing.
            List.Remove(value);
        }

        public bool Contains(UserPreference value)
        {
            if (!Enum.IsDefined(typeof(UserPreference), value))
                throw new ArgumentException("value is not a valid UserPreference enumeration", "value");
            return (List.Contains(value));
        }

        protected override void OnInsert(int index, Object value)
        {
            // value is of type UserPreference.
            if (value.GetType() != typeof(UserPreference) ||
                !Enum.IsDefined(typeof(UserPreference), value))
                throw new ArgumentException(
                   "value must be of type UserPreference.",
                   "value");
        }

        protected override void OnRemove(int index, Object value)
        {
            // value is of type UserPreference.
            if (value.GetType() != typeof(UserPreference) ||
                !Enum.IsDefined(typeof(UserPreference), value))
                throw new ArgumentException(
                   "value must be of type UserPreference.",
                   "value");
        }

        protected override void OnSet(
           int index,
           Object oldValue,
           Object newValue)
        {
            if (newValue.GetType() != typeof(UserPreference) ||
                !Enum.IsDefined(typeof(UserPreference), newValue))
                throw new ArgumentException(
                   "newValue must be of type UserPreference.",
                   "newValue");
        }

        /// <summary>
        /// A boxed int holding a valid number still fails, because GetType returns Int32 rather
        /// than UserPreference. Enum.IsDefined compares only the number, so a combination of
        /// members that has no name of its own is rejected too.
        /// </summary>
        protected override void OnValidate(Object value)
        {
            if (value.GetType() != typeof(UserPreference) ||
                !Enum.IsDefined(typeof(UserPreference), value))
                throw new ArgumentException(
                   "value must be of type UserPreference.");
        }
    }
}
