/*
 * Bandwidth kinds: BroadBand 0 is the default, NarrowBand is 1 here.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum Nal_BandWidth
   {
      BroadBand,
      NarrowBand,
   }
}
