/*
 * Adult 0, Child 1, or derive the group from a birth date.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum Nal2AdultChild
   {
      Adult,
      Child,
      CalculateFromBirthDate
   }
}
