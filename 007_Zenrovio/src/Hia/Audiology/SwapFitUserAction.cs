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
   };
}
