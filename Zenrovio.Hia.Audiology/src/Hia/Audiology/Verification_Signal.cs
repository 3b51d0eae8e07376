/*
 * Verification signals: SPEECH 0 is default, then PURETONE and SPEECH_NOISE follow.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum Verification_Signal
   {
      SPEECH,
      PURETONE,
      SPEECH_NOISE,
   }
}
