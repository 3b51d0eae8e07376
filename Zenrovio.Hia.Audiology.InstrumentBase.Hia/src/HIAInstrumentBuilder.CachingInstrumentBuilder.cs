/*
 * Part of the HIA instrument builder. It holds the builder's shared logger and the parameter
 * caching switch exposed through ICachingInstrumentBuilder. It also holds two static tests that
 * decide behavior from an instrument's product family, style and circuit features.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    using log4net;
    using Zenrovio.Hia.Audiology.BestFit;
    using Zenrovio.Hia.Audiology.Data;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.TargetGeneration;
    using Zenrovio.Hia.Engineering.Data;
    using Zenrovio.Hia.Engineering.Firmware.Memory;

    public abstract partial class HIAInstrumentBuilder : ICachingInstrumentBuilder
    {
        #region Implementation

        protected HIAInstrumentBuilder()
        {
        }

        /// <summary>
        /// True only for a known firmware family that is outside every excluded family. Topaz Three
        /// is a partial exception: it passes only with ITC style, so Topaz Three BTE gives false
        /// and Topaz Three ITC gives true.
        /// </summary>
        private static bool ShouldLoadPublicBrandingWithCreationParameters(AudiologyInstrumentConfig config)
        {
            return config.ProductFamily.ToFirmware() != Firmware.Unknown
                && !config.ProductFamily.IsTopazOneProductFamily()
                && !config.ProductFamily.IsTopazTwoProductFamily()
                && (!config.ProductFamily.IsTopazThreeProductFamily() || config.Style == Style.ITC)
                && !config.ProductFamily.IsOpalOneProductFamily()
                && !config.ProductFamily.IsHumpbackProductFamily()
                && !config.ProductFamily.IsHydraProductFamily()
                && !config.ProductFamily.IsVelradexProductFamily()
                ;
        }

        protected static readonly ILog m_log = LogManager.GetLogger(typeof(HIAInstrumentBuilder));

        /// <summary>
        /// Needs both the dual omni circuit feature and an ITC or BTE style. StyleID is a uint, so
        /// each Style value is cast before comparing.
        /// </summary>
        public static bool IsDualOmniConfiguration(HIAInstrument hiaInst)
        {
            return hiaInst.Definition.SupportsCircuitFeature(CircuitFeatures.DualOmni)
                && (hiaInst.Definition.AudiologyInstrumentConfig.StyleID == (uint)Style.ITC
                        || hiaInst.Definition.AudiologyInstrumentConfig.StyleID == (uint)Style.Bte);
        }

        #endregion

        #region ICachingInstrumentBuilder Members

        /// <summary>
        /// Reads and writes the backing flag directly, with no other side effect in this accessor.
        /// </summary>
        public bool UseParameterCaching
        {
            get { return _useParameterCaching; }
            set { _useParameterCaching = value; }
        }

        #endregion

        private int _ultraLowFeqLastBandIndex = 1;
    }
}
