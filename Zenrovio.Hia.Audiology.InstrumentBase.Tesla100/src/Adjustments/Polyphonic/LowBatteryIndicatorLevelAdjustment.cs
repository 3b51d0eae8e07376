using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic
{
    /// <summary>
    /// Low-battery alert level for this instrument model. The level is kept in its own memory block
    /// and copied into the bilateral block, and for NFMI receivers also into the NFMI blocks, so
    /// that paired devices play the same level.
    /// </summary>
    public class LowBatteryIndicatorLevelAdjustment : HIALowBatteryBeepTonesLevel, IVoiceParameterTokenizer
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public LowBatteryIndicatorLevelAdjustment()
        {
            // The acoustic and speech parameters share one identifier, cast once to the acoustic
            // type and once to the plain type, because the instrument reads and writes them
            // through different overloads.
            m_acousticLevelFirmwareParameter = (ParamIdentifierAcoustic)(ParamIdentifier.BeepTonesAcousticLevel);
            m_acousticSpeechLevelFirmwareParameter = (ParamIdentifierAcoustic)(ParamIdentifier.BeepTonesSpeechLevel);
            m_speechLevelFirmwareParameter = ParamIdentifier.BeepTonesSpeechLevel;
            // This is the block whose values are treated as the source. Every mirror write below
            // reads from it, so it must hold the current level before any mirroring runs.
            m_memoryTypeID = MemoryTypeID.CM_Indicator_LowBattery;
        }

        /// <summary>
        /// Report the Parent Instrument to this adjustment and sync up.
        /// </summary>
        protected override void OnParentSet()
        {
            // NOTE: Since OOTH NFMI are created at the sipObject level, the mirror memory type needs to be calculated here, rather than in OnInitialize().
            m_mirrorMemoryTypeID = (MemoryTypeID)(m_parentInstrument.IsNFMIReceiver() ? (int)MemoryTypeID.NFMILowBatteryIndicator : -1);

            // Base class takes care of processing the adjustment with the provided event args.
            base.OnParentSet();
        }

        /// <summary>
        /// Extra steps that need to be taken when a change occurs.
        /// </summary>
        /// <param name="e">event args containing new and old positions</param>
        protected override void ChangeThingsThatAffectMyself_AdditionalParameters(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            var hiaInstrument = (HIAInstrument)ParentInstrument;
            // Copy the acoustic level from this adjustment's block into the bilateral block. If
            // this copy is skipped, the bilateral block keeps its old level.
            hiaInstrument.SetParamValue(MemoryTypeID.Bilateral, m_acousticLevelFirmwareParameter, 0, hiaInstrument.GetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, 0));
            // The speech level is copied the same way, but with the trailing false argument that
            // the acoustic write above does not pass.
            hiaInstrument.SetParamValue(MemoryTypeID.Bilateral, m_speechLevelFirmwareParameter, 0, hiaInstrument.GetParamValue(m_memoryTypeID, m_speechLevelFirmwareParameter), false);

            // Only NFMI receivers have the monaural NFMI block, so non-receivers skip these
            // writes.
            if (ParentInstrument.IsNFMIReceiver())
            {
                hiaInstrument.SetParamValue(MemoryTypeID.NFMIMonaural, m_acousticLevelFirmwareParameter, 0, hiaInstrument.GetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, 0));
                hiaInstrument.SetParamValue(MemoryTypeID.NFMIMonaural, m_speechLevelFirmwareParameter, 0, hiaInstrument.GetParamValue(m_memoryTypeID, m_speechLevelFirmwareParameter), false);
            }
        }

        /// <summary>
        /// Set Cue Indicator level.
        /// </summary>
        /// <remarks>
        /// For OOTH NFMIs, cues are usually always the same for both; however, we
        /// cannot depend on it and must set both separately.
        /// </remarks>
        public override void SetCueIndicatorLevel()
        {
            // When cue updates are suppressed, nothing is written at all, including the bilateral
            // and NFMI copies.
            if (!m_suppressCueLevelUpdate)
            {
                // The instrument is cast here because the mirroring writes below use the HIA
                // instrument's parameter methods.
                var hiaInstrument = (HIAInstrument)ParentInstrument;

                // Writes the cue level into this adjustment's block first. The copies below read
                // it back from that block, so this call must run before them.
                CommonAdjustmentFunctions.SetCueIndicatorLevel(
                    ParentInstrument,
                    m_memoryTypeID);

                // for Tesla, The cue indicator volume should match the LBI volume.  Only if not suppressed. 
                hiaInstrument.SetParamValue(MemoryTypeID.Bilateral,
                    ParamIdentifier.CueLevel,
                    hiaInstrument.GetParamValue(m_memoryTypeID, ParamIdentifier.CueLevel));

                // NFMIs
                if (ParentInstrument.IsNFMIReceiver())
                {
                    // The cue level is written to the monaural and low-battery NFMI blocks one at
                    // a time, because the two cannot be assumed to always match.
                    hiaInstrument.SetParamValue(MemoryTypeID.NFMIMonaural,
                        ParamIdentifier.CueLevel,
                        hiaInstrument.GetParamValue(m_memoryTypeID, ParamIdentifier.CueLevel));

                    hiaInstrument.SetParamValue(MemoryTypeID.NFMILowBatteryIndicator,
                        ParamIdentifier.CueLevel,
                        hiaInstrument.GetParamValue(m_memoryTypeID, ParamIdentifier.CueLevel));
                }
            }
        }

        #region IVoiceParameterTokenizer Implementation

        /// <summary>
        /// Get Current State for Voice Programming State Management.
        /// </summary>
        /// <returns>A Token Representing the current state of this Adjustment.</returns>
        VoiceStateToken IVoiceParameterTokenizer.GetCurrentStateToken()
        {
            // The snapshot records the acoustic level from both this adjustment's block and the
            // bilateral block, so a later restore brings back both copies.
            var programmingTokens = new VoiceStateToken(Name,
                new System.Collections.Generic.List<ParameterToken>() 
                {
                    new ParameterToken(m_memoryTypeID, (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)m_acousticLevelFirmwareParameter, 0, ParentHIAInstrument.GetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, 0)),
                    new ParameterToken(MemoryTypeID.Bilateral, (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)m_acousticLevelFirmwareParameter, 0, ParentHIAInstrument.GetParamValue(MemoryTypeID.Bilateral, m_acousticLevelFirmwareParameter, 0)),
                });
            
            // NFMI receivers add a child token holding the monaural and low-battery NFMI copies.
            // For other instruments the token has no children.
            if (ParentInstrument.IsNFMIReceiver())
            {
                programmingTokens.AddChildToken(new VoiceStateToken(Name,
                    new System.Collections.Generic.List<ParameterToken>() 
                    {
                        new ParameterToken(MemoryTypeID.NFMIMonaural, (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)m_acousticLevelFirmwareParameter, 0, ParentHIAInstrument.GetParamValue(MemoryTypeID.NFMIMonaural, m_acousticLevelFirmwareParameter, 0)),
                        new ParameterToken(MemoryTypeID.NFMILowBatteryIndicator, (Zenrovio.Hia.Engineering.Firmware.ParamIdentifier)m_acousticLevelFirmwareParameter, 0, ParentHIAInstrument.GetParamValue(MemoryTypeID.NFMILowBatteryIndicator, m_acousticLevelFirmwareParameter, 0))
                    }));
            }

            // Only acoustic levels are captured. The speech level is not part of the snapshot.
            return programmingTokens;
        }

        /// <summary>
        /// Clear Adjustment to a Base State
        /// </summary>
        void IVoiceParameterTokenizer.ClearVoiceState()
        {
            // get default level
            var defaultLevel = ParentInstrument.IndicatorMgr.GlobalTones.DefaultLevel;

            // Resetting writes the global default tone level to every block the snapshot covers,
            // which keeps the reset state in line with what GetCurrentStateToken records.
            ParentHIAInstrument.SetParamValue(m_memoryTypeID, m_acousticLevelFirmwareParameter, 0, defaultLevel);
            ParentHIAInstrument.SetParamValue(MemoryTypeID.Bilateral, m_acousticLevelFirmwareParameter, 0, defaultLevel);

            /*
             * PROGRAMMER NOTE: NFMI INSTRUMENTS
             *
             * NFMIs require additional parameters be stored.
             */
            if (ParentInstrument.IsNFMIReceiver())
            {
                ParentHIAInstrument.SetParamValue(MemoryTypeID.NFMIMonaural, m_acousticLevelFirmwareParameter, 0, defaultLevel);
                // The NFMI blocks are reset only on NFMI receivers, matching the child token built
                // in GetCurrentStateToken.
                ParentHIAInstrument.SetParamValue(MemoryTypeID.NFMILowBatteryIndicator, m_acousticLevelFirmwareParameter, 0, defaultLevel);
            }
        }

        #endregion
    }
}
