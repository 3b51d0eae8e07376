using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// Framework-supplied entry point and shared access to Inspire application icon.
    /// </summary>
    public static class IconLoader
    {
        private static string _manufacturerIconPath;

        /// <summary>
        /// The standard icon is loaded at type initialization, so IconImageSource is set before
        /// SetManufacturer is ever called.
        /// </summary>
        static IconLoader()
        {
            _manufacturerIconPath = string.Empty;
            Initialize();
        }

        public static ImageSource IconImageSource { get; private set; }

        /// <summary>
        /// The value is a path relative to the framework assembly folder, and the icon is reloaded
        /// at once.
        /// </summary>
        public static void SetManufacturer(string manufacturer)
        {
            _manufacturerIconPath = manufacturer;
            Initialize();
        }

        private static void Initialize()
        {
            // Get the folder where the framework assembly is.
            string baseDirectory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // While _manufacturerIconPath is empty, Combine returns just the base directory, which
            // is why the IsNullOrEmpty check has to come first.
            string manuIconPath = Path.Combine(baseDirectory, _manufacturerIconPath);
            string stdIconPath = Path.Combine(baseDirectory, "Inspire.ico");

            // Priority order: manufacturer Icon > Inspire Icon
            if (!string.IsNullOrEmpty(_manufacturerIconPath) &&
                File.Exists(manuIconPath))
            {
                // If neither file exists, IconImageSource keeps its previous value, which is null
                // on the first load.
                IconImageSource = Get16x16BitmapFrame(manuIconPath);
            }
            else if (File.Exists(stdIconPath))
            {
                IconImageSource = Get16x16BitmapFrame(stdIconPath);
            }
        }

        /// <summary>
        /// Search the .ico for a 16x16 BitmapFrame representation and return that.
        /// Otherwise, return the smallest BitmapFrame representation.
        /// </summary>
        private static BitmapFrame Get16x16BitmapFrame(string iconPath)
        {
            BitmapDecoder decoder = BitmapDecoder.Create(
                                            new Uri(iconPath),
                                            BitmapCreateOptions.DelayCreation,
                                            BitmapCacheOption.Default
                                    );

            // FirstOrDefault takes the first 16-pixel-wide frame if the file has more than one, such as
            // the same size at two colour depths.
            var matchingFrame = decoder.Frames.FirstOrDefault(f => f.Width == 16);

            if (matchingFrame == null)
            {
                // First throws if the decoder returns no frames.
                matchingFrame = decoder.Frames.OrderBy(f => f.Width).First();
            }

            return matchingFrame;
        }
    }
}
