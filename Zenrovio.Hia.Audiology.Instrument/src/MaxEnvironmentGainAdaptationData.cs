namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// The maximum gain adaptation per environment.
    /// </summary>
    public struct MaxEnvironmentGainAdaptationData
    {
        /// <summary>
        /// Each field holds the maximum gain adaptation for one environment.
        /// </summary>
        public int WindNoise;
        public int WindNoisePdiSupported;
        public int MachineNoise;
        public int NoiseManagement;
        public int Quiet;
        public int NoiseOnly;
    }
}
