namespace Zenrovio.Hia.Audiology
{
   [System.Reflection.Obfuscation(Exclude = true)]
   public enum InputLevel
   {
      Soft = 1,
      Average = 2,
      Loud = 3,
      HeadRoom = 4,
      // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
      I65 = 5,
      Level55 = 6,
      MPLFull = 7,
      MaximumOutput = 8,
      // Members that the Roxo base (Zenrovio.Hia.Audiology.InstrumentBase.Roxo) names.
      Level200HG = 9,
      // Named by the fitting reports (Zenrovio.Hia.Fitting.Reports).
      dB90SPL = 10,
      // Names that Zenrovio.Inspire.Main uses.
      Avg = 11,
      LL = 12,
      MPO = 13,
      MPO50 = 14,
      MPO90 = 15,
      UL = 16,
      UncomfortableLoud = 17,
   }
}
