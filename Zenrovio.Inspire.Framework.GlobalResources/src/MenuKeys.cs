// The menu-state values a command returns (enabled 1, unchecked 0), as
// Zenrovio.Inspire.Main's ICommand documents them.
namespace Zenrovio.Inspire.Framework.GlobalResources
{
    public static class MenuKeys
    {
        public const int Menu_UNCHECKED = 0;
        public const int Menu_ON = 1;
    }
}
