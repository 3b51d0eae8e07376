/*
 * Coupler types with PREDICTED at 0, shifting HA1 and HA2 to 1, 2.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum NAL_COUPLER_TYPE
   {
      PREDICTED,
      HA1_COUPLER,
      HA2_COUPLER,
   };
}
