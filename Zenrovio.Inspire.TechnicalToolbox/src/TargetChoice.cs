/*
 * Pairs a display name with a table name for one target choice; ToString returns the display name,
 * which is what a ComboBox shows and what TargetPanel compares against the TargetChoices
 * constants.
 */
namespace Zenrovio.Inspire.TechnicalToolbox
{
    #region class TargetChoice
    public class TargetChoice
    {
        #region members
        private string m_choiceDisplayName;
        private string m_tableName;
        #endregion members

        #region Methods
        public TargetChoice(string choiceDisplayName, string tableName)
        {
            m_choiceDisplayName = choiceDisplayName;
            m_tableName = tableName;
        }

        /// <summary>
        /// Changing this return value would break the string switch in UpdateTargetDisplay, which
        /// matches on it.
        /// </summary>
        public override string ToString()
        {
            return this.m_choiceDisplayName;
        }
        #endregion methods

        #region properties
        public string TableName
        {
            get { return this.m_tableName; }
        }

        public string DisplayName
        {
            get { return this.m_choiceDisplayName; }
        }
        #endregion properties
    }
    #endregion class TargetChoice
}
