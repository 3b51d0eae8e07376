/*
 * Two software kinds: BrandingUtility is 0 and MfgSuite is 1.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum ZenrovioSoftware
   {
      BrandingUtility,
      MfgSuite
   }
}
