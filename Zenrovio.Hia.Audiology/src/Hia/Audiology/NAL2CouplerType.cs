/*
 * Two coupler types; HA1_Coupler is 0 here but 1 in NAL_COUPLER_TYPE.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum NAL2CouplerType
   {
      HA1_Coupler,
      HA2_Coupler,
   };
}
