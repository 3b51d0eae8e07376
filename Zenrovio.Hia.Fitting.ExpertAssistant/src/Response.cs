using System;
using System.Reflection;

namespace Zenrovio.Hia.Fitting.ExpertAssistant
{
    /// <summary>
    /// Holds one response option to display in the solutions screen
    /// </summary>
    [Serializable]
    public class Response : IEquatable<Response>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ID">The response ID</param>
        /// <param name="sortOrder">The sort order</param>
        public Response(int ID, int sortOrder)
        {
            // ID and sort order are fixed here; text and enabled state start as null and false
            // until set.
            m_ID = ID;
            m_sortOrder = sortOrder;
        }

        /// <summary>
        /// Gets the response id
        /// </summary>
        public int ID
        {
            get { return m_ID; }
        }

        /// <summary>
        /// Gets the sort order
        /// </summary>
        internal int SortOrder
        {
            // Internal so that Responses can sort and copy by it without callers outside the
            // assembly seeing it.
            get { return m_sortOrder; }
        }

        /// <summary>
        /// Gets or sets the text
        /// </summary>
        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        /// <summary>
        /// Returns if the response is enabled
        /// </summary>
        public bool Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        /********* Override Methods *************/
        /// <summary>
        /// Returns HashCode for this response.  If the same text is used, they are considered to be the same
        /// </summary>
        /// <returns>The HashCode</returns>
        public override int GetHashCode()
        {
            // The hash uses only Text, to match Equals; a null Text hashes to 0. Changing Text
            // while the response sits in a hashed set loses it there.
            return Text == null ? 0 : Text.GetHashCode();
        }

        /// <summary>
        /// Is the object equal to another
        /// </summary>
        /// <param name="other">The other obect to compare</param>
        /// <returns></returns>
        public override bool Equals(object other)
        {
            return Equals(other as Response);
        }

        /// <summary>
        /// Are the objects equal
        /// </summary>
        /// <param name="other">The reponse to compare</param>
        /// <returns>True if the objects are considered to be equal</returns>
        public bool Equals(Response other)
        {
            if (ReferenceEquals(other, null))
            {
                return false;
            }
            if (ReferenceEquals(other, this))
            {
                return true;
            }

            // An instance of a derived type never equals a plain Response, even with the same
            // text.
            if (other.GetType() != GetType())
            {
                return false;
            }

            // Only Text decides equality: ID, sort order and enabled state are ignored, so two
            // responses with different IDs and the same text are equal, and two with null text are
            // equal.
            if (other.Text != Text)
            {
                return false;
            }

            return true;
        }

        /********** Operator Methods ***********/
        /// <summary>
        /// Indicates if two responses are the same
        /// </summary>
        /// <param name="left">The response to compare</param>
        /// <param name="right">The response to compare</param>
        /// <returns>True if the items are equal</returns>
        public static bool operator ==(Response left, Response right)
        {
            // object.Equals handles null on either side before calling the overridden Equals, so
            // comparing with null never throws.
            return object.Equals(left, right);
        }

        /// <summary>
        /// Indicates if the resposnes are not equal
        /// </summary>
        /// <param name="left">The response to compare</param>
        /// <param name="right">The response to compare</param>
        /// <returns>True if the item is not equal</returns>
        public static bool operator !=(Response left, Response right)
        {
            return !(left == right);
        }

        /*************************/
        /* Private data members  */
        /*************************/

        [Obfuscation(Exclude = true)]
        private bool m_enabled;
        [Obfuscation(Exclude = true)]
        private int m_ID;
        [Obfuscation(Exclude = true)]
        private int m_sortOrder;
        [Obfuscation(Exclude = true)]
        private string m_text;
    }
}
