using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    /// <summary>
    /// Definition used to separate out high level user control information into separate interfaces 
    /// instead of one large interface 
    /// </summary>
    public interface IUserControlProvider
    {
        /// <summary>
        /// Checked before acting on a side, so an invalid side is skipped instead of used.
        /// </summary>
        bool IsSideValid(Side side);
        /// <summary>
        /// True if at least one instrument supports the feature;
        /// BothInstrumentsSupportAudiologyFeature needs both.
        /// </summary>
        bool EitherInstrumentSupportsAudiologyFeature(AudiologyFeature feature);
        bool BothInstrumentsSupportAudiologyFeature(AudiologyFeature feature);
        bool SupportsPairedWirelessFittingFeature();        
    }
}
