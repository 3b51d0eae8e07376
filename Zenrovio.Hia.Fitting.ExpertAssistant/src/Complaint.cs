/*
 * One complaint with its actions, text, audio file name and tooltip, plus IDs fixed at
 * construction. It keeps a first-action instance ID, which ResetFirstActionInstanceID moves to a
 * still-present action after the list changes. CompareTo orders complaints by text, which
 * Complaints.Sort relies on. Equality compares text plus the whole actions list.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Zenrovio.Hia.Fitting.ExpertAssistant
{
    [Serializable]
    public class Complaint: IComparable, IEquatable<Complaint>
    {
        [Obfuscation(Exclude = true)]
        private Actions m_actions;

        [Obfuscation(Exclude = true)]
        private string m_audioFileName;

        [Obfuscation(Exclude = true)]
        private int m_complaintStartID;

        [Obfuscation(Exclude = true)]
        private int m_firstActionInstanceID;
        [Obfuscation(Exclude = true)]
        private int m_ID;

        [Obfuscation(Exclude = true)]
        private string m_text;

        [Obfuscation(Exclude = true)]
        private string m_tooltipText;

        public Complaint(int ID, int complaintStartID, int firstActionInstanceID)
        {
            m_ID = ID;
            m_complaintStartID = complaintStartID;
            m_firstActionInstanceID = firstActionInstanceID;
            // Starts empty; actions are added through the Actions property.
            m_actions = new Actions();
        }

        public int ID
        {
            get { return m_ID; }
        }

        internal int ComplaintStartID
        {
            get { return m_complaintStartID; }
        }

        internal int FirstActionInstanceID
        {
            get { return m_firstActionInstanceID; }
        }

        public void ResetFirstActionInstanceID()
        {
            // If the stored first instance ID still belongs to one of the actions, nothing
            // changes. Otherwise it takes the instance ID of the action at position 0, or 0 if the
            // list is empty. With instance IDs 7 then 5 and a stored 3, the result is 7: the
            // list's first action, not the smallest ID.
            var actionInstanceIDs = m_actions.Cast<Action>().Select(x => x.ActionInstanceID);
            if (!actionInstanceIDs.Contains(m_firstActionInstanceID))
            {
                m_firstActionInstanceID = (m_actions.Count > 0) ? m_actions[0].ActionInstanceID : 0;
            }
        }

        public string Text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public string AudioFileName
        {
            get { return m_audioFileName; }
            set { m_audioFileName = value; }
        }

        public string TooltipText
        {
            get { return m_tooltipText; }
            set { m_tooltipText = value; }
        }

        public Actions Actions
        {
            get { return m_actions; }
        }

        public int CompareTo(object obj)
        {
            // Throws InvalidCastException for anything that is not a Complaint. string.Compare is
            // culture-sensitive and puts a null text before any non-null one.
            var c = (Complaint) obj;
            return string.Compare(m_text, c.m_text);
        }

        public override string ToString()
        {
            return Text;
        }
        
        #region Equality

        public override int GetHashCode()
        {
            return Text.GetHashCode();
        }

        public override bool Equals(object other)
        {
            return Equals(other as Complaint);
        }

        public bool Equals(Complaint other)
        {
            if (other == null) return false;

            if (ReferenceEquals(other, this)) return true;

            if (other.GetType() != GetType()) return false;

            if (other.Text != Text) return false;
            // The Actions != operator compares the two lists element by element, so complaints
            // with the same text but different actions are unequal.
            if (other.Actions != Actions) return false;

            return true;
        }

        public static bool operator ==(Complaint left, Complaint right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Complaint left, Complaint right)
        {
            return !(left == right);
        }

        #endregion
    }
}
