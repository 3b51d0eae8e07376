/*
 * Static helper whose only method always returns false, with no environment check.
 */
namespace Zenrovio.Inspire.Framework.GlobalResources
{
    public static class WpfDesignerUtilities
    {
        public static bool IsInDesignMode()
        {
            return false;
        }
    }
}
