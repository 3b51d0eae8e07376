namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Advanced is zero, so the default is Advanced.
   /// </summary>
   public enum WirelessRemoteType
   {
      Advanced,
      Intermediate,
      Basic,
      // A member that the Opal instruments (Zenrovio.Hia.Audiology.Instrument.Opal) name.
      Custom = 3,
      // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
      MiniQ = 4,
      None = 5
   }
}
