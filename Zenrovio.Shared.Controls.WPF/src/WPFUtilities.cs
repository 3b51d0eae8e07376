using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Helpers over the visual tree, rendering and bitmaps.
    /// </summary>
    public static class WPFUtilities
    {
        /// <summary>
        /// All descendants of type T at most maxDepth levels below root (children are level 1),
        /// in depth-first order; a null root has none.
        /// </summary>
        public static IEnumerable<T> FindVisualDescendants<T>(DependencyObject root, int maxDepth) where T : DependencyObject
        {
            var found = new List<T>();
            CollectDescendants(root, maxDepth, found);
            return found;
        }

        private static void CollectDescendants<T>(DependencyObject parent, int depthLeft, List<T> found) where T : DependencyObject
        {
            if (parent == null || depthLeft <= 0)
            {
                return;
            }

            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (child is T match)
                {
                    found.Add(match);
                }
                CollectDescendants(child, depthLeft - 1, found);
            }
        }

        /// <summary>
        /// First descendant (depth-first) that satisfies the predicate, or null.
        /// </summary>
        public static DependencyObject FindVisualDescendant(this DependencyObject root, Func<DependencyObject, bool> predicate)
        {
            if (root == null)
            {
                return null;
            }

            int count = VisualTreeHelper.GetChildrenCount(root);
            for (int i = 0; i < count; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(root, i);
                if (predicate(child))
                {
                    return child;
                }

                DependencyObject found = FindVisualDescendant(child, predicate);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// First descendant of type T (depth-first), or null.
        /// </summary>
        public static T FindVisualDescendantByType<T>(this DependencyObject root) where T : DependencyObject
        {
            return (T)FindVisualDescendant(root, d => d is T);
        }

        /// <summary>
        /// Nearest ancestor of type T, or null; the element itself is not considered.
        /// </summary>
        public static T FindVisualAncestorByType<T>(this DependencyObject element) where T : DependencyObject
        {
            DependencyObject current = element == null ? null : VisualTreeHelper.GetParent(element);
            while (current != null)
            {
                if (current is T match)
                {
                    return match;
                }
                current = VisualTreeHelper.GetParent(current);
            }

            return null;
        }

        /// <summary>
        /// Rendering tier of the machine: 0 no graphics hardware acceleration, 1 partial, 2 full.
        /// </summary>
        public static int GetRenderingTier()
        {
            return RenderCapability.Tier >> 16;
        }

        /// <summary>
        /// Makes the window that shows the visual render in software.
        /// </summary>
        public static void DisableHardwareAcceleration(Visual visual)
        {
            if (visual == null)
            {
                return;
            }

            if (PresentationSource.FromVisual(visual) is HwndSource hwndSource)
            {
                hwndSource.CompositionTarget.RenderMode = RenderMode.SoftwareOnly;
            }
        }

        /// <summary>
        /// Renders the element into a bitmap at the given dots per inch. An element that has not
        /// been laid out (e.g. never shown) is measured and arranged at its desired size first.
        /// </summary>
        public static RenderTargetBitmap BuildRenderTargetBitmapOfControl(this FrameworkElement control, double dpi)
        {
            if (control.ActualWidth <= 0.0 || control.ActualHeight <= 0.0)
            {
                control.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                control.Arrange(new Rect(control.DesiredSize));
                control.UpdateLayout();
            }

            double scale = dpi / 96.0;
            int pixelWidth = (int)Math.Ceiling(control.ActualWidth * scale);
            int pixelHeight = (int)Math.Ceiling(control.ActualHeight * scale);

            var bitmap = new RenderTargetBitmap(Math.Max(1, pixelWidth), Math.Max(1, pixelHeight), dpi, dpi, PixelFormats.Pbgra32);
            bitmap.Render(control);
            return bitmap;
        }

        /// <summary>
        /// Writes the bitmap to the file as PNG, replacing the file if it exists.
        /// </summary>
        public static void SaveToPng(BitmapSource bitmap, string fileName)
        {
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (var stream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
            {
                encoder.Save(stream);
            }
        }
    }
}
