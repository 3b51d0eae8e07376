/*
 * Holds one option group's values and enforces the group's selection rules whenever one of its
 * values changes. OptionValue.Value stores the new state first and then calls
 * ProcessRulesForValueChange, so every count taken here already includes the change, and any
 * exception makes OptionValue put its old state back. The method checks single-select exclusivity
 * and the Min/Max limits, pooling the General Pots and General Switches groups of the same Side
 * through the parent OptionManager, and then hands the change to the manager's own rule
 * processing. SuppressProcessingValueChangeRules is set around the value flips this class makes
 * itself, so that those flips, which call back into the method, return at once.
 * ParentOptionManager must be set before values change, before gray-out updates and before
 * PropertyType is read for ID 223.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.ComponentModel;

namespace Zenrovio.Hia.Fitting.ProductSelection.Options
{
    /// <summary>
    /// The OptionProperty class.
    /// </summary>
    public class OptionProperty : IProperty
    {
        /// <summary>
        /// Compared against this property's ID to choose the pooled checks: the pot and switch
        /// groups share one selected count, and the other group is looked up through the parent
        /// manager for the same Side.
        /// </summary>
        private const int GeneralPotValuesGroupID = 24;
        private const int GeneralSwitchValuesGroupID = 36;
        private const int GeneralOptionsGroupID = 33;
        /// <summary>
        /// The value in the GeneralOptionsGroupID group that is selected again when a deselection
        /// leaves that group with nothing selected.
        /// </summary>
        private const int NoneGeneralOptionsValueID = 1341;

        /// <summary>
        /// Created once in the constructor and exposed as PropertyValues; the pooled checks also
        /// read the other group's copy of this field directly.
        /// </summary>
        private readonly OptionValues m_propertyValues;
        /// <summary>
        /// Write-only link, set through ParentOptionManager; used by rule processing, the pooled
        /// Min/Max lookups, UpdateValuesGrayedOutState and the PropertyType getter for ID 223.
        /// </summary>
        private OptionManager m_parentOptionManager;
        /// <summary>
        /// Stored selection type; the setter keeps it to SingleSelect or MultiSelect, and the
        /// getter ignores it when ID is 223.
        /// </summary>
        private PropertyType m_propertyType;

        /// <summary>
        /// Initializes a new instance of the OptionProperty class.
        /// </summary>
        public OptionProperty()
        {
            m_propertyValues = new OptionValues();
            // Category starts as a non-null placeholder until a caller sets it.
            Category = "(Category Missing)";
        }

        /// <summary>
        /// Gets or sets whether this option is suppressing processing of value change rules.
        /// </summary>
        internal bool SuppressProcessingValueChangeRules { get; set; }

        /// <summary>
        /// Gets or sets the minimum value.
        /// </summary>
        public int Min { get; set; }

        /// <summary>
        /// Gets or sets the maximum value.
        /// </summary>
        public int Max { get; set; }

        /// <summary>
        /// Gets or sets the side.
        /// </summary>
        public Side Side { get; set; }

        /// <summary>
        /// Gets or sets the sort order.
        /// </summary>
        public int SortOrder { get; set; }

        /// <summary>
        /// Sets the parent option manager.
        /// </summary>
        public OptionManager ParentOptionManager
        {
            set { m_parentOptionManager = value; }
        }

        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        public int ID { get; set; }

        /// <summary>
        /// Resets values selected to default.
        /// </summary>
        public void Reset()
        {
            // A required single-select group resets only its first value, in collection order,
            // that is marked default. Selecting that value clears the other selected value through
            // the single-select branch of ProcessRulesForValueChange. If no value is marked
            // default, nothing changes.
            if (Required && PropertyType == PropertyType.SingleSelect)
            {
                foreach (IPropertyValue availableOption in m_propertyValues.Values)
                {
                    if (availableOption.DefaultValue)
                    {
                        availableOption.Reset();
                        break;
                    }
                }
            }
            else
            {
                // Values whose state already equals their default trigger no rules, because
                // OptionValue.Value acts only when the new state differs from the old one.
                foreach (IPropertyValue availableOption in m_propertyValues.Values)
                {
                    availableOption.Reset();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the Option is required.
        /// </summary>
        public bool Required { get; set; }

        /// <summary>
        /// Gets the IPropertyValues associated with the OptionProperty.
        /// </summary>
        public IPropertyValues PropertyValues
        {
            get { return m_propertyValues; }
        }

        ///<summary>
        /// Gets or sets the type of selection allowed.
        ///</summary>
        public PropertyType PropertyType
        {
            // For ID 223 the type is worked out each time it is read: MultiSelect only when the
            // parent manager is set and returns value 1478 for the same Side with Value true, and
            // SingleSelect otherwise, including when no manager is set or nothing is found.
            // OptionRelationship also reads this getter, so the answer can change between calls.
            get
            {
                if (ID == 223)
                {
                    var otherValue = (OptionValue) null;
                    if (m_parentOptionManager != null)
                        otherValue = (OptionValue) m_parentOptionManager.FetchOptionValuePerID(1478, this.Side);

                    if(otherValue == null)
                        return PropertyType.SingleSelect;
                    if(otherValue.Value == false)
                        return PropertyType.SingleSelect;
                    else
                        return PropertyType.MultiSelect;
                }
                else
                    return m_propertyType;
            }
            set
            {
                // Boolean is rejected, and the previous type stays in place when the exception is
                // thrown.
                if (value != PropertyType.MultiSelect && value != PropertyType.SingleSelect)
                {
                    throw new ArgumentOutOfRangeException("PropertyType", "PropertyType can only be SingleSelect or MultiSelect for this class.");
                }
                m_propertyType = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the property.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the category of the property.
        /// </summary>
        public string Category { get; set; }

        /// <summary>
        /// Gets or sets the sort order of the Category.
        /// </summary>
        public int CategorySortOrder { get; set; }

        /// <summary>
        /// Gets or sets the tooltip text.
        /// </summary>
        public string ToolTipText { get; set; }

        /// <summary>
        /// Force the gray out status of all the values to be set to the correct state based on the set of constraints.
        /// </summary>
        public void UpdateValuesGrayedOutState()
        {
            // Passes this property to the manager, which does the work; ParentOptionManager must
            // already be set.
            m_parentOptionManager.UpdateValuesGrayedOutState(this);
        }

        /// <summary>
        /// Called after the value has changed. On a selection it enforces exclusivity and Max, then
        /// reports both the removed and the added value to the manager. On a deselection it
        /// enforces Min and Required, then reports the removed value. int.MinValue and null fill
        /// the ID and description slots of the side of the change that has no value.
        /// </summary>
        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        internal void ProcessRulesForValueChange(int valueID, string valueDescription, bool newValue)
        {
            // True only while this class flips sibling values itself; those flips re-enter here
            // through OptionValue.Value and must not run the rules a second time.
            if (SuppressProcessingValueChangeRules)
            {
                return;
            }
            if (newValue)
            {
                // A negative valueID in a single-select group undoes itself: the value just
                // selected is cleared with rules suppressed. Then the first value still selected
                // is cleared with rules running, so that deselection can still throw. No selection
                // checks or manager notification follow for the negative value.
                if (valueID < 0 && PropertyType == PropertyType.SingleSelect)
                {
                    foreach (OptionValue propertyValue in m_propertyValues.Values)
                    {
                        if (propertyValue.ID == valueID)
                        {
                            SuppressProcessingValueChangeRules = true;
                            propertyValue.Value = false;
                            SuppressProcessingValueChangeRules = false;
                            break;
                        }
                    }
                    foreach (OptionValue propertyValue in m_propertyValues.Values)
                    {
                        if (propertyValue.Value)
                        {
                            propertyValue.Value = false;
                            break;
                        }
                    }
                    return;
                }

                // Keeps the value displaced by a single-select choice so that it can be selected
                // again if the manager's processing throws.
                OptionValue previouslySelectedValue = null;
                var numSelected = 0;

                //
                //Make sure we aren't going over the Max number of Choices for a specific Property
                //
                if (PropertyType == PropertyType.SingleSelect)
                {
                    // The first selected value with a different Description is the one being
                    // replaced. It is cleared with rules suppressed so that its own deselect
                    // checks, such as the Required count of zero, do not fire halfway through the
                    // swap. Because the match is on Description, a value that shares the new
                    // value's description is not displaced.
                    foreach (OptionValue propertyValue in m_propertyValues.Values)
                    {
                        if (propertyValue.Value && propertyValue.Description != valueDescription)
                        {
                            SuppressProcessingValueChangeRules = true;
                            propertyValue.Value = false;
                            SuppressProcessingValueChangeRules = false;
                            previouslySelectedValue = propertyValue;
                            break;
                        }
                    }
                    // Pots and switches share one limit. When the switch group exists for this
                    // Side, its Max applies to the combined selected count of both groups;
                    // otherwise this group's own Max and count apply. Example: switch Max 3, with
                    // two switches and two pots selected, gives 4 > 3, so the selection throws.
                    if (ID == GeneralPotValuesGroupID)
                    {
                        var generalOptWValue = m_parentOptionManager.FetchPropertyPerOptionGroupID(GeneralSwitchValuesGroupID, Side);
                        int max;
                        numSelected = 0;
                        if (generalOptWValue == null)
                        {
                            max = Max;
                            numSelected = m_propertyValues.GetNumSelected();
                        }
                        else
                        {
                            max = generalOptWValue.Max;
                            numSelected = generalOptWValue.m_propertyValues.GetNumSelected() + m_propertyValues.GetNumSelected();
                        }
                        if (numSelected > max)
                        {
                            throw new OptionChangeCannotSelectMoreThanMaxValuesForGroupException(String.Format(CultureInfo.CurrentCulture, "You cannot select the '{0}' value from the '{1}' Option list because it requires that no more than '{2}' values to be selected at any given time.",
                                                                                                               valueDescription,
                                                                                                               Name,
                                                                                                               max));
                        }
                    }
                }
                else if (PropertyType == PropertyType.MultiSelect)
                {
                    // The switch group counts switches plus pots for the same Side but compares
                    // the total with its own Max, whether or not the pot group exists.
                    if (ID == GeneralSwitchValuesGroupID)
                    {
                        var generalPotOpt = m_parentOptionManager.FetchPropertyPerOptionGroupID(GeneralPotValuesGroupID, Side);
                        numSelected = 0;
                        if (generalPotOpt == null)
                        {
                            numSelected = m_propertyValues.GetNumSelected();
                        }
                        else
                        {
                            numSelected = generalPotOpt.m_propertyValues.GetNumSelected() + m_propertyValues.GetNumSelected();
                        }
                        if (numSelected > Max)
                        {
                            throw new OptionChangeCannotSelectMoreThanMaxValuesForGroupException(String.Format(CultureInfo.CurrentCulture, "You cannot select the '{0}' value from the '{1}' Option list because it requires that no more than '{2}' values to be selected from General Pots and General Switches at any given time.",
                                                                                                               valueDescription,
                                                                                                               Name,
                                                                                                               Max));
                        }
                    }
                    else if (ID == GeneralPotValuesGroupID)
                    {
                        // The pot group compares the pooled count with the switch group's Max when
                        // that group exists, so in both pot branches the shared limit is taken
                        // from the switch group.
                        var generalSwitchOpt = m_parentOptionManager.FetchPropertyPerOptionGroupID(GeneralSwitchValuesGroupID, Side);
                        int max;
                        numSelected = 0;
                        if (generalSwitchOpt == null)
                        {
                            max = Max;
                            numSelected = m_propertyValues.GetNumSelected();
                        }
                        else
                        {
                            max = generalSwitchOpt.Max;
                            numSelected = generalSwitchOpt.m_propertyValues.GetNumSelected() + m_propertyValues.GetNumSelected();
                        }
                        if (numSelected > max)
                        {
                            throw new OptionChangeCannotSelectMoreThanMaxValuesForGroupException(String.Format(CultureInfo.CurrentCulture, "You cannot select the '{0}' value from the '{1}' Option list because it requires that no more than '{2}' values to be selected from General Pots and General Switches at any given time.",
                                                                                                               valueDescription,
                                                                                                               Name,
                                                                                                               max));
                        }
                    }
                    else if (m_propertyValues.GetNumSelected() > Max)
                    {
                        // Any other multi-select group is limited by its own Max alone. Max
                        // defaults to 0, so a group whose Max was never set rejects every
                        // selection.
                        throw new OptionChangeCannotSelectMoreThanMaxValuesForGroupException(String.Format(CultureInfo.CurrentCulture, "You cannot select the '{0}' value from the '{1}' Option list because it requires that no more than '{2}' values to be selected at any given time.",
                                                                                                           valueDescription,
                                                                                                           Name,
                                                                                                           Max));
                    }
                }
                // When a value was displaced, the manager sees both the removed and the added
                // value. If it throws, the displaced value is selected again with rules
                // suppressed, and the rethrow lets OptionValue.Value undo the new selection as
                // well.
                if (previouslySelectedValue != null)
                {
                    try
                    {
                        m_parentOptionManager.ProcessRulesForValueChange(this, previouslySelectedValue.ID, previouslySelectedValue.Description, valueID, valueDescription);
                    }
                    catch
                    {
                        SuppressProcessingValueChangeRules = true;
                        previouslySelectedValue.Value = true;
                        SuppressProcessingValueChangeRules = false;
                        throw;
                    }
                }
                else
                {
                    // Nothing was displaced, so only the added value is reported.
                    m_parentOptionManager.ProcessRulesForValueChange(this, int.MinValue, null, valueID, valueDescription);
                }
            }
            else // !newValue
            {
                if (PropertyType == PropertyType.SingleSelect)
                {
                    // Deselecting in a single-select pot group must keep the pooled pot and switch
                    // count at or above the switch group's Min, or this group's Min when no switch
                    // group exists for this Side.
                    if (ID == GeneralPotValuesGroupID)
                    {
                        var generalSwitchOpt = m_parentOptionManager.FetchPropertyPerOptionGroupID(GeneralSwitchValuesGroupID, Side);
                        int numNeeded;
                        int numSelected = 0;
                        if (generalSwitchOpt == null)
                        {
                            numNeeded = Min;
                            numSelected = m_propertyValues.GetNumSelected();
                        }
                        else
                        {
                            numNeeded = generalSwitchOpt.Min;
                            numSelected = generalSwitchOpt.m_propertyValues.GetNumSelected() + m_propertyValues.GetNumSelected();
                        }
                        if (numSelected < numNeeded)
                        {
                            throw new OptionChangeCannotSelectLessThanMinValuesForGroupException(String.Format(CultureInfo.CurrentCulture, "You cannot unselect the '{0}' value from the '{1}' Option list because it requires that atleast '{2}' values to be selected at all times.",
                                                                                                               valueDescription,
                                                                                                               Name,
                                                                                                               numNeeded));
                        }
                    }
                    else if (Required)
                    {
                        // The count is taken after the change, so zero means the only selected
                        // value was just cleared, and the throw makes OptionValue select it again.
                        // A swap to another value never gets here, because the displaced value is
                        // cleared with rules suppressed.
                        var numSelected = 0;
                        foreach (OptionValue propertyValue in PropertyValues.Values)
                        {
                            if (propertyValue.Value)
                            {
                                numSelected++;
                            }
                        }
                        if (numSelected == 0)
                        {
                            throw new OptionChangeCannotUnselectAllValuesForRequiredGroupException(String.Format(CultureInfo.CurrentCulture, "You cannot unselect the '{0}' value from the '{1}' Option because it requires at least one value to be selected at all times.",
                                                                                                                  valueDescription,
                                                                                                                  Name));
                        }
                    }
                }
                else if (PropertyType == PropertyType.MultiSelect)
                {
                    // The multi-select switch group compares the pooled count with its own Min,
                    // even when the pot group exists.
                    if (ID == GeneralSwitchValuesGroupID)
                    {
                        var generalPotOpt = m_parentOptionManager.FetchPropertyPerOptionGroupID(GeneralPotValuesGroupID, Side);
                        int numSelected;
                        if (generalPotOpt == null)
                        {
                            numSelected = m_propertyValues.GetNumSelected();
                        }
                        else
                        {
                            numSelected = generalPotOpt.m_propertyValues.GetNumSelected() + m_propertyValues.GetNumSelected();
                        }
                        if(numSelected < Min)
                        {
                            throw new OptionChangeCannotSelectLessThanMinValuesForGroupException(String.Format(CultureInfo.CurrentCulture, "You cannot unselect the '{0}' value from the '{1}' Option list because it requires that atleast '{2}' values to be selected at all times.",
                                                                                                               valueDescription,
                                                                                                               Name,
                                                                                                               Min));
                        }
                    }
                    else if (ID == GeneralPotValuesGroupID)
                    {
                        // The multi-select pot group compares the pooled count with the switch
                        // group's Min when that group exists for this Side, and with its own Min
                        // otherwise.
                        var generalSwitchOpt = m_parentOptionManager.FetchPropertyPerOptionGroupID(GeneralSwitchValuesGroupID, Side);
                        var numNeeded = 0;
                        int numSelected;
                        if (generalSwitchOpt == null)
                        {
                            numNeeded = Min;
                            numSelected = m_propertyValues.GetNumSelected();
                        }
                        else
                        {
                            numNeeded = generalSwitchOpt.Min;
                            numSelected = generalSwitchOpt.m_propertyValues.GetNumSelected() + m_propertyValues.GetNumSelected();
                        }
                        if (numSelected < numNeeded)
                        {
                            throw new OptionChangeCannotSelectLessThanMinValuesForGroupException(String.Format(CultureInfo.CurrentCulture, "You cannot unselect the '{0}' value from the '{1}' Option list because it requires that atleast '{2}' values to be selected at all times.",
                                                                                                               valueDescription,
                                                                                                               Name,
                                                                                                               numNeeded));
                        }
                    }
                    else if (ID == GeneralOptionsGroupID)
                    {
                        // When the last selected value is cleared, value NoneGeneralOptionsValueID
                        // is selected without suppression. That runs its own selection rules
                        // before the manager hears of the original deselection. If that same value
                        // was the one being cleared, it ends up selected again.
                        if (m_propertyValues.GetNumSelected() == 0)
                        {
                            foreach (OptionValue propertyValue in PropertyValues.Values)
                            {
                                if (propertyValue.ID == NoneGeneralOptionsValueID)
                                {
                                    propertyValue.Value = true;
                                    break;
                                }
                            }
                        }
                    }
                    else if (Required && m_propertyValues.GetNumSelected() < Min)
                    {
                        // Other multi-select groups enforce Min only when Required; a group that
                        // is not required may drop below Min.
                        throw new OptionChangeCannotSelectLessThanMinValuesForGroupException(String.Format(CultureInfo.CurrentCulture, "You cannot unselect the '{0}' value from the '{1}' Option list because it requires that atleast '{2}' values to be selected at all times.",
                                                                                                           valueDescription,
                                                                                                           Name,
                                                                                                           Min));
                    }
                }

                // Every deselection that passes the checks is reported with only the removed
                // value. An exception from the manager reaches OptionValue.Value, which restores
                // the value's old state.
                m_parentOptionManager.ProcessRulesForValueChange(this, valueID, valueDescription, int.MinValue, null);
            }
        }
    }
}
