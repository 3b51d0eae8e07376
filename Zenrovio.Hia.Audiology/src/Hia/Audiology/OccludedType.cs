/*
 * InvalidType is 0, so an unset OccludedType reads as invalid.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum OccludedType
   {
      InvalidType = 0,
      EarBud = 1,
      CIC = 2,
   }
}
