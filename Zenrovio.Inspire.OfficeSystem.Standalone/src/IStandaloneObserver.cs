namespace Zenrovio.Inspire.OfficeSystem.StandAlone
{
    /// <summary>
    /// Allows Standalone to request information from the High Level UI that hosts it.
    /// </summary>
    public interface IStandaloneObserver
    {
        /// <summary>
        /// Launches the audiogram module
        /// </summary>
        /// <param name="audiogramData">Serialized Noah-compliant audiogram data to initialize the audiogram with</param>
        /// <param name="updatedAudiogramData">Serialized Noah-compliant audiogram data to return after use, if the user does not cancel</param>
        /// <param name="didUpdateAudiogramData">Whether the user did save audiogram data - if false, updatedAudiogramData should be discarded</param>
        /// <param name="audiogramBlobNoahVersion">Version</param>
        /// <param name="printAudiogram">Whether or not the audiogram should be printed</param>
        /// <returns>True, if no error occured while launching the audiogram module (ie, if the module was launched correctly)</returns>
        bool LaunchStandaloneAudiogramModule(byte[] audiogramData, out byte[] updatedAudiogramData, out bool didUpdateAudiogramData, out int audiogramBlobNoahVersion, out bool printAudiogram);

        /// <summary>
        /// Prints an audiogram with the specified audiogram data
        /// </summary>
        void PrintAudiogram();
    }
}
