namespace Zenrovio.Hia.Audiology.Feature.TinnitusE2E.Interfaces
{
    /// <summary>
    /// State of the ear-to-ear (E2E) tinnitus stimulus level control.
    /// </summary>
    public interface ITinnitusE2EController
    {
        /// <summary>
        /// True when the tinnitus user control is set up for E2E.
        /// </summary>
        bool IsE2EStimulusLevelControlOn { get; }
    }
}
