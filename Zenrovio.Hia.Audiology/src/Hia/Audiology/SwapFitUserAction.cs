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
      // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
      Invalid = 3,
      Pairing = 4
   };
}
