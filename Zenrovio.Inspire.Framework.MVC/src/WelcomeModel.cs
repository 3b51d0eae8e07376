/*
 * Sealed welcome model that cannot be created from outside and has no members.
 */
namespace Zenrovio.Inspire.Framework.MVC
{
  public sealed class WelcomeModel
  {
    private WelcomeModel()
    {
    }
  }

}
