/*
 * Maps the CROS/BiCROS mode setting of one hearing-aid memory onto the Hz_CrosMode firmware
 * parameter for that memory. Every position change writes the taper value for the new position and
 * refreshes the displayed performance string. Changes made from outside the adjustment also
 * recalculate the Swap and Cros indicators and the balance control, and push the new mode to each
 * dependent adjustment in the same memory. A memory-environment handler forces the mode to
 * position 0 and disables it for telephone, UniversalStream and Mpo environments.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using MemoryEnvironment = Zenrovio.Hia.Audiology.MemoryEnvironment;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory
{
    /// <summary>
    /// Implements ICrosBiCrosAdjustment, so the list of supported device types at the end of the
    /// class is part of its public contract.
    /// </summary>
    public class HIACrosBiCrosAdjustment : HIAMemoryAdjustmentBase, ICrosBiCrosAdjustment
    {
        public HIACrosBiCrosAdjustment()
        {
            m_name = TaperName.CrosBiCrosMode;
            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.CrosBiCrosModeTooltipMessageId);
            m_undoText = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.CrosBiCrosModeTooltipMessageId);
            m_undoTextType = UndoTextType.NoActionText;
        }
        
	    protected override void OnParentSet()
        {
            // The taper is looked up by m_name, so the constructor must set the name before the
            // parent is assigned.
            m_taper = ((HIAInstrument) m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            ParentMemory.MemoryEnvironmentPartiallyChanged += Memory_MemoryEnvironmentPartiallyChanged;
        }

        private void Memory_MemoryEnvironmentPartiallyChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            // True for any telephone environment, UniversalStream or Mpo; in all other
            // environments the adjustment is re-enabled.
            bool isTelephoneEnabledAndUnDisabled = newEnvironment.IsAnyTypeOfTelephone() || newEnvironment == MemoryEnvironment.UniversalStream || newEnvironment == MemoryEnvironment.Mpo;
           
            if (isTelephoneEnabledAndUnDisabled)
            {
                // Resets the mode before disabling, so the adjustment does not stay disabled on a
                // non-zero mode.
                Position = 0;
            }
            
            SetEnabled(!isTelephoneEnabledAndUnDisabled);
        }

        public override AdjustmentType AdjustmentType
        {
            get
            {
                // this is here just in case it's actually implemented (as an adjustment)
                return AdjustmentType.AudiologyAdjustment;
            }
        }

        /// <summary>
        /// This function is called internally to set the position of the adjustment.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Internal sets only write this adjustment's own parameter, so syncs do not cascade
            // into indicators or other adjustments.
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// This function is called externally to set the position of the adjustment.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            // Runs after the parameter write, so dependents read the already updated Position when
            // it is cast to a CrosBiCrosMode.
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hiaInst = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID memoryTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);

            double oldCurrentValue = Value;
            int oldPosition = Position;
            double instrumentValue = hiaInst.GetParamValue(memoryTypeID, ParamIdentifier.Hz_CrosMode);
            // Snaps the firmware value to the closest taper position; the value may not exist
            // exactly in the taper.
            int newPosition = Taper.FindNearestPositionForValue(instrumentValue);

            // For an untrusted sync the parameters are rewritten from the nearest taper position
            // first; a trusted sync leaves them untouched.
            if (!trusted)
            {
                // An untrusted sync rewrites Hz_CrosMode with the taper value at the snapped
                // position before the position bookkeeping below.
                OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
            }

            if (oldPosition == newPosition)
            {
                // Same position but a different raw value means the instrument held an off-taper
                // value, so the parameter is rewritten again.
                if (!trusted && oldCurrentValue != instrumentValue)
                {
                    // trick function into calling the set function, since what got put into the instrument doesn't
                    // exist in the taper, and this wasn't part of a memory load, the adjustment needs to be slammed
                    // with what the instrument has for it so it looks to the world as though it's syncd just right
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                }
            }
            else if (trusted)
            {
                // A trusted sync moves the position without touching the firmware parameter.
                SetPositionInternallyWithoutParameterChanges(newPosition);
            }
            else
            {
                base.SetPositionInternally(newPosition);
            }

            // Runs on every branch, so the text follows newPosition even when the position did not
            // change.
            CalculateAndSetPerformanceString(newPosition);
        }

        protected void CalculateAndSetPerformanceString(int position)
        {
            // The string list is built from the taper once and cached; later calls only index into
            // it, so position must lie within the taper's range.
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument) m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }

            SetPerformanceString(m_performanceStringList[position]);
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hiaInst = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID memoryTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);

            // The taper maps the position index to the raw parameter value that is written to this
            // memory's firmware block.
            double value = m_taper[e.NewPosition];
            hiaInst.SetParamValue(memoryTypeID, ParamIdentifier.Hz_CrosMode, value);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            IAudiologyInstrument instrument = ParentMemory.ParentInstrument;
            IndicatorManager indicatorManager = instrument.IndicatorMgr;
            // The pediatric group is read once and passed to both indicator recalculations.
            PediatricGroup pediatricGroup = (instrument.FittingMDA as IFittingMdaV1).PediatricGroup;
            // SWAP and CROS indicators
            if (indicatorManager.Indicators.ContainsKey(IndicatorID.Swap))
            {
                (indicatorManager.Indicators[IndicatorID.Swap] as IndicatorBase).CalculateAvailableStateAndEnabledPosition(pediatricGroup);
            }

            if (indicatorManager.Indicators.ContainsKey(IndicatorID.Cros))
            {
                (indicatorManager.Indicators[IndicatorID.Cros] as IndicatorBase).CalculateAvailableStateAndEnabledPosition(pediatricGroup);
            }
           
            // The `as` cast yields null when the entry is not an HIABalanceControlAdjustment,
            // which the check below skips.
            HIABalanceControlAdjustment balCtrlAdjustment = instrument.Adjustments[TaperName.BalanceControl] as HIABalanceControlAdjustment;

            if (balCtrlAdjustment != null)
            {
                balCtrlAdjustment.CalculateEnabledPosition();
            }

            // Only adjustments in this memory that implement the dependent interface are notified;
            // other memories are left unchanged.
            foreach (ICrosBiCrosModeDependentAdjustment crosBiCrosModeDependentAdjustment in ParentMemory.Adjustments.Values.Where(adj => adj is ICrosBiCrosModeDependentAdjustment))
            {
                // The integer Position is passed directly as the mode, so each taper index matches
                // a CrosBiCrosMode value.
                crosBiCrosModeDependentAdjustment?.SetStateBasedOnCrosBiCrosMode((CrosBiCrosMode)Position);
            }
        }

        /// <summary>
        /// Reports Cros and Bicros as the device types this adjustment supports.
        /// </summary>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes => new[] { CrosBiCrosDeviceType.Cros, CrosBiCrosDeviceType.Bicros };

    }
}
