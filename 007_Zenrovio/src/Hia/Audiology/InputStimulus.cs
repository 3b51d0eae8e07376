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
      // Members of another version of the program that the HIA instrument base (041) names; no file gives their numbers.
      DAL = 6,
      QuietRoom = 7,
      RealSpeech = 8,
      SPL_BTE_Equiv = 9,
      Soft = 10,
      // Members of another version of the program that the Roxo base (161) names; no file gives their numbers.
      FlatSpeechTwoCC = 11,
      OpenEarFlatSpeech = 12,
      // Named by the fitting reports (086) of another version of the program; no file gives their numbers.
      ENVIRONMENTAL_MICS = 13,
      TELECOIL = 14,
      SOUNDFIELD_FIXED_GAIN_REFERENCE = 15,
      // Named by the fitting logic (033) of another version of the program; no file gives its number.
      Comfortable = 16,
   }
}
