/*
 * Returns AppSettings.ConfigPath as the folder InternationalAudioFileProvider scans for audio
 * files.
 */
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    public sealed class PathHelpers
    {
        public static string GetExecutingPath()
        {
            return AppSettings.ConfigPath;
        }
    }
}
