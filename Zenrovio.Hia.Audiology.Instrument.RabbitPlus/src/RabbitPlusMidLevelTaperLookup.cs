/*
 * Supplies RabbitPlus mid-level tapers for five adjustment names and labels for the Nuance table
 * mic attenuation steps, sending all other names to the QuailPlus mid-level lookup. The three-step
 * Nuance taper matches the three labels filled in by FillPerformanceStringList.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument.QuailPlus;
using static Zenrovio.Hia.Audiology.AudiologyTranslator;
using static InspireStringEnums.AudiologyStringKeys;

namespace Zenrovio.Hia.Audiology.Instrument.RabbitPlus
{
  public class RabbitPlusMidLevelTaperLookup : QuailPlusMidLevelTaperLookup
  {
    public override Taper GetAdjustmentTaper(string adjustmentName)
    {
      switch (adjustmentName)
      {
        // Unlike the low-end tier, both channels share the same nonzero second step: -1.5 for
        // maximum attenuation and 0.29688 for slope.
        case "MNR_AHL_MaxAttnBelowTk_Ch0_Custom":
          return new Taper((IEnumerable<double>) new double[] { 0.0, -1.5 });
        case "MNR_AHL_MaxAttnBelowTk_Ch1_Custom":
          return new Taper((IEnumerable<double>) new double[] { 0.0, -1.5 });
        case "MNR_AHL_SlopeBelowTk_Ch0_Custom":
          return new Taper((IEnumerable<double>) new double[] { 0.0, 0.29688 });
        case "MNR_AHL_SlopeBelowTk_Ch1_Custom":
          return new Taper((IEnumerable<double>) new double[] { 0.0, 0.29688 });
        // Three steps, which match labels 0, 1 and 2 below.
        case "NuanceTableMicStreamingMicrophoneAttenuation":
          return new Taper((IEnumerable<double>) new double[] { 0.0, 50.0, 100.0 });
        default:
          return base.GetAdjustmentTaper(adjustmentName);
      }
    }

    public override string[] FillPerformanceStringList(string adjustmentName, Taper taperForThisAdjustment)
    {
      // A table entry for the name is returned before the Nuance branch or the base method is
      // tried.
      if (performanceStringTable.ContainsKey(adjustmentName))
        return performanceStringTable[adjustmentName];
      // Sized by the taper count, which is 3 for the Nuance taper above, covering indices 0 to 2.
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
