/*
 * Language kinds: NonTonal is 0 and the default, Tonal is 1.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum NalLaungageType
   {
      NonTonal,
      Tonal,
   }
}
