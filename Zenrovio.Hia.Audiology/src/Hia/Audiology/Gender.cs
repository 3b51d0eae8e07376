/*
 * Patient gender, where Unknown is 0 and so the default value.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum Gender
   {
      Unknown,
      Male,
      Female
   }
}
