namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// None is zero, so the default is no remote.
   /// </summary>
   public enum WirelessRemoteStyle
   {
      None,
      RemoteControl,
      CPED,
      LightningAdapter,
   }
}
