/*
 * Reports whether one fitting instrument supports a given real-ear measurement feature. It
 * distinguishes lack of support in the instrument from lack of an open/closed acoustic plumbing
 * choice.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;

    public class RemSideManager
    {
        private readonly FittingInstrument _FittingInstrument;

        public RemSideManager(FittingInstrument fi)
        {
            _FittingInstrument = fi;
        }

        /// <summary>
        /// GetSupportedStatus returns only the first three values.
        /// </summary>
        public enum SupportedStatuses
        {
            NotSupportedByInstrument,
            NotSupportedByAcousticPlumbing,
            Supported,
            // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
            NotSupported,
            ReadWrite,
            // Names that Zenrovio.Inspire.Main uses.
            Allowed,
            Available,
            CanLoadStandAlone,
            DoesNotSupport,
            InternalOnly,
            NA,
            None,
            Recommended,
            Smartfit,
            SupportedButNotSelected,
            isSupported,
        }

        public SupportedStatuses GetSupportedStatus(AudiologyFeature RealEarMeasurementFeature)
        {
            // A missing instrument or one lacking the feature gives NotSupportedByInstrument. The
            // plumbing-choice feature is checked only once the requested feature is supported,
            // giving Supported or NotSupportedByAcousticPlumbing.
            IAudiologyInstrument instrument = _FittingInstrument.Instrument;

            if (instrument != null &&
                instrument.Definition.SupportsAudiologyFeature(RealEarMeasurementFeature))
            {
                // It is supported ... check for acoustic plumbing.
                if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.HasOpenClosedAcousticPlumbingChoice))
                {
                    return SupportedStatuses.Supported;
                }
                else
                {
                    return SupportedStatuses.NotSupportedByAcousticPlumbing;
                }
            }

            return SupportedStatuses.NotSupportedByInstrument;
        }
    }
}
