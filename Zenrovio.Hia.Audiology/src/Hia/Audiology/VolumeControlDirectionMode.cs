/*
 * Same member names and values 0 to 3 as TinnitusUserControlDirectionMode.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum VolumeControlDirectionMode
   {
      Decrease,
      Increase,
      FixedLowerVC,
      FixedRaiseVC,
   }
}
