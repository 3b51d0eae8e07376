/*
 * Actions for a medium push-and-hold, numbered implicitly 0 to 2.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum MediumDurationPushAndHoldType
   {
      StopStartAudioStream,
      ResetToUseGain,
      JumpToMemory4
   }
}
