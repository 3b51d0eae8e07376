namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// OldStyle is the default value.
   /// </summary>
   public enum PrintMode
   {
      OldStyle,
      Speech_2ccGain,
   }
}
