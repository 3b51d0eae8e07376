namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Unknown is zero, so an unset action reads as Unknown.
   /// </summary>
   public enum SwapFitUserAction
   {
      Unknown,
      ReceiverChange,
      SwapFit,
      // Members of another version of the program that the HIA instrument base (041) names; no file gives their numbers.
      Invalid = 3,
      Pairing = 4
   };
}
