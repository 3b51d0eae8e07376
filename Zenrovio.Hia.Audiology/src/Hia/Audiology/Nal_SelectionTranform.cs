/*
 * Selection transforms numbered 0 to 4 by order, RealEarInsertionGain first.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum Nal_SelectionTranform
   {
      RealEarInsertionGain,
      RealEarAidedGain,
      TwoCCCouplerGain,
      EarSimulator,
      SpeechOGram,
   }
}
