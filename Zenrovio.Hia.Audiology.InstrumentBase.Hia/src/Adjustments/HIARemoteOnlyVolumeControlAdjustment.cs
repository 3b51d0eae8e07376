/*
 * Drives a volume control that only a remote can change, and stores its level in firmware as a
 * mirrored taper index: firmware value = taper count − 1 − taper position. Setting a position
 * writes that value to the header's current and startup levels and to every memory's level. It
 * then raises the instrument's volume-changed event and the model-changed events. Syncing reads
 * the header level back, turns it into a taper value and moves to the nearest position. The
 * adjustment also registers with the instrument's volume control manager and converts firmware
 * positions through ConvertFirmwareTaperPositionToVolumeControlPosition.
 */
using InspireStringEnums;
using log4net;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;
using System.Globalization;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    ///     Hia base implementation of "Remote Only Volume Control" adjustment
    /// </summary>
    public class HIARemoteOnlyVolumeControlAdjustment : HIAPhysicalVolumeControlAdjustment, IUserControlEnabledAdjustment
    {
        /// <summary>
        /// An offset added to taper values when building the displayed dB string; for example, a
        /// taper value of -6 shows as 14 dB.
        /// </summary>
        internal const int VC_MAX = 20;

        public HIARemoteOnlyVolumeControlAdjustment()
        {
            m_name = "RemoteOnlyVolumeControl";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.APP_LOC_ADJUSTINFO_HearingLossCompensator);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.APP_LOC_HEARINGLOSSCOMPENSATOR);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.IncludeInExportUpdateHysteresis; }
        }

        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            m_parentInstrument.VolumeControlManager.RegisterVolumeControlEnabledAdjustment(this);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hiaInstrument = ((HIAInstrument)ParentInstrument);
            int oldPosition = m_position;
            double adjustmentValue = Value;
            // The stored header level is a mirrored firmware value, not a taper position.
            double newValue = hiaInstrument.GetParamValue(MemoryTypeID.MemHeaderVolumeControl, ParamIdentifier.VolumeControlLevel, 0);

            // invert the values for deciplay taper.
            int taperIndex = ConvertTaperIndexToFirmwareValue((int)newValue);
            // Example with a 21-entry taper: firmware value 5 mirrors to index 15, and newValue
            // becomes the taper value at index 15.
            newValue = m_taper[taperIndex];

            // The value is truncated to int before the nearest-position search, so a fractional
            // taper value such as -2.5 is searched as -2.
            int newPosition = Taper.FindNearestPositionForValue((int)newValue);

            if (oldPosition == newPosition)
            {
                if (!trusted)
                    if (adjustmentValue != newValue)
                    {
                        AdjustmentPositionChangeAttemptedEventArgs newEventArgs = new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition);
                        OnSetPositionInternally(newEventArgs);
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
                    SetPositionInternally(newPosition);

                // After a sync moves the position, model-changed events are fired for each memory
                // in ParentInstrument.Memories.
                foreach (IMemory mem in ParentInstrument.Memories)
                    ((HIAModelAdapter)m_parentInstrument.Model.ModelAdapter).ManuallyFireModelChangedEvent(mem.MemoryIndex);
            }
        }

        /// <summary>
        ///     Actions to preform when set by device
        /// </summary>
        /// <param name="e"> Event info. </param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        ///     Actions to perform when set by the user
        /// </summary>
        /// <param name="e"> Event Info. </param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        ///     Sets the position based on event arguments.
        /// </summary>
        /// <param name="e"> Event Info. </param>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The position's taper value is mapped back to a position through
            // FindNearestPositionForValue before mirroring, so the firmware value written is the
            // one for that nearest position.
            double taperDesired = m_taper[e.NewPosition];
            int firmwareTaperPosition = ConvertTaperIndexToFirmwareValue(Taper.FindNearestPositionForValue(taperDesired));

            HIAInstrument hia = GetHIAInstrument();
            // The current and startup levels get the same value, so the stored startup level
            // follows the last level set.
            hia.SetParamValue(MemoryTypeID.MemHeaderVolumeControl, ParamIdentifier.VolumeControlLevel, firmwareTaperPosition);
            hia.SetParamValue(MemoryTypeID.MemHeaderVolumeControl, ParamIdentifier.VolumeControlStartupLevel, firmwareTaperPosition);

            // Every memory returned by GetAllMemories gets the same level in its own firmware
            // memory.
            foreach (IMemory mem in ParentInstrument.GetAllMemories())
            {
                MemoryTypeID fwMem = CommonAdjustmentFunctions.GetFirmwareMemory(mem.MemoryIndex);
                hia.SetParamValue(fwMem, ParamIdentifier.MemoryVolumeControlLevel, firmwareTaperPosition);
            }

            // Listeners are notified only after all parameters have been written, and they receive
            // the firmware value rather than the taper position.
            hia.OnHAVolumeControlLevelChanged(new HAVolumeControlChangeEventArgs(firmwareTaperPosition));

            foreach (IMemory mem in m_parentInstrument.GetAllMemories())
                ((HIAModelAdapter)m_parentInstrument.Model.ModelAdapter).ManuallyFireModelChangedEvent(mem.MemoryIndex);

            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private HIAInstrument GetHIAInstrument()
        {
            return (HIAInstrument)ParentInstrument;
        }

        /// <summary>
        /// Left empty, so a user change touches no other adjustment.
        /// </summary>
        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }

        /// <summary>
        ///     Calculate and set performance string.
        /// </summary>
        /// <param name="position"> Position. </param>
        private void CalculateAndSetPerformanceString(int position)
        {
            var dbArray = m_taper[position];
            // Example: a taper value of -20 at the position gives 0 dB.
            double db = dbArray + VC_MAX;
            SetPerformanceString(db.ToString(CultureInfo.CurrentCulture) + " " + AudiologyTranslator.GetString(AudiologyStringKeys.APP_SIG_db));
        }

        /// <summary>
        /// Converts a taper index into a firmware value
        /// </summary>
        /// <param name="taperIndex">the index in the taper</param>
        /// <returns>the firmware value for that index</returns>
        private int ConvertTaperIndexToFirmwareValue(int taperIndex)
        {
            // Mirrors an index within the taper; with 21 entries, 0 maps to 20 and 20 maps to 0.
            // Applying it twice gives back the original value, so the same method serves both
            // directions.
            return m_taper.Count - 1 - taperIndex;
        }

        #region IUserControlEnabledAdjustment Members

        /// <summary>
        ///     Converts the volume control firmware taper to a HI taper position
        /// </summary>
        /// <param name="firmwarePosition">The firmware taper position.</param>
        /// <returns>HI taper position</returns>
        public override int ConvertFirmwareTaperPositionToVolumeControlPosition(int firmwarePosition)
        {
            // Firmware values outside 0 to Count-1 are clamped to the nearest end and a warning is
            // logged before the value is used as an index.
            if (firmwarePosition >= m_taper.Count)
            {
                firmwarePosition = m_taper.Count - 1;

                ILog logProcessor = LogManager.GetLogger(typeof(HIARemoteOnlyVolumeControlAdjustment));

                logProcessor.Warn(string.Format(CultureInfo.InvariantCulture, "VC FirmwarePosition OverRange ({0}), setting to Max", firmwarePosition));
            }
            else if (firmwarePosition < 0)
            {
                firmwarePosition = 0;

                ILog logProcessor = LogManager.GetLogger(typeof(HIARemoteOnlyVolumeControlAdjustment));

                logProcessor.Warn(string.Format(CultureInfo.InvariantCulture, "VC FirmwarePosition UnderRange ({0}), setting to Min", firmwarePosition));
            }

            // The clamped value is mirrored before it is used as a taper index.
            double translatedDbValue = (double)m_taper[ConvertTaperIndexToFirmwareValue(firmwarePosition)];

            // Example with 21 entries: firmware value 25 clamps to 20, mirrors to index 0, and the
            // result is the position nearest m_taper[0].
            return m_taper.FindNearestPositionForValue(translatedDbValue);
        }

        /// <summary>
        /// These constant flags report the control as volume and memory capable and not as an
        /// ear-level control.
        /// </summary>
        public bool IsVolumeControlEnabled
        {
            get { return true; }
        }

        public bool IsMemoryEnabled
        {
            get { return true; }
        }

        public bool IsEarLevelControl
        {
            get { return false; }
        }

        #endregion
    }
}
