namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Average is zero; the sound-field angles follow in order.
   /// </summary>
   public enum Reug_Type
   {
      Average,
      Soundfield0, 
      Soundfield45,
      Soundfield90,
      AutoREM,
      DSLv5BiaurlCustomMoldCurve,
      DSLv5BinauralReferenceCurve,
      DSLv5UniaurlCustomeMoldCurve,
      Nal_Nl2 = 8,
      // Named by the fitting reports (Zenrovio.Hia.Fitting.Reports).
      Average2cc = 9,
      Average3cc = 10,
      Average4cc = 11,
      DirectMeasurement = 12,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        AutoAcc = 13
    }
}
