namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Values are explicit and not in declaration order: Disabled is 11 and Telecoil is 9. Stored
   /// numbers depend on them, so never renumber; check a new value against every member already
   /// listed.
   /// </summary>
   public enum MemoryEnvironment
   {
      Normal = 1,
      Music = 2,
      SmallGroup = 3,
      Crowd = 4,
      RestaurantParty = 5,
      Traffic = 6,
      TheatreDistance = 7,
      Telephone = 8,
      AutomaticTelephone = 13,
      Disabled = 11,
      Telecoil = 9,
      Autocoil = 12,
      FM = 14,
      Television = 15,
      MusicJazz = 16,
      MusicRock = 17,
      MusicClassical = 18,
      MusicCountry = 19,
      PediatricNoise = 22,
      NormalOffset0db = 23,
      NormalOffsetMinus6db = 24,
      NormalOffsetMinus10db = 25,
      NormalOffsetMinus16db = 26,
      NormalOffsetMinus40db = 27,
      Tinnitus = 28,
      AutomaticWirelessOff = 29,
      TelecoilLoop = 30,
      Mute = 31,
      Outdoors = 32,
      /// <summary>
      /// The dB variants are not numbered in attenuation order, so never derive the level from the
      /// value arithmetically.
      /// </summary>
      ReceiveStreamingFromAcousticMicOn0dB = 45,
      ReceiveStreamingFromAcousticMicOnMinus3dB = 57,
      ReceiveStreamingFromAcousticMicOnMinus6dB = 46,
      ReceiveStreamingFromAcousticMicOnMinus9dB = 58,
      ReceiveStreamingFromAcoustic = 47,
      ReceiveStreamingFromNonAcousticMicOn0dB = 51,
      ReceiveStreamingFromNonAcousticMicOnMinus3dB = 59,
      ReceiveStreamingFromNonAcousticMicOnMinus6dB = 52,
      ReceiveStreamingFromNonAcousticMicOnMinus9dB = 60,
      ReceiveStreamingFromNonAcoustic = 53,
      Streaming = 48,
      DtcResponseA = 61,
      DtcResponseB = 62,
      DtcResponseC = 63,
      DtcResponseD = 64,
      TelephoneOffsets = 65,
      PassthroughExternalMicCommunication = 66,
   }
}
