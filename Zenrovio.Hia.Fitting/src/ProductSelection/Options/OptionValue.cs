using System.Diagnostics.CodeAnalysis;

using System.Drawing;

namespace Zenrovio.Hia.Fitting.ProductSelection.Options
{
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Reflection;

    using Zenrovio.Hia.Fitting.ComponentModel;

    /// <summary>
    /// The OptionValue class.
    /// </summary>
    public class OptionValue : IPropertyValue
    {
        private bool m_defaultValue;
        private bool m_isResetting;
        private bool m_value;

        /// <summary>
        /// Initializes a new instance of the OptionValue class.
        /// </summary>
        public OptionValue()
        {
            Abbreviation = string.Empty;
            Description = string.Empty;
            DescriptionWithoutAbbreviation = string.Empty;
            GroupName = string.Empty;
            ToolTipText = string.Empty;
        }

        /// <summary>
        /// Gets or sets the value description without an abbreviation.
        /// </summary>
        public string DescriptionWithoutAbbreviation { get; set; }

        /// <summary>
        /// Gets or sets the group name.
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// Used to override the value of the IPropertyValue.
        /// </summary>
        internal bool ValueOverRide
        {
            set
            {
                m_value = value;
            }
        }

        /// <summary>
        /// Gets or sets the reporting grouping bitmask.
        /// </summary>
        public int ReportGroupingBitmask { get; set; }

        /// <summary>
        /// Used to override whether this value is set as the default Value of a Option Property.
        /// </summary>
        internal bool DefaultValueOverRide
        {
            set
            {
                m_defaultValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the sort order for the OptionValue.
        /// </summary>
        public int SortOrder { get; set; }

        /// <summary>
        /// Gets or sets the parent OptionProperty.
        /// </summary>
        public OptionProperty ParentOptionProperty { get; set; }

        /// <summary>
        /// Gets or sets an Image associated with the value.
        /// </summary>
        public Image OptionImage { get; set; }

        /// <summary>
        /// Gets or sets a Color associated with the value.
        /// </summary>
        public Color OptionColor { get; set; }

        /// <summary>
        /// Gets or sets whether Upgrading Allowed.
        /// </summary>
        public bool UpgradeAllowed { get; set; }

        /// <summary>
        /// Gets or sets the description of the value.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the tooltip text.
        /// </summary>
        public string ToolTipText { get; set; }

        /// <summary>
        /// Gets or sets whether the value is selected.
        /// </summary>
        public bool Value
        {
            get
            {
                return m_value;
            }
            set
            {
                // Assigning the same state is a no-op, so it never runs the rules.
                if (m_value != value)
                {
                    // Values without a parent, such as those being loaded, also take the assigned
                    // state as their default.
                    if (ParentOptionProperty == null)
                    {
                        m_value = value;
                        m_defaultValue = value;
                        return;
                    }

                    var oldValue = m_value;
                    // The new state is stored before the rules run, because the rule checks count
                    // selections including this value.
                    m_value = value;
                    try
                    {
                        //Update the selected value on the IProperty Interface if the Value is being set to true
                        ParentOptionProperty.ProcessRulesForValueChange(ID, Description, value);
                    }
                    catch (OptionChangeException)
                    {
                        // During Reset, an option-rule rejection keeps the new state and is
                        // swallowed, so defaults are always restored. Outside Reset, the old state
                        // is restored and the exception is rethrown.
                        if (m_isResetting == false)
                        {
                            m_value = oldValue;
                            throw;
                        }
                    }
                    catch
                    {
                        // Any other exception always restores the old state and ends the resetting
                        // mode before it is rethrown.
                        m_value = oldValue;
                        // Just in case reset threw the exception and a subclass of
                        // the ProcessRule overload caught that exception and handled it
                        // and just wants to reset the value back to false.
                        if (m_isResetting)
                        {
                            m_isResetting = false;
                        }
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        [SuppressMessage("AIT.ReservedWords", "RW1006:ChooseANonReservedWordThatSupportsLonghandProgramming", MessageId = "ID")]
        [Obfuscation(Exclude = true)]
        public int ID { get; set; }

        /// <summary>
        /// Resets the value back to the Default.
        /// </summary>
        public void Reset()
        {
            // This flag makes the Value setter tolerate OptionChangeException while the default is
            // restored.
            m_isResetting = true;
            Value = m_defaultValue;
            m_isResetting = false;
        }

        /// <summary>
        /// Gets whether the value is set as default for a particular Option Property.
        /// </summary>
        public bool DefaultValue
        {
            get { return m_defaultValue; }
        }

        /// <summary>
        /// Gets or sets whether the value is grayed out.
        /// </summary>
        public bool GrayedOut { get; set; }

        /// <summary>
        /// Gets or sets the abbreviation for the description.
        /// </summary>
        public string Abbreviation { get; set; }

        /// <summary>
        /// Returns a description of the OptionValue
        /// </summary>
        public override string ToString()
        {
            return DescriptionWithoutAbbreviation;
        }
    }
}
