/*
 * Base for every named entity here: it holds an ID and a name, both settable, which default to
 * Constants.ID_UNDEFINED and an empty string.
 */
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Data.Services
{
    public class Item
    {
        int m_iID;
        string m_sName;

        public Item()
        {
            m_iID = Constants.ID_UNDEFINED;
            m_sName = string.Empty;
        }

        public Item(int ID, string Name)
        {
            m_iID = ID;
            m_sName = Name;
        }

        #region Properties
        public int ID
        {
            get { return m_iID; }
            set { m_iID = value; }
        }
        
        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        #endregion

        #region Overrides
        //
        // Summary:
        //     Returns a string that represents the current object.
        //
        // Returns:
        //     A string that represents the current object.
        public override string ToString()
        {
            // Name "Pump" with ID 12 gives "Pump (12)". Subclasses append their own parenthesised
            // details to this text.
            return Name + " (" + this.ID.ToString(CultureInfo.InvariantCulture) + ")";
        }
        #endregion
    }
}
