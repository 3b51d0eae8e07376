/*
 * RECD types numbered 0 to 2, matching NAL_COUPLER_TYPE's values one for one.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum Nal_Recd_Type
   {
      Predcited,
      HA1,
      HA2,
   }
}
