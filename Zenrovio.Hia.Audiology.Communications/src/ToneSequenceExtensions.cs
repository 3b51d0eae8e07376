namespace Zenrovio.Hia.Audiology.Communications
{
    public static class ToneSequenceExtensions
    {
        /// <summary>
        /// NFMI's tone sequences are meant to set positions for transmitters of an ITE. So it utilitizes most of the same
        /// sequences as the standard HIPRO. The ones it doesn't use however is for eventing when there is not an ITE in its
        /// dock and the wired user gets all the events instead. When that occurs, the MasterDataProcessor will collect all
        /// the sounds since it is the gateway to all processes in GodSpeed besides communication.
        /// 
        /// So we need a way to retcon them to the proper NFMI tone to designate the proper position for the transmitter.
        /// </summary>
        /// <param name="toneSequence"></param>
        /// <returns></returns>
        public static ToneSequence GetEquivalentToneSequenceForNFMITransmitter(this ToneSequence toneSequence)
        {
            // Event and voice-indicator variants fold into one NFMI tone per alert. For example,
            // LowBatteryWarningEvent gives TxLowBattWarningNFMI.
            switch (toneSequence)
            {
                case ToneSequence.LowBattShutDown:
                case ToneSequence.LowBatteryShutdownEvent:
                case ToneSequence.LowBatteryShutdownVoiceIndicator:
                    {
                        return ToneSequence.TxLowBattShutDownNFMI;
                    }
                case ToneSequence.LowBattWarning:
                case ToneSequence.LowBatteryWarningEvent:
                case ToneSequence.LowBatteryWarningVoiceIndicator:
                    {
                        return ToneSequence.TxLowBattWarningNFMI;
                    }
                // Only the plain indicator is mapped here. No event or voice variant of power off
                // is listed.
                case ToneSequence.PowerOffIndicator:
                    {
                        return ToneSequence.TxPowerOffIndicatorNFMI;
                    }
                case ToneSequence.Standby:
                case ToneSequence.StandbyEvent:
                    {
                        return ToneSequence.TxStandbyNFMI;
                    }

                // Any tone without an NFMI equivalent comes back unchanged, including tones that
                // are already NFMI. Calling this twice gives the same result as calling it once.
                default:
                    return toneSequence;
            }
        }
    }
}
