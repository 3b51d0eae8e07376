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
      // Members of another version of the program that the HIA instrument base (041) names; no file gives their numbers.
      CellPhone = 4,
      // Members of another version of the program that the Tesla100 instrument base (031) names; no file gives their numbers.
      HighPerformingRemote = 5
   }
}
