/*
 * Microphone position: UndisturbedField 0 by default, HeadSurface 1, by declaration order.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum NalMic
   {
      UndisturbedField,
      HeadSurface,
   }
}
