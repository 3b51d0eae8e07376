/*
 * Product family IDs no longer supported, each pinned to an explicit number.
 */
namespace Zenrovio.Hia.Audiology
{
   [System.Reflection.Obfuscation(Exclude = true)]
   public enum NoLongerSupportedProductFamilyIDs
   {
      SoundTrac = 726,
   }
}
