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
      // A member of another version of the program that the Opal instruments (016) name; no file gives its number.
      Custom = 3,
      // Named by the fitting views (123) of another version of the program; no file gives their numbers.
      MiniQ = 4,
      None = 5
   }
}
