/*
 * Holds one action under a complaint: IDs and a sort order fixed at construction, plus editable
 * text, tooltip and a link back to the owning complaint. Equality and hashing go by the action's
 * text and its parent complaint's text, not by the IDs. So two separately built actions with the
 * same wording under same-named complaints compare equal.
 */
using System;
using System.Reflection;

namespace Zenrovio.Hia.Fitting.ExpertAssistant
{
    [Serializable]
    public class Action: IEquatable<Action>
    {
        [Obfuscation(Exclude = true)]
        private int m_actionInstanceID;
        [Obfuscation(Exclude = true)]
        private int m_ID;
        [Obfuscation(Exclude = true)]
        private Complaint m_parentComplaint;
        [Obfuscation(Exclude = true)]
        private int m_sortOrder;
        [Obfuscation(Exclude = true)]
        private string m_text;
        [Obfuscation(Exclude = true)]
        private string m_tooltipText;

        /// <summary>
        /// The ID, instance ID and sort order are assigned only here. Afterwards only the text,
        /// tooltip and parent can change.
        /// </summary>
        public Action(int ID, int actionInstanceID, int sortOrder)
        {
            m_ID = ID;
            m_actionInstanceID = actionInstanceID;
            m_sortOrder = sortOrder;
        }

        public int ID
        {
            get { return m_ID; }
        }

        internal int ActionInstanceID
        {
            get { return m_actionInstanceID; }
        }

        internal int SortOrder
        {
            get { return m_sortOrder; }
        }

        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public string TooltipText
        {
            get { return m_tooltipText; }
            set { m_tooltipText = value; }
        }

        public Complaint ParentComplaint
        {
            get { return m_parentComplaint; }
            set { m_parentComplaint = value; }
        }
        public override string ToString()
        {
            return Text;
        }

        #region Equality

        /// <summary>
        /// Hashes only Text, which agrees with Equals because equal actions share Text. Text must
        /// be set first, or this call throws on null.
        /// </summary>
        public override int GetHashCode()
        {
            return Text.GetHashCode();
        }

        public override bool Equals(object other)
        {
            return Equals(other as Action);
        }

        public bool Equals(Action other)
        {
            // This check runs through the overloaded operator, which calls static object.Equals.
            // For a non-null other, that call returns false without coming back here.
            if (other == null) return false;

            if (ReferenceEquals(other, this)) return true;

            if (other.GetType() != GetType()) return false;

            if (other.Text != Text) return false;
            // Both actions need a ParentComplaint, because its Text is read without a null check.
            if (other.ParentComplaint.Text != ParentComplaint.Text) return false;

            return true;
        }

        public static bool operator ==(Action left, Action right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Action left, Action right)
        {
            return !(left == right);
        }

        #endregion
    }
}
