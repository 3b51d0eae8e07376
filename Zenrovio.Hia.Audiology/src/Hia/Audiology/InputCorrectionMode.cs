/*
 * Input correction choices, Sinusoid first at 0, then speech variants 1 to 3.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum InputCorrectionMode
   {
      Sinusoid,
      SpeechLinear,
      SpeechIHAFF,
      SpeechDSLIO,
   }
}
