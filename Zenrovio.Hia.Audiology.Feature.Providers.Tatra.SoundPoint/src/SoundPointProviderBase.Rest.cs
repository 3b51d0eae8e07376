namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint
{
    /// <summary>
    /// The rest of <see cref="SoundPointProviderBase"/>.
    /// </summary>
    public abstract partial class SoundPointProviderBase
    {
        /// <summary>
        /// After the SoundPoint parameters are written to the memory being fitted, brings that memory's adjustment
        /// positions in line with them.
        /// </summary>
        public virtual void ReflectSubjectiveSpaceParametersToAdjustmentsInCurrentMemory()
        {
            _hiaInstrument.SyncAdjustmentsWithUntrustedParametersPerMemory(FittingVariableProvider.CurrentMemoryIndex);
        }
    }
}
