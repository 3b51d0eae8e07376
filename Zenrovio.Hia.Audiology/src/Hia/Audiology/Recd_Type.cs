/*
 * Sources of RECD data numbered mostly implicitly, with value 1 left unused, then explicit numbers
 * from 10 to 23.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum Recd_Type
   {
      Average,
      /// <summary>
      /// IRE jumps to 2, so the implicit members that follow run 3 to 9: HA1_FoamPlug 3,
      /// HA2_FoamPlug 4 and Computed 9.
      /// </summary>
      IRE = 2,
      HA1_FoamPlug,
      HA2_FoamPlug,
      HA1_EarMold,
      HA2_EarMold,
      ARE,
      AutoREM,
      Computed,
      // Named by the fitting reports (Zenrovio.Hia.Fitting.Reports).
      RealEarWithProgrammingTestBox = 10,
      StandardTestFittingSystemBox = 11,
      Average8kHz = 12,
      Average70dBSPL = 13,
      DirectMeasurement = 14,
      ProgrammingTestBox = 15,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        AnotherDeviceDesiredResponse = 16,
        AutoAcc = 17,
        CurrentlyConnectedDevice = 18,
        ManualDesiredResponse = 19,
        NotUsed = 20,
        SavedAdvancedMeasured = 21,
        UseAdvancedRealEarModelError = 22,
        UseMeasuredRecd = 23
    }
}
