/*
 * Pairs a read-only IFBCInitAndMSGCalculator with a settable LimitFeedbackOnCurve switch.
 */
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.Firmware
{
   public interface IFBCInitAndMSGCalculation
   {
      IFBCInitAndMSGCalculator FBCInitAndMSGCalculator { get;}
      bool LimitFeedbackOnCurve { get; set; }
   }
}
