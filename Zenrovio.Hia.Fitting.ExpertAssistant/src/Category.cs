/*
 * One category of complaints: an ID fixed at construction, editable Text, and a Complaints list
 * created empty here and exposed without a setter, so callers fill it in place.
 */
using System;
using System.Reflection;

namespace Zenrovio.Hia.Fitting.ExpertAssistant
{
    [Serializable]
    public class Category: IEquatable<Category>
    {
        [Obfuscation(Exclude = true)]
        private Complaints _complaints;
        [Obfuscation(Exclude = true)]
        private readonly int _id;
        [Obfuscation(Exclude = true)]
        private string _text;

        public Category(int id)
        {
            _id = id;
            _complaints = new Complaints();
        }

        internal int ID
        {
            get { return _id; }
        }

        public string Text
        {
            get { return _text; }
            set { _text = value; }
        }

        public Complaints Complaints
        {
            get { return _complaints; }
        }

        public override string ToString()
        {
            return Text;
        }
        #region Equality

        /// <summary>
        /// Text must be set before hashing, or the call throws on null.
        /// </summary>
        public override int GetHashCode()
        {
            return Text.GetHashCode();
        }

        public override bool Equals(object other)
        {
            return Equals(other as Category);
        }

        public bool Equals(Category other)
        {
            if (other == null) return false;

            if (ReferenceEquals(other, this)) return true;

            if (other.GetType() != GetType()) return false;

            if (other.Text != Text) return false;
            // Uses the Complaints != operator, which compares the two lists complaint by complaint
            // by position, not by reference. So this also compares each complaint's actions.
            if (other.Complaints != Complaints) return false;

            return true;
        }

        public static bool operator ==(Category left, Category right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Category left, Category right)
        {
            return !(left == right);
        }

        #endregion
    }
}
