using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// The steps of restoring factory settings and of a swap fit that the communications layer
    /// (TaskRestoreFactorySettings, TaskSwapFit) runs between the read-in and the writes.
    /// </summary>
    public abstract partial class HIAFirmwareDefinitionSupport
    {
        /// <summary>
        /// Clears the self-check record in the instrument object; the caller then writes the
        /// self-diagnosis blocks.
        /// </summary>
        public void ClearSelfCheck(IAudiologyInstrument ai)
        {
            ((HIAInstrument)ai).ClearSelfCheckData();
        }

        /// <summary>
        /// Runs after RestoreFactorySettingsReadInExecute has applied what it read: puts back the
        /// wireless private data it kept, and sets the values that reading back from the aid
        /// restored to the old ones to their defaults.
        /// </summary>
        public void RestoreFactorySettingsExecute(IAudiologyInstrument instrument, ref RestoreFactorySettingsStateObject state)
        {
            if (state.wirelessPrivateData != null)
            {
                ((HIAInstrument)instrument).RestoreWirelessPrivateData(state.wirelessPrivateData);
            }

            ResetE2EAdjustments(instrument);

            if (state.processType == RestoreFactorySettingsProcessType.SetToShipSettings
                || state.processType == RestoreFactorySettingsProcessType.ResetTherapySettings)
            {
                SetDeviceNameToDefault(instrument);
                ClearFallManagement(instrument);
            }
        }

        /// <summary>
        /// Puts back the voice language that RestoreFactorySettingsPre kept; WriteRestoreFactorySettingsPost
        /// then writes the voice blocks for the same default language position.
        /// </summary>
        public void RestoreFactorySettingsPost(IAudiologyInstrument instrument, ref RestoreFactorySettingsStateObject state)
        {
            if (state.defaultVoiceLanguagePosition != -1 && instrument.Adjustments["VoiceLanguage"] != null)
            {
                ((IPositionAdjustment)instrument.Adjustments["VoiceLanguage"]).Position = state.voiceLanguagePosition;
            }
        }
    }
}
