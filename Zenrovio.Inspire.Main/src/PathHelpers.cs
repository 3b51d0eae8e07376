using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Provides helper functions when dkaling with the app.config settings.
    /// </summary>
    public class PathHelpers
    {
        public static string GetExecutingPath()
        {
            // Returns the configured path from AppSettings.ConfigPath.
            return AppSettings.ConfigPath;
        }
    }
}
