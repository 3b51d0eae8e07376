/*
 * Provides the slide lookup and display that both advertisement pages use, plus the page that
 * cycles through the slides on a timer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Inspire.Setup
{
    /// <summary>
    /// Shown while installing: the manufacturer's slides from Slides\{slides}\{targetAudience}
    /// (else Slides\{slides}), one after another every ten seconds.
    /// </summary>
    public partial class AdvertisementPage : Page
    {
        private readonly List<string> _slides;
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(10) };
        private int _current;

        public AdvertisementPage(string slides, string targetAudience)
        {
            InitializeComponent();
            _slides = SlideFiles.Find(slides, targetAudience);
            if (_slides.Count > 0)
            {
                SlideFiles.Show(Slide, _slides[0]);
            }
            if (_slides.Count > 1)
            {
                // The index wraps with modulo, so three slides show in the order 0, 1, 2, 0, 1 and
                // so on.
                _timer.Tick += (s, e) => SlideFiles.Show(Slide, _slides[_current = (_current + 1) % _slides.Count]);
                _timer.Start();
                // Stopping the timer on Unloaded keeps it from ticking after the page is gone; a
                // single slide never starts it.
                Unloaded += (s, e) => _timer.Stop();
            }
        }
    }

    internal static class SlideFiles
    {
        private static readonly string[] Extensions = { ".png", ".jpg", ".jpeg", ".bmp", ".gif" };

        internal static List<string> Find(string slides, string targetAudience)
        {
            // Resolved against the current working directory, so the slides are found only when
            // the setup runs from its own folder.
            var root = Path.Combine(Environment.CurrentDirectory, "Slides", slides ?? string.Empty);
            var folder = string.IsNullOrEmpty(targetAudience) ? root : Path.Combine(root, targetAudience);
            if (!Directory.Exists(folder))
            {
                folder = root;
            }
            // Neither folder exists, so there is nothing to show.
            if (!Directory.Exists(folder))
            {
                return new List<string>();
            }
            // Only files with the listed image extensions are kept, in case-insensitive name
            // order, so file names set the slide order.
            return Directory.GetFiles(folder)
                .Where(f => Extensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                .OrderBy(f => f, StringComparer.OrdinalIgnoreCase)
                .ToList();
        }

        internal static void Show(Image image, string file)
        {
            // Find returns full paths, so an absolute URI loads each file directly.
            image.Source = new BitmapImage(new Uri(file, UriKind.Absolute));
        }
    }
}
