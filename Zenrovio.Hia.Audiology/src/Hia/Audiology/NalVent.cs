/*
 * Vent choices ordered Tight 0 through Open 5; declaration order sets values.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum NalVent
   {
      Tight,
      Occluded,
      One_mm,
      Two_mm,
      Three_mm,
      Open
   }
}
