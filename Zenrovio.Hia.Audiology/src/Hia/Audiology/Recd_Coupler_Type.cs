/*
 * Coupler types: REIG is 0 and the default, REAG is 1.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum Recd_Coupler_Type
   {
      REIG,
      REAG,
   }
}
