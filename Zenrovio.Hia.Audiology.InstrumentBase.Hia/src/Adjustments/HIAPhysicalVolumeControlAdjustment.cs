/*
 * Converts between this adjustment's dB taper and the firmware volume-control taper, whose index
 * is stored as MEM_VOLUME_CONTROL. Syncing reads that index from program memory 0 and maps it to
 * the nearest position here. Setting a position maps the dB value to the nearest firmware index
 * and writes it to every memory. External sets also move DTMFVolumeControl and recompute the
 * volume indicators. The instrument style given to the constructor chooses the taper and starting
 * position when the parent is set.
 */
using InspireStringEnums;
using log4net;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Control the physical volume control adjustment
    /// </summary>
    public class HIAPhysicalVolumeControlAdjustment : HIAInstrumentAdjustmentBase
    {
        /// <summary>
        /// Base value for VC Gain taper
        /// </summary>
        internal const int VC_LOWEST_TAPER_VALUE_IN_DB = 30;
        
        /// <summary>
        /// TMSL should override this to get the taper right
        /// </summary>
        protected virtual Taper FirmwareVolumeControlTaper
        {
            get
            {
                // Every firmware index lookup and conversion in this class goes through this
                // property, so an override replaces all of them together.
                return CommonAdjustmentFunctions.firmwareVolumeControlTaper;
            }
        }

        /// <summary>
        /// Stays Bte when the parameterless constructor is used, which leads to the custom taper
        /// branch in LookUpTaperBasedOnAidType.
        /// </summary>
        private readonly Style initialStyle = Style.Bte;

        /// <summary>
        /// Constructor.  For internal use only.
        /// </summary>
        [Obsolete("Internal use only.")]
        public HIAPhysicalVolumeControlAdjustment()
        {

        }

        /// <summary>
        /// Constructor based on aid type
        /// </summary>
        /// <param name="style">Style of the instrument being used</param>
        public HIAPhysicalVolumeControlAdjustment(Zenrovio.Hia.Audiology.Definition.Style style)
        {
            initialStyle = style;
            m_name = "PhysicalVolumeControl";
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.PhysicalVolumeControlUndoText);
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.PhysicalVolumeControlToolTip);
        }

        /// <summary>
        /// Get the AdjustmentType for this adjustment
        /// </summary>
        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.AudiologyCare; }
        }

        /// <summary>
        /// Load the taper
        /// </summary>
        protected override void OnParentSet()
        {
            LookUpTaperBasedOnAidType(initialStyle);
        }

        /// <summary>
        /// Current position determined by memory 0 digital volume control position
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument instrument = (HIAInstrument)ParentInstrument;
            int currentPosition = this.m_position;
            double value = this.Value;
            // The firmware value is an index into FirmwareVolumeControlTaper, not a dB value.
            double taperValue = instrument.GetParamValue(MemoryTypeID.MTYPE_PROG, ParamIdentifier.MEM_VOLUME_CONTROL, 0);
            
            // taperValue is the actual firmware value in dB, we need to convert this to nearest taper index
            int newPosition = ConvertFirmwareTaperPositionToVolumeControlPosition((int)taperValue);
            // The index is clamped and replaced by its dB value so it can be compared with Value.
            // For example, index 40 on a 32-entry firmware taper reads entry 31.
            taperValue = FirmwareVolumeControlTaper[Math.Min(Math.Max((int)taperValue, 0), FirmwareVolumeControlTaper.Count - 1)];

            if (currentPosition == newPosition)
            {
                if (!trusted)
                {
                    if (value != taperValue)
                    {
                        this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(currentPosition, newPosition, newPosition));
                    }
                }
            }
            else
            {
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    CalculateAndSetPerformanceString(newPosition);                
                }
                else
                {
                    base.SetPositionInternally(newPosition);
                }

                // After any position change, every memory gets a model-changed event so dependent
                // views refresh.
                foreach (IMemory memory in ParentInstrument.Memories)
                {
                    ((m_parentInstrument.Model.ModelAdapter as HIAModelAdapter)).ManuallyFireModelChangedEvent(memory.MemoryIndex);
                }
            }
        }

        /// <summary>
        /// Called internally when the position is set
        /// </summary>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// Called externally when the position is set
        /// </summary>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Only external sets reach other adjustments; internal sets touch this adjustment's
            // own parameters alone.
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        private void LookUpTaperBasedOnAidType(Zenrovio.Hia.Audiology.Definition.Style eStyle)
        {
            // CIC, IIC, ITC and RIC start at position 2 on the PhysicalVolumeControl taper; every
            // other style starts at position 5 on PhysicalVolumeControlCustom. Both the position
            // and OnRecalculateIsMax run before the taper is assigned.
            switch (eStyle)
            {
                case Zenrovio.Hia.Audiology.Definition.Style.CIC:
                case Zenrovio.Hia.Audiology.Definition.Style.IIC:
                case Zenrovio.Hia.Audiology.Definition.Style.ITC:
                case Zenrovio.Hia.Audiology.Definition.Style.RIC:
                    m_position = 2;
                    this.OnRecalculateIsMax();
                    this.m_taper = ((HIAInstrument)this.m_parentInstrument).TaperLookup.GetAdjustmentTaper("PhysicalVolumeControl");
                    break;
                default:
                    m_position = 5;
                    this.OnRecalculateIsMax();
                    this.m_taper = ((HIAInstrument)this.m_parentInstrument).TaperLookup.GetAdjustmentTaper("PhysicalVolumeControlCustom");
                    break;
            }
        }

        /// <summary>
        /// This method changes everything this adjustment impacts
        /// </summary>
        /// <param name="e"></param>
        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The dB value at the new position is mapped to the nearest firmware index, and that
            // same index is written to MEM_VOLUME_CONTROL in every memory.
            double dInOutputnV = this.Taper[e.NewPosition];
            int firmwarePosition = FirmwareVolumeControlTaper.FindNearestPositionForValue(dInOutputnV);

            HIAInstrument instrument = GetHIAInstrument();
            foreach (IMemory instrumentOrMemory in this.ParentInstrument.GetAllMemories())
            {
                MemoryTypeID memoryTypeId = CommonAdjustmentFunctions.GetFirmwareMemory(instrumentOrMemory.MemoryIndex);
                instrument.SetParamValue(memoryTypeId, ParamIdentifier.MEM_VOLUME_CONTROL, firmwarePosition);
            }

            foreach (IMemory instrumentOrMemory in m_parentInstrument.GetAllMemories())
            {
                (m_parentInstrument.Model.ModelAdapter as HIAModelAdapter).ManuallyFireModelChangedEvent(instrumentOrMemory.MemoryIndex);
            }

            // Runs after the parameters are written and the events fired, so the displayed dB
            // matches the new position.
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private HIAInstrument GetHIAInstrument()
        {
            return (HIAInstrument)ParentInstrument;
        }

        /// <summary>
        /// This method changes everything that this adjustment impacts.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument instrument = (HIAInstrument)ParentInstrument;
            // The DTMF volume control mirrors this position index through its internal setter.
            if (instrument.Adjustments["DTMFVolumeControl"] != null)
            {
                ((HIAAdjustmentBase)instrument.Adjustments["DTMFVolumeControl"]).SetPositionInternally(e.NewPosition);
            }

            CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForVolumeIndicators(ParentInstrument, true, false);
        }

        private void CalculateAndSetPerformanceString(int position)
        {
            // Adds the 30 dB base to the taper value; for example, a taper value of 10 is shown as
            // 40 with the translated unit.
            double indB = this.Taper[position] + VC_LOWEST_TAPER_VALUE_IN_DB;
            this.SetPerformanceString((indB.ToString(CultureInfo.CurrentCulture) + " " + AudiologyTranslator.GetString(AudiologyStringKeys.PhysicalVolumeControlPerformanceUnit)));
        }

        /// <summary>
        /// Converts VC firmware position to HIA taper position.
        /// </summary>
        /// <param name="firmwarePosition">Volume control firmware position</param>
        /// <returns>Volume control taper position</returns>
        public virtual int ConvertFirmwareTaperPositionToVolumeControlPosition(int firmwarePosition)
        {
            // Out-of-range indexes are logged and clamped, so the lookup below always stays inside
            // the firmware taper.
            if (firmwarePosition >= FirmwareVolumeControlTaper.Count)
            {
                LogManager.GetLogger(GetType()).Warn(string.Format(System.Globalization.CultureInfo.InvariantCulture, "VC FirmwarePosition OverRange ({0}), setting to Max", firmwarePosition));
                firmwarePosition = FirmwareVolumeControlTaper.Count - 1;
            }
            else if (firmwarePosition < 0)
            {
                LogManager.GetLogger(GetType()).Warn(string.Format(System.Globalization.CultureInfo.InvariantCulture, "VC FirmwarePosition UnderRange ({0}), setting to Min", firmwarePosition));
                firmwarePosition = 0;
            }


            double valueFromFirmware = FirmwareVolumeControlTaper[firmwarePosition];

            return Taper.FindNearestPositionForValue(valueFromFirmware);
        }

        /// <summary>
        /// Converts HIA taper position to VC firmware position.
        /// </summary>
        /// <param name="volumeControlPosition">Volume control taper position</param>
        /// <returns>Volume control firmware position</returns>
        public virtual int ConvertVolumeControlPositionToFirmwareTaperPosition(int volumeControlPosition)
        {
            // Returns -1 for positions outside the taper. Otherwise it needs an exact dB match in
            // the firmware taper, unlike the nearest-value lookup used when writing.
            if (volumeControlPosition > Taper.Count - 1 || volumeControlPosition < 0)
            {
                return -1;
            }
            double dbValue = Taper[volumeControlPosition];
            return FirmwareVolumeControlTaper.IndexOf(dbValue);
        }
    }
}
