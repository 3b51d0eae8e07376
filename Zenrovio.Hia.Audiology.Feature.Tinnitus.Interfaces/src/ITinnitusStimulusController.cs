namespace Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces
{
    /// <summary>
    /// An interface in charge of stimulus level controls during tinnitus
    /// </summary>
    public interface ITinnitusStimulusController
    {
        /// <summary>
        /// Gets or sets the general attenuation level for tinnitus stimulus
        /// </summary>
        double Attenuation { get; set; }
    }
}
