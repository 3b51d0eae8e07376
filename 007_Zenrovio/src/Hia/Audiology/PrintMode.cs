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
   }
}
