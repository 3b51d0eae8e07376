using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public partial class SelfDiagnosisSideManager
    {
        /// <summary>
        /// True when this side holds an instrument whose definition supports self diagnostics
        /// (either generation), the same test the self-diagnosis command proxies make.
        /// </summary>
        public bool IsSupported
        {
            get
            {
                return FittingInstrument != null && FittingInstrument.Instrument != null && FittingInstrument.Instrument.Definition != null
                    && (FittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics)
                        || FittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics2));
            }
        }
    }
}
