/*
 * Same member names and values 0 to 3 as VolumeControlDirectionMode.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum TinnitusUserControlDirectionMode
   {
      Decrease,
      Increase,
      FixedLowerVC,
      FixedRaiseVC,
   }
}
