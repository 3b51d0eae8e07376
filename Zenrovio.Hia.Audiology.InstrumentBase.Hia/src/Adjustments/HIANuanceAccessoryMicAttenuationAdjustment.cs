/*
 * Provides the Nuance table-mic streaming microphone attenuation adjustment on top of the global
 * streaming accessory version. It points the base class's parameter and memory block at the Nuance
 * attenuation value in the AccessoryConfig block. On a position change it writes the taper value
 * for the new position into each block listed in MemoryBlocksToWrite, which is only
 * AccessoryConfig, and then refreshes the performance string.
 */
using System.Collections.Generic;
using System.Text;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIANuanceAccessoryMicAttenuationAdjustment : HIAGlobalStreamingAccessoryMicAttenuationAdjustment
    {
        #region Constructor

        public HIANuanceAccessoryMicAttenuationAdjustment() 
            : 
            base()
        {
            m_name = "NuanceTableMicStreamingMicrophoneAttenuation";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.Inst_StreamingMicAttenuationToolTip);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.Inst_StreamingMicAttenuation_UndoText);
        }

        protected override void OnParentSet()
        {
            this.m_taper = ((HIAInstrument)(this.ParentInstrument)).TaperLookup.GetAdjustmentTaper(this.m_name);

            // Three tooltips ordered audio, equal, microphone; the base class decides which one is
            // shown.
            this.m_ToolTipList = new string[3] 
                {
                    AudiologyTranslator.GetString(AudiologyStringKeys.StreamingMicAttenuationToolTip_Audio),
                    AudiologyTranslator.GetString(AudiologyStringKeys.StreamingMicAttenuationToolTip_Equal),
                    AudiologyTranslator.GetString(AudiologyStringKeys.StreamingMicAttenuationToolTip_Microphone)
                };
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The value is looked up once and then written unchanged to every block in the loop.
            double newValue = this.Taper[e.NewPosition];

            // Set Microphone Attenuation
            foreach (MemoryTypeID memoryId in this.MemoryBlocksToWrite)
            {
                // MicAttenuationParameter is overridden below, so this writes the Nuance parameter
                // rather than the base class's.
                this.ParentHIAInstrument.SetParamValue(memoryId, MicAttenuationParameter, newValue);
            }
            this.CalculateAndSetPerformanceString(e.NewPosition);
        }

        #endregion

        #region Helper

        /// <summary>
        /// A new single-entry list is built on every read, so the loop above writes exactly once.
        /// </summary>
        private List<MemoryTypeID> MemoryBlocksToWrite
        {
            get
            {
                return new List<MemoryTypeID>() { MemoryTypeID.AccessoryConfig };
            }
        }

        protected override ParamIdentifier MicAttenuationParameter
        {
            get
            {
                return ParamIdentifier.FwNuanceMicStreamingMicAttenValue;
            }
        }

        /// <summary>
        /// Matches the block in MemoryBlocksToWrite, so base-class code that reads MemoryBlock uses
        /// the same block this class writes.
        /// </summary>
        protected override MemoryTypeID MemoryBlock
        {
            get
            {
                return MemoryTypeID.AccessoryConfig;
            }

        }

        #endregion
    }
}
