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
      // Members of another version of the program that the HIA instrument base (041) names; no file gives their numbers.
      Favorite = 7,
      // Members of another version of the program that the Opal instruments (016) name; no file gives their numbers.
      WindStatus = 8,
      DirectClassic = 9,
      // Named by the fitting views (123) of another version of the program; no file gives their numbers.
      EnvironmentControl = 10,
      MemoryControl = 11,
      Mute = 12,
      UserGainControl = 13,
      VolumeControl = 14
   }
}
