/*
 * Describes the frequency layout used for curves, firmware channels, real-time data and tinnitus
 * bands: band counts, frequency arrays and two thresholds.
 */
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology
{
   public interface IFrequencySetProvider
   {
      /// <summary>
      /// Bandwidths and DSP band limits come in product and firmware pairs, read separately.
      /// </summary>
      int ProductBandwidth { get; }
      int FirmwareBandwidth { get; }
      int MaxProductDSPBands { get; }
      int MaxFirmwareDSPBands { get; }
      int FrequencyCount { get; }
      /// <summary>
      /// Arrays come back as int[], so callers can write into what they receive.
      /// </summary>
      int[] CurveFrequencies { get; }
      int[] ModeledResponseFrequencies { get; }
      int[] Audiometric100HzThirdOctaveCurveFrequencies { get; }
      int[] ThirdOctaveCurveFrequencies { get; }
      int[] FirmwareChannelCenterFrequencies { get; }
      int[] FirmwareChannelCenterDisplayedFrequencies { get; }
      int[] DualCompressionRMSFrequencies { get; }
      /// <summary>
      /// Real-time and tinnitus bands are sequences of band objects, not frequency arrays.
      /// </summary>
      IEnumerable<RealTimeDataBand> RealTimeDataBands { get; }
      IEnumerable<TinnitusBandDefinition> TinnitusBands { get; }
      int[] AudiometerPlayableFrequencies { get; }
      double FrequencyTranslationThreshold { get; }
      double SpatialHearingThreshold { get; }

      int[] WOLAChannelCenters { get; }
   }
}
