namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// None is zero; later members count up from 1 in declaration order.
   /// </summary>
   public enum RealEarMode
   {
      None = 0,
      Average,      //From a single average measurement
      Measured,     //Dispense measured REUG2Cpl applied to the flat gain
      Custom,
      AdvancedMeasured,
      AutoREM, //Auto REM
      // Named by the fitting reports (Zenrovio.Hia.Fitting.Reports).
      EREAR = 6,
      REAR_TO_EREAR = 7,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        Classic = 8,
        Quick = 9,
        RealEarModelV2 = 10,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        AutoActive = 11,
        Coupler = 12,
        Ear = 13,
        REAG = 14,
        RealEar = 15,
        UnaidedAOA = 16,
        // Names that Zenrovio.Inspire.Main uses.
        AdvancedRemCollect = 17,
        HybridBypassRealEarMeasurement = 18,
        Length = 19,
        SSIOnly = 20,
        SSIPlusGain = 21,
        TargetConformed2cc = 22,
        UseTargetCurve = 23,
        ZenrovioREM = 24,
    }
}
