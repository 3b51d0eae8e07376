/*
 * Represents a part as an ID-and-name item tied to its part type; the parameterless constructor
 * leaves that type null.
 */
namespace Zenrovio.Hia.Engineering.Data.Services
{
    public class DSPart : Item
    {
        private DSPartType m_oType;

        public DSPart()
        {
            m_oType = null;
        }

        public DSPart(int ID, string Name, DSPartType type) :
            base(ID, Name)
        {
            m_oType = type;
        }

        public DSPartType PartType
        {
            get { return m_oType; }
        }

        #region Overrides
        public override string ToString()
        {
            // Requires a part type. For example, part "Seal" with ID 7 of type "Metal" with ID 2
            // gives "Seal (7)(Metal (2))".
            return base.ToString() + "(" + this.PartType.ToString() + ")";
        }
        #endregion
    }
}
