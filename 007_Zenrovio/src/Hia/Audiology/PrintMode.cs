namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// OldStyle is the default value.
   /// </summary>
   public enum PrintMode
   {
      OldStyle,
      Speech_2ccGain,
      // Named by the fitting reports (086) of another version of the program; no file gives their numbers.
      USE_MODEL_PRINT = 2,
      // Named by the fitting views (123) of another version of the program; no file gives their numbers.
      FiveCC = 3,
      Manikin = 4,
      // Other-version names that 063 uses; no file gives their meaning or values.
      PrintOrExport = 5,
   }
}
