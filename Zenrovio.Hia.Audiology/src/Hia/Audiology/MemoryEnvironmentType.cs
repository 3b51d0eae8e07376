namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Groups MemoryEnvironment values into kinds; order defines the stored numbers.
   /// </summary>
   public enum MemoryEnvironmentType
   {
      Simple,
      Telephone,
      TelephoneOffsets,
      Music,
      Disabled,
      ReceiveStreamingOffsets,
      DirectToConsumer,
      Auto = 7,
      Coil = 8,
      Loop = 9,
      Stream = 10,
      StreamingEnv = 11,
      Telecoil = 12,
      // Members that the best fit (Zenrovio.Hia.Audiology.BestFit) names.
      TopBottom = 13,
      // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
      Broken = 14,
      CommunicationList = 15,
      DynamicAmbient = 16,
      MemoryManualSynced = 17,
      Normal = 18,
      PhoneReceiveCenterStreamingMic = 19,
      Standard = 20,
      Streaming = 21,
      T2N = 22,
      T2S = 23,
      TelephoneList = 24,
      TelephonePosition = 25,
      // Members that the Tatra100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tatra100) names.
      DIR = 26,
      FIR = 27,
      TinnitusMasking = 28,
      // Members that the Tesla100 instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Tesla100) names.
      DTCUser = 29,
      Program = 30,
      // Named by the communications layer (Zenrovio.Inspire.Framework.Communications).
      FittingRange1 = 31,
      NoiseBlocker = 32,
      // Named by the Hydra family (Zenrovio.Hia.Audiology.Instrument.Hydra).
      TwinMic = 33,
      // Named by the NightHawk family (Zenrovio.Hia.Audiology.Instrument.NightHawk).
      Custom = 34,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        EnvironmentReceive = 35,
        EnvironmentReceiver = 36,
        EnvironmentStreamBoost = 37,
        EnvironmentStreamCompensation = 38,
        FrequencyModulation = 39,
        MemoriesForE2E = 40,
        PhoneIndicatorInSettingsLibrary = 41,
        eController = 42,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Diagnostics = 43,
        Input = 44,
        Offset = 45,
        PhoneStreaming = 46,
        ReceiveStream = 47,
        StreamerToHAMixed = 48,
        TelecoilInputProgram = 49,
        TelephoneInputProgram = 50,
        // Names that Zenrovio.Inspire.Main uses.
        Communication = 51,
    }
}
