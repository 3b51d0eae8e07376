/*
 * Limiting choices: off at 0, multi-channel 1, wide-band 2, implicitly numbered.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum NalLimiting
   {
      LimitingOff,
      MultiChannelLimiting,
      WideBandLimiting,
   }
}
