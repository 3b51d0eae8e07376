/*
 * Chooses one of two feedback cancellation sensitivity presets for a single memory and writes that
 * preset's group of firmware parameters. Internal and external position changes both go through
 * ChangeThingsThatAffectMyself, which coerces the position to a defined FBCSensitivity value,
 * writes every entry of the matching map, and then shows the performance string from a cached
 * list. A sync infers the preset from the instrument's parameters and reconciles the stored
 * position according to the trusted flag. It then updates which taper entries are enabled from the
 * same memory's feedback cancellation adjustment. OnParentSet must load the taper before any sync
 * or position change, because both index into it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware;
using Parameters = Zenrovio.Hia.Engineering.Firmware.ParamIdentifier;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Feedback Cancellation Sensitivity.
    /// </summary>
    public class HIAFBCSensitivityAdjustment : HIAMemoryAdjustmentBase
    {
        /// <summary>
        /// Each map holds the full set of firmware values written for one sensitivity preset; both
        /// maps must keep the same keys so switching presets overwrites every value.
        /// </summary>
        protected Dictionary<ParamIdentifier, int> LowSensitivityParamValuesMap;
        protected Dictionary<ParamIdentifier, int> HighSensitivityParamValuesMap;

        /// <summary>
        /// The maps are protected and not readonly, so a subclass can replace or edit them after
        /// this constructor has run.
        /// </summary>
        public HIAFBCSensitivityAdjustment()
        {
            m_name = "FeedbackCancellationSensitivity";
            m_undoTextType = UndoTextType.LeftAndRight;
            LowSensitivityParamValuesMap = new Dictionary<ParamIdentifier, int>
            {
                {Parameters.ADA_AdaptiveFBCLimit, 2},
                {Parameters.FBC2AND3_SufficiencyCheckInc, 10},
                {Parameters.FBC2AND3_SufficiencyCheckDec, 10},
                {Parameters.FBC2AND3_DetectThreadhold, 9},
                {Parameters.ALL_MSD2, 8},
                {Parameters.ALL_LSD2, 7},
                {Parameters.FBC2_IIRAdaptRateCtrl, 7}
            };
            HighSensitivityParamValuesMap = new Dictionary<ParamIdentifier, int>
            {
                {Parameters.ADA_AdaptiveFBCLimit, 8},
                {Parameters.FBC2AND3_SufficiencyCheckInc, 6},
                {Parameters.FBC2AND3_SufficiencyCheckDec, 6},
                {Parameters.FBC2AND3_DetectThreadhold, 5},
                {Parameters.ALL_MSD2, 4},
                {Parameters.ALL_LSD2, 3},
                {Parameters.FBC2_IIRAdaptRateCtrl, 3}
            };
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.PreviousValueIsPreserved; }
        }

        protected override void OnParentSet()
        {
            // Format is called with no arguments, so it returns the translated text, but any
            // braces in that text must still be valid format syntax.
            m_undoText = string.Format(CultureInfo.InvariantCulture, AudiologyTranslator.GetString(AudiologyStringKeys.FBCSensitivityUndoDescription));
            m_ToolTipTextBase = string.Format(CultureInfo.InvariantCulture, AudiologyTranslator.GetString(AudiologyStringKeys.FBCSensitivityDescription));
            // The taper is looked up by the adjustment name, and Taper, Value and the performance
            // strings all index into it.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        public void RefreshTaperEnabledStates()
        {
            // This is a direct cast, so an entry of another type throws here; only a null result
            // skips the block below.
            var feedbackCancellation = (HIAFeedbackCancellationAdjustment)ParentMemory.Adjustments["FeedbackCancellation"];
            // If there is no feedback cancellation adjustment, the enabled states and the enabled
            // flag stay as they are.
            if (feedbackCancellation != null)
            {
                // Enabling feedback cancellation re-enables both sensitivity choices; when it is
                // off, music memories keep their current enabled states instead of being disabled.
                if (feedbackCancellation.Position == (int)Feedback.On)
                {
                    // EnabledStates is indexed by the FBCSensitivity values, so Low and High must
                    // both be valid taper positions.
                    Taper.EnabledStates[(int)FBCSensitivity.Low] = true;
                    Taper.EnabledStates[(int)FBCSensitivity.High] = true;
                    SetEnabled(true);
                }
                else if (!ParentMemory.IsMusicMECOMemory() && !ParentMemory.IsMusicMemoryEnvironment(ParentMemory.TargetMemoryEnvironment))
                {
                    Taper.EnabledStates[(int)FBCSensitivity.Low] = false;
                    Taper.EnabledStates[(int)FBCSensitivity.High] = false;
                    SetEnabled(false);
                }
            }
        }

        private FBCSensitivity GetPositionFromParameters(HIAInstrument hiaInstrument)
        {
            // Parameter reads and writes use the index returned by GetFirmwareMemory, not
            // MemoryIndex itself.
            var memoryIndex = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            int adaAdaptiveFBCLimit = (int)hiaInstrument.GetParamValue(memoryIndex, Parameters.ADA_AdaptiveFBCLimit, 0);
            // Only the adaptive limit is read back: a value of 8 means High and anything else,
            // including a missing value read as 0, means Low.
            var isHighSensitivity = (adaAdaptiveFBCLimit == HighSensitivityParamValuesMap[Parameters.ADA_AdaptiveFBCLimit]);
            FBCSensitivity fbcSensitivity = isHighSensitivity ? FBCSensitivity.High : FBCSensitivity.Low;
            return fbcSensitivity;
        }
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            var hiaInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
            int physicalPosition = Position;
            double physicalValue = Value;
            // For example, an adaptive limit that reads 8 gives High, and valueFromParameters
            // becomes the taper value at the High position, which is then compared with the
            // current Value.
            int positionFromParameters = (int)GetPositionFromParameters(hiaInstrument);
            var valueFromParameters = Taper[positionFromParameters];
            if (physicalPosition == positionFromParameters)
            {
                // When the positions match, only an untrusted sync whose stored value differs from
                // the taper value writes the whole preset again.
                if (!trusted && physicalValue != valueFromParameters)
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(physicalPosition,positionFromParameters, positionFromParameters));
                }
            }
            else
            {
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(positionFromParameters);
                    // A trusted sync that moves the position does not write parameters, so the
                    // performance string is set here; the untrusted path sets it through the
                    // position change.
                    CalculateAndSetPerformanceString(positionFromParameters);
                }
                else
                {
                    SetPositionInternally(positionFromParameters);
                }
            }
            // This runs on every sync, whichever branch was taken, so the enabled states follow
            // feedback cancellation even when this position did not change.
            RefreshTaperEnabledStates();
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            // The step for other adjustments is empty, so an external change does the same work as
            // an internal one.
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            var hiaInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
            var memoryIndex = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            // An undefined position is replaced by High, and the corrected value is written back
            // into the event args so callers see the coerced position.
            if (!Enum.IsDefined(typeof(FBCSensitivity), e.NewPosition))
                e.NewPosition = (int)FBCSensitivity.High;
            // The cast is safe because the position was checked against the enum just above.
            FBCSensitivity position = (FBCSensitivity)e.NewPosition;
            // Values are written one by one; a failure part way leaves the parameters mixed
            // between the two presets.
            switch (position)
            {
                case FBCSensitivity.High:
                    // Choosing High writes 8 to the adaptive limit and 3 to the IIR adapt rate
                    // control, among others; Low writes 2 and 7 to those two.
                    foreach (var kvp in HighSensitivityParamValuesMap)
                    {
                        hiaInstrument.SetParamValue(memoryIndex, kvp.Key, kvp.Value);
                    }
                    break;
                case FBCSensitivity.Low:
                    foreach (var kvp in LowSensitivityParamValuesMap)
                    {
                        hiaInstrument.SetParamValue(memoryIndex, kvp.Key, kvp.Value);
                    }
                    break;
            }
            // This uses e.NewPosition after the coercion above, so the string shown matches the
            // preset that was just written.
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }

        private void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            // The list is built on first use and then reused, so the position must be a valid
            // index into it.
            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
