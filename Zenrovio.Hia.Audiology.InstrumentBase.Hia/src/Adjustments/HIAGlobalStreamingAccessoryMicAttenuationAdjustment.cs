/*
 * Maps one stepped adjustment onto a single microphone attenuation parameter for accessory
 * streaming, stored in AllPrograms unless a subclass overrides the block. Moving the position
 * writes the taper value and updates the performance string shown for that position. Syncing reads
 * the parameter back and snaps to the nearest taper position. When the instrument model raises its
 * acoustic option and vent change, the instrument is passed to
 * CommonAdjustmentFunctions.SetHearingAidMicWhileStreamingAdjustmentToDefault. OnParentSet must
 * run first, since it loads the taper and subscribes to that event.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAGlobalStreamingAccessoryMicAttenuationAdjustment : HIAInstrumentAdjustmentBase
    {
        public HIAGlobalStreamingAccessoryMicAttenuationAdjustment()
        {
            m_name = "AccessoryStreamingMicrophoneAttenuation";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.StreamingAccessoryMicAttenuationAdjustmentToolTip); 
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.StreamingAccessoryMicAttenuationAdjustmentUndoKey);

        }

        protected override void OnParentSet()
        {

            m_taper = this.Instrument.TaperLookup.GetAdjustmentTaper(m_name);
            // Three tooltips, in increase, decrease and unchanged order.
            m_ToolTipList = new[] {
                AudiologyTranslator.GetString(AudiologyStringKeys.StreamingAccessoryMicAttenuationAdjustmentIncreaseToolTip),
                AudiologyTranslator.GetString(AudiologyStringKeys.StreamingAccessoryMicAttenuationAdjustmentDecreaseToolTip),
                AudiologyTranslator.GetString(AudiologyStringKeys.StreamingAccessoryMicAttenuationAdjustmentUnchangedToolTip)
            };
            this.m_parentInstrument.Model.AcousticOptionWithVentItemChanged += Model_AcousticOptionWithVentItemChanged;
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.IncreaseDecrease; }
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double value = this.Value;
            int oldPosition = this.Position;
            double paramValue = this.Instrument.GetParamValue(MemoryBlock, MicAttenuationParameter);
            // Takes the nearest position rather than an exact match, so a stored value between
            // taper steps still maps to a position.
            int correctPosition = this.Taper.FindNearestPositionForValue(paramValue);

            if (oldPosition == correctPosition)
            {
                // Same position, but an untrusted sync with a differing value rewrites the
                // parameter from the taper.
                if (!trusted && value != paramValue)
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, correctPosition, correctPosition));
                }
            }
            else
            {
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(correctPosition);
                    // The trusted path skips ChangeThingsThatAffectMyself, so the performance
                    // string for the new position is set here.
                    CalculateAndSetPerformanceString(correctPosition);
                }
                else
                {
                    this.SetPositionInternally(correctPosition);
                }
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments();
        }

        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            var newValue = this.Taper[e.NewPosition];
            this.Instrument.SetParamValue(MemoryBlock, MicAttenuationParameter, newValue);

            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private void ChangeThingsThatAffectOtherAdjustments()
        {
        }

        /// <summary>
        /// The string list is built from the taper on the first call and reused after that;
        /// position must be a valid index into it.
        /// </summary>
        public virtual void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = this.Instrument.TaperLookup.FillPerformanceStringList(this.Name,
                                                                                                            this.Taper);
                m_performanceListFilled = true;
            }

            SetPerformanceString(m_performanceStringList[position]);
        }

        /// <summary>
        /// Product families for which IsQuebecOrNewer2_4GHz holds store the value in the
        /// streaming-preset parameter; all others use the general microphone attenuation parameter.
        /// </summary>
        protected virtual ParamIdentifier MicAttenuationParameter =>  ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsQuebecOrNewer2_4GHz() ? ParamIdentifier.StreamingMicAttenuationInStreamingPresetParam : ParamIdentifier.MicrophoneAttenuationParam;
        protected virtual MemoryTypeID MemoryBlock => MemoryTypeID.AllPrograms;
        
        private HIAInstrument Instrument
        {
            get { return (HIAInstrument) this.ParentInstrument; }
        }

        private void Model_AcousticOptionWithVentItemChanged(object sender, EventArgs e)
        {
            // The default is applied only when the model was not initialized from audiogram
            // resolution.
            if (!m_parentInstrument.Model.IsModelingInitializedFromAudiogramResolution)
            {
                CommonAdjustmentFunctions.SetHearingAidMicWhileStreamingAdjustmentToDefault(this.m_parentInstrument);
            }
        }
    }
}
