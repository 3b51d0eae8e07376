/*
 * Supplies RabbitPlus low-end tapers for five adjustment names and labels for the Nuance table mic
 * attenuation steps. Every other name goes to the QuailPlus low-end lookup. The two methods are
 * linked: the Nuance taper has three steps, matching the three labels filled in.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument.QuailPlus;
using static Zenrovio.Hia.Audiology.AudiologyTranslator;
using static InspireStringEnums.AudiologyStringKeys;

namespace Zenrovio.Hia.Audiology.Instrument.RabbitPlus
{
  public class RabbitPlusLowEndTaperLookup : QuailPlusLowEndTaperLookup
  {
    public override Taper GetAdjustmentTaper(string adjustmentName)
    {
      switch (adjustmentName)
      {
        // Both channel-0 tapers stay at zero in both steps. Channel 1 changes in its second step,
        // to -1.5 for maximum attenuation and 0.29688 for slope.
        case "MNR_AHL_MaxAttnBelowTk_Ch0_Custom":
          return new Taper((IEnumerable<double>) new double[] { 0.0, 0.0 });
        case "MNR_AHL_MaxAttnBelowTk_Ch1_Custom":
          return new Taper((IEnumerable<double>) new double[] { 0.0, -1.5 });
        case "MNR_AHL_SlopeBelowTk_Ch0_Custom":
          return new Taper((IEnumerable<double>) new double[] { 0.0, 0.0 });
        case "MNR_AHL_SlopeBelowTk_Ch1_Custom":
          return new Taper((IEnumerable<double>) new double[] { 0.0, 0.29688 });
        // Three steps, one for each label written at indices 0, 1 and 2 in
        // FillPerformanceStringList.
        case "NuanceTableMicStreamingMicrophoneAttenuation":
          return new Taper((IEnumerable<double>) new double[] { 0.0, 50.0, 100.0 });
        default:
          return base.GetAdjustmentTaper(adjustmentName);
      }
    }

    public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
    {
      // An entry already in performanceStringTable takes precedence over both the Nuance branch
      // and the base method.
      if (performanceStringTable.ContainsKey(adjustmentName))
        return performanceStringTable[adjustmentName];
      // The length comes from the taper count; the Nuance taper above gives 3, so indices 0 to 2
      // fit.
      string[] performanceStringList = new string[taperForThisAdjustment.Count];
      if (adjustmentName == "NuanceTableMicStreamingMicrophoneAttenuation")
      {
        performanceStringList[0] = GetString(NuanceTableMicStreamingMicrophoneAttenContinuous);
        performanceStringList[1] = GetString(NuanceTableMicStreamingMicrophoneAttenStrong);
        performanceStringList[2] = GetString(NuanceTableMicStreamingMicrophoneAttenMaximum);
        return performanceStringList;
      }
      return base.FillPerformanceStringList(adjustmentName, taperForThisAdjustment);
    }
  }
}
