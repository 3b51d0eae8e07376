/*
 * Specializes the remote-mic enable adjustment for the mini mobile streamer. It redirects the
 * fitting MDA bit to MiniMobileEnabled and passes auto-streamer sync to the "AutoStreamingEnabled"
 * adjustment, tagged as MiniMobile. It also reports whether any other per-memory microphone
 * streamer is on, which the base class uses.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAMiniMobileEnabledAdjustment : HIARemoteMicEnabledAdjustment
    {
        public HIAMiniMobileEnabledAdjustment()
            : base()
        {
            m_name = "MiniMobileEnabled";

            m_undoTextType = UndoTextType.Mini;
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.AS_FittingsDisplayFittingminimobiledecircuitonoff);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.AS_appCommandRmuMiniCircuit_caption);
        }

        protected override bool FittingMDABitValue
        {
            // Reads and writes the MiniMobileEnabled flag of the fitting MDA in place of the base
            // class's bit.
            get { return GetFittingMDA().MiniMobileEnabled; }
            set { GetFittingMDA().MiniMobileEnabled = value; }
        }

        protected override void SyncAutoStreamerEnabled(HIAInstrument hiaInstrument, bool turnOn)
        {
            HIAAutoStreamingEnabledAdjustment autoStreamingEnabledAdjustment =
                hiaInstrument.Adjustments["AutoStreamingEnabled"] as HIAAutoStreamingEnabledAdjustment;

            // If the instrument has no "AutoStreamingEnabled" adjustment, or it is not an
            // HIAAutoStreamingEnabledAdjustment, the sync is skipped.
            if (autoStreamingEnabledAdjustment != null)
            {
                autoStreamingEnabledAdjustment.SyncAutoStreamerEnabled(hiaInstrument, HIAAutoStreamingEnabledAdjustment.AudioStreamers.MiniMobile, turnOn);
            }
        }

        protected override bool AreOtherPerMemoryMicrophoneStreamersEnabled()
        {
            IInstrumentAdjustment cellPhoneEnabled = ParentInstrument.Adjustments["CellPhoneEntertainmentDeviceEnabled"];
            IInstrumentAdjustment RemoteMicEnabled = ParentInstrument.Adjustments["RemoteMicEnabled"];
            IInstrumentAdjustment LightningAdapterEnabled = ParentInstrument.Adjustments["LightningAdapterEnabled"];

            // True if any one of the three other streamer adjustments is On; missing adjustments
            // count as off.
            if ((cellPhoneEnabled != null && cellPhoneEnabled.Position == (int)OnOff.On)
               || (RemoteMicEnabled != null && RemoteMicEnabled.Position == (int)OnOff.On)
               || (LightningAdapterEnabled != null && LightningAdapterEnabled.Position == (int)OnOff.On))
            { return true; }

            return false;
        }
    }
}
