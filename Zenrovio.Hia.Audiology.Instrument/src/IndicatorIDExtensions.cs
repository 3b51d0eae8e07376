namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// This class holds extension methods for the IndicatorID class.
    /// </summary>
    public static class IndicatorIDExtensions
    {
        /// <summary>
        /// Determines if this indicator id has a special post cue on the cros transmitter.
        /// </summary>
        /// <param name="id">The indicator to check.</param>
        /// <returns>True if the indicator has a special post cue, false otherwise.</returns>
        public static bool HasPostCueForCROSTransmitter(this IndicatorID id)
        {
            // Only these three ids return true. Every other id, including values not defined in
            // the enum, falls through to false.
            switch (id)
            { 
                case IndicatorID.LowBattery:
                case IndicatorID.Standby:
                case IndicatorID.PowerOff:
                    return true;
            }

            return false;
        } // End HasPostCueForCROSTransmitter()

        public static bool IsFallManagementIndicator(this IndicatorID id)
        {
            if (id == IndicatorID.FallManagementFallDetected ||
                id == IndicatorID.FallManagementCallEmergencyContact ||
                id == IndicatorID.FallManagementReassurance ||
                id == IndicatorID.FallManagementUserIsOk)
            {
                return true;
            }

            return false;
        }

        public static bool IsPersonalAssistantIndicator(this IndicatorID id)
        {
            return id == IndicatorID.PersonalAssistantReadyToAssist ||
                   id == IndicatorID.PersonalAssistantCommunicationFailure;
        }

        public static bool IsTuningAssistantIndicator(this IndicatorID id)
        {
            // PersonalAssistantCommunicationFailure is also listed in
            // IsPersonalAssistantIndicator, so that id returns true from both checks.
            return id == IndicatorID.TuningAssistantReadyToAssist ||
                   id == IndicatorID.PersonalAssistantCommunicationFailure;
        }

        public static bool IsVoiceOnlyIndicator(this IndicatorID id)
        {
            if (id == IndicatorID.VoiceAssistantReady ||
                id == IndicatorID.VoiceAssistantError ||
                id == IndicatorID.VoiceAssistantRecieptAcknowledgement)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// This is the inverse of MemoryIndex: index 0 gives Memory1 and index 5 gives Memory6. Any
        /// other index, including a negative one, throws NotSupportedException.
        /// </summary>
        public static IndicatorID FromMemoryIndex(int memoryIndex)
        {
            switch (memoryIndex)
            {
                case 0: return IndicatorID.Memory1;
                case 1: return IndicatorID.Memory2;
                case 2: return IndicatorID.Memory3;
                case 3: return IndicatorID.Memory4;
                case 4: return IndicatorID.Memory5;
                case 5: return IndicatorID.Memory6;
                default: throw new System.NotSupportedException("Unsupported memory index");
            }
        }

        /// <summary>
        /// Returns the memory index that corresponds to the given the indicator representing it.
        /// If the indicator is not a memory indicator then an exception is thrown.
        /// </summary>
        /// <param name="type">Memory indicator</param>
        /// <returns>Memory index</returns>
        public static int MemoryIndex(this IndicatorID type)
        {
            // A non-memory id throws instead of returning a sentinel, so call IsMemoryIndicator
            // first when the id may be any indicator.
            switch (type)
            {
                case IndicatorID.Memory1: return 0;
                case IndicatorID.Memory2: return 1;
                case IndicatorID.Memory3: return 2;
                case IndicatorID.Memory4: return 3;
                case IndicatorID.Memory5: return 4;
                case IndicatorID.Memory6: return 5;
                default: throw new System.NotSupportedException("Unsupported IndicatorID");
            }
        }
    }
}
