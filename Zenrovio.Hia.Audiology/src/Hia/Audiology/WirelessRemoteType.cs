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
      // A member that the Opal instruments (016) name.
      Custom = 3,
      // Named by the fitting views (123).
      MiniQ = 4,
      None = 5
   }
}
