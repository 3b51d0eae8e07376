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
      // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
      CellPhone = 4,
      // Members that the Tesla100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tesla100) names.
      HighPerformingRemote = 5
   }
}
