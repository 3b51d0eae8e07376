/*
 * Fetches parameter name lists for an instrument configuration from one IAudiologyParametersData
 * created once in the static constructor and shared by every call. Each of the three methods
 * passes the same configuration fields to its matching data call, along with the firmware
 * configuration string: product family, style, matrix output, gain and slope, design group and
 * circuit feature package. Each method returns that call's list as is.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Data;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    internal static class ParametersFactory
    {
        /// <summary>
        /// Assigned only by the static constructor, so the data object is created once and reused
        /// by all callers.
        /// </summary>
        private static readonly IAudiologyParametersData _params;

        static ParametersFactory()
        {
            // With as, an object that does not implement IAudiologyParametersData leaves _params
            // null rather than throwing here.
            _params = new AudiologyDataFactory().Create("IAudiologyParametersData") as IAudiologyParametersData;
        }

        public static List<string> GetFullOnGainParameters(AudiologyInstrumentConfig config, string fwConfig)
        {
            return _params.GetFullOnGainParameters(config.ProductFamilyID,
                config.StyleID,
                config.Matrix.Output,
                config.Matrix.Gain,
                config.Matrix.Slope,
                config.DesignGroupID,
                config.CircuitFeaturePackageID,
                fwConfig);
        }

        public static List<string> GetPerformanceParameters(AudiologyInstrumentConfig config, string fwConfig)
        {
            return _params.GetPerformanceParameterSet(config.ProductFamilyID,
                config.StyleID,
                config.Matrix.Output,
                config.Matrix.Gain,
                config.Matrix.Slope,
                config.DesignGroupID,
                config.CircuitFeaturePackageID,
                fwConfig);
        }

        public static List<string> GetCreationParameters(AudiologyInstrumentConfig config, string fwConfig)
        {
            return _params.GetCreationParameters(config.ProductFamilyID,
                config.StyleID,
                config.Matrix.Output,
                config.Matrix.Gain,
                config.Matrix.Slope,
                config.DesignGroupID,
                config.CircuitFeaturePackageID,
                fwConfig);
        }
    }
}
