/*
 * Experience levels; ExperiencedUser is 0, so it is the default value.
 */
namespace Zenrovio.Hia.Audiology
{
   public enum NAL2ExperienceLevel
   {
      ExperiencedUser,
      NewUser,
   }
}
