namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Directionality helpers on a logged memory, used by the data log report (Zenrovio.Hia.Fitting.Reports) and views (Zenrovio.Inspire.FittingViews.WPF).
    /// </summary>
    public static class IDataLogMemoryV1Extensions
    {
        /// <summary>
        /// The omni and directional shares the memory logged, as the instrument's directionality
        /// setting for that memory lets them be shown.
        /// </summary>
        public static DataLogDirectionalitySettings GetDirectionalitySettings(this IDataLogMemoryV1 dataLogMemory, IAudiologyInstrument instrument, int memoryIndex)
        {
            return new DataLogDirectionalitySettings(dataLogMemory.OmniDirectionalPercentage, dataLogMemory.DirectionalPercentage, instrument, memoryIndex);
        }
    }
}
