/*
 * Mic state during tinnitus: MicEnabled 0 is default, MicMuted is 1.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum TinnitusMuteMicEnabled
   {
      MicEnabled,
      MicMuted,
   }
}
