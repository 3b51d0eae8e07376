namespace Zenrovio.Hia.Audiology
{
   /// <summary>
   /// Average is 0 and IRE is forced to 2, so 1 is unused; members after IRE run from 3.
   /// </summary>
   public enum Recd_Type
   {
      Average,
      IRE = 2,
      HA1_FoamPlug,
      HA2_FoamPlug,
      HA1_EarMold,
      HA2_EarMold,
      ARE,
      AutoREM,
      Computed
   }
}
