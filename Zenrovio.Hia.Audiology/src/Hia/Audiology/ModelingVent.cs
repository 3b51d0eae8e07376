namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Unknown is zero; the remaining members run from closed to open.
   /// </summary>
   public enum ModelingVent
   {
      Unknown,
      Occluded,
      Small,
      Medium,
      Large,
      Open,
      Coupler,
      Vented,
      None = 8,
      FullyOccluded = 9,
      SuperTight = 10,
      Tight = 11,
      Leaky = 12,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        Sleeve = 13,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        FullShell = 14,
        OPED = 15,
        Occlusion = 16
    }
}
