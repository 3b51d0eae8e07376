/*
 * Conversions between real-ear and coupler measures, each named as source to target, implicitly
 * numbered 0 to 12.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum Transformation
   {
      /// <summary>
      /// Values follow declaration order, so inserting a member shifts every later value.
      /// </summary>
      RealEarAidedResponseToTwooccCouplerSPL,
      RealEarAidedResponseToTwooccCouplerSPLUsingMLE,
      RealEarAidedResponseToRealEarInsertionGain,
      RealEarAidedResponseToRealEarSimulatedResponse,
      RealEarAidedResponseToRealEarSimulatedResponseSpeechInputs,
      RealEarInsertionGainToTwooCCCouplerSPL,
      RealEarInsertionGainToRealEarAidedResponse,
      RealEarInsertionGainToTwooCCCouplerGain,
      TwoCCCouplerGainRealEarAidedResponse,
      TwoCCCouplerGainToRealEarInsertionGain,
      TwoCCCouplerSPLToRealEarInsertionGain,
      TwoCCCouplerSPLToRealEarAidedResponse,
      /// <summary>
      /// Last member, value 12, with no MLE unlike its neighbour above.
      /// </summary>
      TwoCCCouplerSPLToRealEarAidedResponseNoMLE,
   }
}
