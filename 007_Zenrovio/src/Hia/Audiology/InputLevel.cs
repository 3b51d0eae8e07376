namespace Zenrovio.Hia.Audiology
{
   [System.Reflection.Obfuscation(Exclude = true)]
   public enum InputLevel
   {
      Soft = 1,
      Average = 2,
      Loud = 3,
      HeadRoom = 4,
      // Members of another version of the program that the HIA instrument base (041) names; no file gives their numbers.
      I65 = 5,
      Level55 = 6,
      MPLFull = 7,
      MaximumOutput = 8,
      // Members of another version of the program that the Roxo base (161) names; no file gives their numbers.
      Level200HG = 9,
      // Named by the fitting reports (086) of another version of the program; no file gives their numbers.
      dB90SPL = 10,
      // Other-version names that 063 uses; no file gives their meaning or values.
      Avg = 11,
      LL = 12,
      MPO = 13,
      MPO50 = 14,
      MPO90 = 15,
      UL = 16,
      UncomfortableLoud = 17,
   }
}
