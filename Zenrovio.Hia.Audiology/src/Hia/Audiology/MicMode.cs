namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Unknown is zero, so an unset field reads as Unknown.
   /// </summary>
   public enum MicMode
   {
      Unknown,
      MicEnabled,
      TelecoilMicMuted,
      TinnitusMicMuted,
      ReceiveStreamSlaveMicOff,
      // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
      AmbOnly = 5,
      Loopback = 6,
      Omni = 7,
      PhoneMic = 8,
      SoundMic = 9,
      Tucoh = 10,
      VentCancellation = 11,
      Directional = 12,
      // Members that the Tesla100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tesla100) names.
      ExtendedHiriseHD = 13,
      HiriseHD = 14,
      MirageMode = 15,
      OtherMicsDisabled = 16,
      // Named by the SoundPoint provider (Zenrovio.Hia.Audiology.Feature.Providers.Tatra.SoundPoint).
      Bypass = 17,
      AudioStreaming = 18
   }
}
