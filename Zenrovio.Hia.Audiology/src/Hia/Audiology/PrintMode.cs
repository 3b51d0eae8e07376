namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// OldStyle is the default value.
   /// </summary>
   public enum PrintMode
   {
      OldStyle,
      Speech_2ccGain,
      // Named by the fitting reports (Zenrovio.Hia.Fitting.Reports).
      USE_MODEL_PRINT = 2,
      // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
      FiveCC = 3,
      Manikin = 4,
      // Names that Zenrovio.Inspire.Main uses.
      PrintOrExport = 5,
   }
}
