using System;
using System.Collections.Generic;
using InspireStringEnums;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Start = Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// HIA instrument specific PowerOn adjustment.
    /// </summary>
    public class HIAPowerOnAdjustment : HIAInstrumentAdjustmentBase, ICrosBiCrosAdjustment
    {
        #region constructor
        /// <summary>
        /// Creates a new PowerOnAdjustment.
        /// </summary>
        public HIAPowerOnAdjustment()
        {
            m_name = AudiologyAdjustmentType.PowerOn.ToString();
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.HIAPowerOnAdjustmentToolTip);

            // HIA Undo text
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.PowerUndoText); // Power
        }
        #endregion

        #region public methods
        /// <summary>
        /// Gets the type of this adjustment.
        /// </summary>
        public override AdjustmentType AdjustmentType
        {
            get
            {
                return AdjustmentType.HardwareAdjustment;
            }
        }

        /// <summary>
        /// Called after the instrument has been set.
        /// Used to initialize the adjustment based 
        /// on the values in the instrument.
        /// </summary>
        protected override void OnParentSet()
        {
            // Taper and tooltips are set up here. EnabledStates has three entries, one per taper
            // position, in the same order as the tooltip list: off, on, memory switch.
            HIAInstrument hia = (HIAInstrument)this.m_parentInstrument;
            m_taper = hia.TaperLookup.GetAdjustmentTaper(m_name);

            // An NFMI receiver may keep only position 0. The whole adjustment is also disabled, so
            // the user cannot change it at all.
            if (hia.IsNFMIReceiver())
            {
                m_taper.EnabledStates = new bool[] { true, false, false };
                SetEnabled(false);
            }

            // This check runs even after the NFMI branch. Both branches write the same array, so
            // whichever runs last decides the enabled states.
            bool useAllTaperValues = ShouldUseAllTaperValues(hia);

            if (!useAllTaperValues)
            {
                m_taper.EnabledStates = new bool[] { true, false, false };
            }

            LoadToolTips();
        }

        /// <summary>
        /// Returns true if the all taper values for the Cricket Power
        /// adjustment should be used.
        /// </summary>
        /// <param name="hia"></param>
        /// <returns></returns>
        private bool ShouldUseAllTaperValues(IAudiologyInstrument hia)
        {
            // ShouldUseAllTaperValues returns false when only position 0 should be offered. It
            // returns true for any product that is not Cricket and reports a real firmware
            // version.
            System.Version version = hia.GetFirmwareVersion();

            // Version(0,0) and Version(0,0,0) are not equal because the build part is -1 in one
            // and 0 in the other. Both are checked so that either form counts as "no version
            // reported".
            System.Version version0 = new System.Version(0, 0, 0);
            System.Version version00 = new System.Version(0, 0);

            if (version == version0 || version == version00)
            {
                FirmwareConfig config = ((HiaFirmwareConfiguration)m_parentInstrument.FirmwareConfig).FirmwareConfig;
                // With no version reported, the firmware definition version decides instead. All
                // positions are allowed when the definition is at or above this value.
                return config.CompareFWDefVersion(FWDefVersion.FWDefVersionOrela_1_6_0) >= 0;
            }
            else if (hia.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Cricket)
            {
                // The comparison is strict, so a Cricket reporting exactly 1.15.0 is still
                // restricted to position 0.
                System.Version version1 = new System.Version(1, 15, 0);
                return version > version1;
            }

            return true;
        }

        /// <summary>
        /// Fills up the tool tip list.
        /// </summary>
        protected virtual void LoadToolTips()
        {
            // The list index must match the taper position and EnabledStates index, so keep this
            // order.
            List<String> toolTipList = new List<String>() {
                AudiologyTranslator.GetString(AudiologyStringKeys.HIAControlTypeToolTipTextOff),
                AudiologyTranslator.GetString(AudiologyStringKeys.HIAControlTypeToolTipTextOn),
                AudiologyTranslator.GetString(AudiologyStringKeys.HIAControlTypeToolTipTextMemorySwitch)
            };

            m_ToolTipList = toolTipList.ToArray();
        }

        /// <summary>
        /// Synchronizes this PowerOn adjustment's position with
        /// the parent instrument's parameters
        /// </summary>
        /// <param name="trusted">
        /// True if the Adjustment's value is considered to be the most trustworthy value.
        /// If the Adjustments value differs from the instrument parameter's values, the
        /// instruments parameters will be changed to match this adjustment's value. 
        /// False if the instrument's parameter values are considered to be the most trustworthy value.
        /// If the Adjustments value differs from the instrument parameter's values, this adjustment's
        /// value will be changed to match the instruments parameter values.
        /// </param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hia = (HIAInstrument)this.ParentInstrument;

            double currentValue = this.Value;

            // The power-on setting is read from the Type1 memory only.
            double powerOn = hia.GetParamValue(MemoryTypeID.Type1, ParamIdentifier.POWER_ON_OFF_CONTROL);

            int currentPosition = this.Position;

            // The raw parameter is snapped to the closest taper position, so a value between taper
            // points still maps to a position.
            int newPosition = this.Taper.FindNearestPositionForValue(powerOn);

            // The adjustment never moves onto a disabled state. It stays where it is instead, even
            // if the firmware holds that value.
            if (!this.Taper.EnabledStates[newPosition])
            {
                newPosition = currentPosition;
            }

            // Same position, untrusted, and the raw value is not the taper value: rewrite the
            // parameter with the taper value so the firmware matches the adjustment exactly. When
            // trusted, nothing is done.
            if (currentPosition == newPosition)
            {
                if (!trusted)
                {
                    if (currentValue != powerOn)
                    {
                        // This will trigger the audit trail and ... set the parameter.
                        this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(currentPosition, newPosition, newPosition));
                    }
                }
            }
            else
            {
                // Trusted: the position follows the parameter without writing parameters back. The
                // performance label is updated by hand because this path does not update it.
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    CalculateAndSetPerformanceString(newPosition);
                }
                else
                {
                    // Untrusted: the normal path, which also writes the parameter through
                    // OnSetPositionInternally.
                    this.SetPositionInternally(newPosition);
                }
            }
        }

        /// <summary>
        /// Changes the parameter and performance string.
        /// </summary>
        /// <param name="e">An attempted position change event.</param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // An internal change touches only this adjustment's own parameter and label, never
            // dependants.
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// Changes the stuff that depends on this adjustment, including
        /// other adjustments, memories, ... 
        /// </summary>
        /// <param name="e">An attempted position change event.</param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// Only the Cricket CROS and BiCROS device types are reported as supported.
        /// </summary>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes { get { return new CrosBiCrosDeviceType[] { CrosBiCrosDeviceType.CricketBiCros, CrosBiCrosDeviceType.CricketCros }; } }
        #endregion

        #region private methods
        /// <summary>
        /// Changes the parameter and performance string when any logic in
        /// OnSetPositionInternallyis executed. 
        /// </summary>
        /// <param name="e">An attempted position change event.</param>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hia = (HIAInstrument)this.ParentInstrument;

            // Check if the new position is enabled. If not, revert back to the
            // current position so no parameters get chagned, and don't change
            // the value string position.
            if (!(this.Taper.EnabledStates[e.NewPosition]))
            {
                // Resetting NewPosition tells the caller that no move took place. Returning early
                // leaves both parameter and label unchanged.
                e.NewPosition = e.OldPosition;
                return;
            }

            // The exact taper value for the position is written, not the value read earlier, so
            // the parameter always lands on a taper point.
            hia.SetParamValue(MemoryTypeID.Type1, ParamIdentifier.POWER_ON_OFF_CONTROL, ((List<double>)this.Taper)[e.NewPosition]);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Changes this adjustments dependants.
        /// </summary>
        /// <param name="e">An attempted position change event.</param>
        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {

        }

        /// <summary>
        /// Calculates the performance string, and assigns it
        /// to this adjustment's performance string value.
        /// </summary>
        /// <param name="position">The adjustment position to
        /// get the performance string for.</param>
        private void CalculateAndSetPerformanceString(int position)
        {
            // The label list is built once, on first use, from the current taper. The position
            // must be a valid index into it.
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)this.m_parentInstrument).TaperLookup.FillPerformanceStringList(this.Name, this.Taper);
                m_performanceListFilled = true;
            }

            SetPerformanceString(m_performanceStringList[position]);
        }
        #endregion
    }
}
