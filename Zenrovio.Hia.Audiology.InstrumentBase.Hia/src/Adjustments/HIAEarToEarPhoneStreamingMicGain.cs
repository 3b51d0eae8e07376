/*
 * Maps a taper position to the BhaCellPhoneMicGain firmware parameter of its memory and keeps the
 * displayed performance string in step. Internal position changes only write the parameter.
 * External changes also update linked state in the same memory: the streaming mode adjustment and
 * mic mode, the telecoil and directional inputs, and feedback cancellation.
 * OnSyncPositionWithParameters reads the parameter back and reconciles the position with it.
 * OnParentSet must run first, because every path reads Taper.
 */
using System.Collections.Generic;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Parameters = Zenrovio.Hia.Engineering.Firmware.ParamIdentifier;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAEarToEarPhoneStreamingMicGain : HIAMemoryAdjustmentBase, ICrosBiCrosAdjustment
    {
        private const int PhoneMicMuted = 4;
        private const int EarToEarPhoneSoftSelectedPosition = 3;
        private const int EarToEarPhoneSelectedPosition = 2;

        /// <summary>
        /// m_name is also the key used to look up the taper in OnParentSet.
        /// </summary>
        public HIAEarToEarPhoneStreamingMicGain()
        {
            m_name = "E2EPhoneStreamingMicGain";
            m_ToolTipTextBase = @"zzzE2E Phone Streaming Mic Gain";
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.GainUndoText);
            m_undoTextType = UndoTextType.LeftAndRight;
        }

        protected override void OnParentSet()
        {
            // The taper comes from the instrument's lookup table by adjustment name; Taper
            // indexing and FindNearestPositionForValue below both depend on it.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// Snaps the parameter value to the nearest taper position, then reconciles. If the
        /// positions match but an untrusted sync finds the stored value differs from the parameter,
        /// the internal change rewrites Taper[position] to the parameter. If the positions differ,
        /// a trusted sync moves the position without touching parameters, while an untrusted one
        /// goes through the normal internal path, which writes the parameter. The performance
        /// string is refreshed from the parameter's position in every case.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double physicalValue = Value;
            int physicalPosition = Position;
            var memoryIndex = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            var valueFromParameters = ((HIAInstrument)m_parentInstrument).GetParamValue(memoryIndex, Parameters.BhaCellPhoneMicGain);
            int positionFromParameters = Taper.FindNearestPositionForValue(valueFromParameters);
            IFittingMdaV1 fittingMda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
            MemoryEnvironment memoryEnvironment = fittingMda.GetMemoryEnvironment(ParentMemory.MemoryIndex);

            if (physicalPosition == positionFromParameters)
            {
                if (!trusted && physicalValue != valueFromParameters)
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(physicalPosition, positionFromParameters, positionFromParameters));
                }
            }
            else
            {
                if (trusted)
                    SetPositionInternallyWithoutParameterChanges(positionFromParameters);
                else
                    SetPositionInternally(positionFromParameters);
            }

            CalculateAndSetPerformanceString(positionFromParameters);
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.PreviousValueIsPreserved; }
        }
        
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            var parentInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
            var memoryIndex = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            // The taper turns the position into the firmware value; the memory index is translated
            // to the firmware memory before writing.
            var newValue = Taper[e.NewPosition];
            parentInstrument.SetParamValue(memoryIndex, Parameters.BhaCellPhoneMicGain, newValue);

            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            var e2EPhoneStreamingMode = ParentMemory.Adjustments["E2EPhoneStreamingMode"] as HIAEarToEarPhoneStreamingMode;
            IFittingMdaV1 fittingMda = (IFittingMdaV1)m_parentInstrument.FittingMDA;
            MemoryEnvironment memoryEnvironment = fittingMda.GetMemoryEnvironment(ParentMemory.MemoryIndex);
            // Mode and mic mode are changed only when the streaming mode adjustment exists and the
            // memory environment is PhoneReceiveCenterStreamingMic.
            if (e2EPhoneStreamingMode != null && memoryEnvironment.GetMemoryEnvironmentType() == MemoryEnvironmentType.PhoneReceiveCenterStreamingMic)
            {
                // At position PhoneMicMuted (4) the streaming mode goes to position 3 and mic mode
                // to PhoneMic. Any other position gives position 2 and SoundMic.
                bool phoneMicOn = (e.NewPosition == PhoneMicMuted);
                e2EPhoneStreamingMode.Position = phoneMicOn ? EarToEarPhoneSoftSelectedPosition 
                    : EarToEarPhoneSelectedPosition;
                ParentMemory.MicMode = phoneMicOn ? MicMode.PhoneMic : MicMode.SoundMic;
            }

            // The previous flag is restored in finally, so suppression is undone even if the sync
            // throws, and an outer suppression is kept.
            bool previousValue = SuppressPositionChangeAttemptedEvent;
            try
            {
                SuppressPositionChangeAttemptedEvent = true;
                ((HIAMemory)ParentMemory).SyncTelecoilAndDirectionalAdjustmentsAndSetInputParameters(false);
            }
            finally
            {
                SuppressPositionChangeAttemptedEvent = previousValue;
            }

            var feedbackCancellation = ParentMemory.Adjustments["FeedbackCancellation"] as HIAFeedbackCancellationAdjustment;
            if (feedbackCancellation != null)
            {
                // Only the move out of position 4 restores feedback cancellation, copying its
                // position and its sensitivity from the star normal memory and re-enabling it.
                // Moving between two other positions leaves it untouched.
                if (e.NewPosition != PhoneMicMuted && e.OldPosition == PhoneMicMuted)
                {
                    int starNormalMemoryIndex = m_parentInstrument.FindStarNormalMemoryIndex();
                    IMemory starNormalMemory = m_parentInstrument.GetMemory(starNormalMemoryIndex);

                    feedbackCancellation.SetPositionInternally(starNormalMemory.Adjustments["FeedbackCancellation"].Position);
                    if (e.OldPosition == PhoneMicMuted && ParentMemory.Adjustments["FeedbackCancellationSensitivity"] != null)
                    {
                        var fbcSensitivity= (HIAFBCSensitivityAdjustment)ParentMemory.Adjustments["FeedbackCancellationSensitivity"];
                        fbcSensitivity.SetPositionInternally(starNormalMemory.Adjustments["FeedbackCancellationSensitivity"].Position);
                        fbcSensitivity.RefreshTaperEnabledStates();
                    }
                    feedbackCancellation.SetEnabledInternal(true);
                }
                else if (e.NewPosition == PhoneMicMuted)
                {
                    feedbackCancellation.SetPositionInternally((int)Feedback.Off);
                    feedbackCancellation.SetEnabledInternal(false);
                }
            }
        }

        protected void CalculateAndSetPerformanceString(int position)
        {
            // The string list is built once per instance from the taper and then indexed by
            // position, so the position must be within the taper's range.
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        /// <summary>
        /// Each call returns a new one-element array holding the default value of
        /// CrosBiCrosDeviceType.
        /// </summary>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes { get { return new CrosBiCrosDeviceType[1]; } }
    }
}
