using System.Diagnostics.CodeAnalysis;

using System.Globalization;

namespace Zenrovio.Hia.Fitting.ProductSelection.Options
{
    /// <summary>
    /// This class follows Item Dependencies
    /// </summary>
    class OptionRelationship
    {
        /// <summary>
        /// Start and end IDs are option value IDs, as read from OptionID1 and OptionID2 in the
        /// catalog data.
        /// </summary>
        readonly int m_optionIdEnd;
        readonly int m_optionIdStart;
        readonly OptionRelationshipType m_optionRelationshipType;
        readonly OptionProperty m_parentPropertyEnd;
        readonly OptionProperty m_parentPropertyStart;

        /// <summary>
        /// Initializes a new instance of the OptionRelationship class.
        /// </summary>
        /// <param name="optionRelationshipType"><see cref="OptionRelationshipType" />.</param>
        /// <param name="optionIdStart">The start Option ID.</param>
        /// <param name="optionIdEnd">The end Option ID.</param>
        /// <param name="parentPropertyStart">Reference to the Option class at the Start ID.</param>
        /// <param name="parentPropertyEnd">Reference to the Option class at the End ID.</param>
        public OptionRelationship(OptionRelationshipType optionRelationshipType, int optionIdStart, int optionIdEnd,
            OptionProperty parentPropertyStart, OptionProperty parentPropertyEnd)
        {
            this.m_optionRelationshipType = optionRelationshipType;
            this.m_optionIdStart = optionIdStart;
            this.m_optionIdEnd = optionIdEnd;
            this.m_parentPropertyStart = parentPropertyStart;
            this.m_parentPropertyEnd = parentPropertyEnd;
        }

        /// <summary>
        /// Gets the OptionRelationshipType.
        /// </summary>
        public OptionRelationshipType OptionRelationshipType
        {
            get
            {
                return this.m_optionRelationshipType;
            }
        }

        /// <summary>
        /// Gets the start Option ID.
        /// </summary>
        public int OptionIDStart
        {
            get
            {
                return this.m_optionIdStart;
            }
        }

        /// <summary>
        /// Gets the end Option ID.
        /// </summary>
        public int OptionIDEnd
        {
            get
            {
                return this.m_optionIdEnd;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the start value type is Multi-Select.
        /// </summary>
        public bool MultiSelectStart
        {
            get
            {
                // A null parent property counts as not multi-select. This happens when the value
                // ID was not found in the supplied option values.
                return this.m_parentPropertyStart != null
                       && this.m_parentPropertyStart.PropertyType == ComponentModel.PropertyType.MultiSelect;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the end value type is Multi-Select.
        /// </summary>
        public bool MultiSelectEnd
        {
            get
            {
                return this.m_parentPropertyEnd != null
                       && this.m_parentPropertyEnd.PropertyType == ComponentModel.PropertyType.MultiSelect;
            }
        }

        /// <summary>
        /// Returns a string representation of the option relationship.
        /// </summary>
        public override string ToString()
        {
            // The result reads as start, type, end, for example "12 RequiredFor 40".
            return this.m_optionIdStart.ToString(CultureInfo.CurrentCulture) + " " + this.m_optionRelationshipType + " " + this.m_optionIdEnd.ToString(CultureInfo.CurrentCulture);
        }
    }
}
