using System;
using System.Reflection;

namespace Zenrovio.Hia.Fitting.ExpertAssistant
{
    /// <summary>
    /// Presents a history item that was either stikethrough or bold
    /// </summary>
    [Serializable()]
    public class HistoryListItem
    {
        /// <summary>
        /// Constructs the item
        /// </summary>
        /// <param name="text">The text to display</param>
        /// <param name="strikeThrough">Are the items strike throught</param>
        /// <param name="sidesAppliedTo">What sides does it show on</param>
        public HistoryListItem(string text, bool strikeThrough, Audiology.Side sidesAppliedTo)
        {
            // Items built without an action id get -1, so readers can tell them from items tied to
            // a response action.
            m_text = text;
            m_strikeThrough = strikeThrough;
            m_sidesAppliedTo = sidesAppliedTo;
            m_bold = false;
            m_actionID = -1;
        }

        /// <summary>
        /// Constructs the item
        /// </summary>
        /// <param name="text">The text to display</param>
        /// <param name="actionID">The integer value of the response action taken to produce this solution</param>
        /// <param name="strikeThrough">Are the items strike thought</param>
        /// <param name="sidesAppliedTo">What sides does it show on</param>
        public HistoryListItem(string text, int actionID, bool strikeThrough, Audiology.Side sidesAppliedTo)
        {
            m_text = text;
            m_strikeThrough = strikeThrough;
            m_sidesAppliedTo = sidesAppliedTo;
            m_bold = false;
            m_actionID = actionID;
        }

        /// <summary>
        /// Gets the text
        /// </summary>
        public string Text
        {
            // Text is fixed at construction; only strikethrough, bold and the sides can change
            // afterwards.
            get { return m_text; }
        }

        /// <summary>
        /// Gets the response actionID
        /// </summary>
        public int ActionID
        {
            get { return m_actionID; }
        }

        /// <summary>
        /// Gets or sets strikethrough
        /// </summary>
        public bool StrikeThrough
        {
            get { return m_strikeThrough; }
            set { m_strikeThrough = value; }
        }

        /// <summary>
        /// Gets the sides applied to
        /// </summary>
        public Audiology.Side SidesAppliedTo
        {
            get { return m_sidesAppliedTo; }
        }

        /// <summary>
        /// Gets or sets if item is bold
        /// </summary>
        public bool Bold
        {
            get { return m_bold; }
            set { m_bold = value; }
        }

        /// <summary>
        /// Overrides the ToString() method
        /// </summary>
        /// <returns>Text for this item</returns>
        public override string ToString()
        {
            return m_text;
        }

        /// <summary>
        /// Sets the sides that this item applies to
        /// </summary>
        /// <param name="sidesAppliedTo">The sides to apply to</param>
        public void SetSidesAppliedTo(Audiology.Side sidesAppliedTo)
        {
            // This is the only way to change the sides after construction; the SidesAppliedTo
            // property is read-only.
            m_sidesAppliedTo = sidesAppliedTo;
        }
 
        /*************************/
        /* Private data members  */
        /*************************/

        [Obfuscation(Exclude = true)]
        private bool m_bold;
        /// <summary>
        /// These fields are serialized by name, so renaming any of them breaks reading data that
        /// was saved earlier.
        /// </summary>
        [Obfuscation(Exclude = true)]
        private Audiology.Side m_sidesAppliedTo;
        [Obfuscation(Exclude = true)]
        private bool m_strikeThrough;
        [Obfuscation(Exclude = true)]
        private string m_text;
        [Obfuscation(Exclude = true)]
        private int m_actionID;
    }
}
