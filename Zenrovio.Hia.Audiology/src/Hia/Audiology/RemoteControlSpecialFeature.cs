namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Explicit values from 0; None means no special feature.
   /// </summary>
   public enum RemoteControlSpecialFeature
   {
      None = 0,
      InitiateSelfCheck = 1,
      StartStopAudioStream = 2,
      VoiceIQ = 3,
      JumpToMemory4 = 4,
      TinnitusTherapyToggle = 5,
      Home = 6,
      // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
      Favorite = 7,
      // Members that the Opal instruments (Zenrovio.Hia.Audiology.Instrument.Opal) name.
      WindStatus = 8,
      DirectClassic = 9,
      // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
      EnvironmentControl = 10,
      MemoryControl = 11,
      Mute = 12,
      UserGainControl = 13,
      VolumeControl = 14
   }
}
