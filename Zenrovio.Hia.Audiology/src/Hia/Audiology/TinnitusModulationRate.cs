/*
 * Modulation rates: Off is 0, then Slow, Medium and Fast follow.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum TinnitusModulationRate
   {
      Off,
      Slow,
      Medium,
      Fast,
   }
}
