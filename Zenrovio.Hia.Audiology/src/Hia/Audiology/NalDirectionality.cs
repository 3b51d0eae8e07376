/*
 * Directionality angles: ZeroDegrees is 0, FortyFiveDegrees is 1, by declaration order.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum NalDirectionality
   {
      ZeroDegrees,
      FortyFiveDegrees,
   }
}
