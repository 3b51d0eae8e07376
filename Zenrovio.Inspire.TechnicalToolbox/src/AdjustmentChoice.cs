/*
 * Pairs a display name with a table name. ToString returns the display name, so list controls that
 * show items through ToString display that name.
 */
namespace Zenrovio.Inspire.TechnicalToolbox
{
    public class AdjustmentChoice
    {
        private string m_choiceDisplayName;
        private string m_tableName;

        public AdjustmentChoice(string choiceDisplayName, string tableName)
        {
            m_choiceDisplayName = choiceDisplayName;
            m_tableName = tableName;
        }

        public override string ToString()
        {
            return (m_choiceDisplayName);
        }

        public string TableName
        {
            get { return m_tableName; }
        }

        public string DisplayName
        {
            get { return m_choiceDisplayName; }
        }
    }
}
