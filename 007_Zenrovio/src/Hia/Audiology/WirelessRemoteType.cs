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
   }
}
