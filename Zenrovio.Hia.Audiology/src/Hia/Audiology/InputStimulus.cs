namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Undefined is -1, so the zero value is Sinusoid, not Undefined.
   /// </summary>
   public enum InputStimulus
   {
      Undefined = -1,
      Sinusoid,
      Speech,
      Composite,
      UserDefined,
      Noise = 4,
      Steady = 5,
      // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
      DAL = 6,
      QuietRoom = 7,
      RealSpeech = 8,
      SPL_BTE_Equiv = 9,
      Soft = 10,
      // Members that the Roxo base (Zenrovio.Hia.Audiology.InstrumentBase.Roxo) names.
      FlatSpeechTwoCC = 11,
      OpenEarFlatSpeech = 12,
      // Named by the fitting reports (Zenrovio.Hia.Fitting.Reports).
      ENVIRONMENTAL_MICS = 13,
      TELECOIL = 14,
      SOUNDFIELD_FIXED_GAIN_REFERENCE = 15,
      // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
      Comfortable = 16,
      // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
      Clinical = 17,
      IEC711 = 18,
      ITE_50dB = 19,
      ITE_90dB = 20,
      LTASS = 21,
      OSPL = 22,
      Off = 23,
      SPL = 24,
      Test = 25,
      // Names that Zenrovio.Inspire.Main uses.
      Ear = 26,
      FlatInspiro = 27,
      Live = 28,
      Quiet = 29,
      REM = 30,
      Smooth = 31,
      Stim65DBSpl = 32,
      Tones = 33,
   }
}
