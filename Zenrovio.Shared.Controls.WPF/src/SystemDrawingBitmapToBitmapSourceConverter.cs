/*
 * Turns a System.Drawing.Bitmap into a WPF BitmapSource for one-way binding, drawing a labelled
 * placeholder when no bitmap is bound at design time.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Zenrovio.Shared.Controls.WPF
{
    [ValueConversion(typeof(System.Windows.Controls.Image), typeof(String))]
    public class SystemDrawingBitmapToBitmapSourceConverter : IValueConverter
    {
        /// <summary>
        /// Frees the GDI bitmap handle that GetHbitmap creates.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr hObject);
        // Converts a System.Drawing.Bitmap to BitmapSource
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var bitmap = value as System.Drawing.Bitmap;

            //Provide a place holder image in a designer
            if (bitmap == null && (bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue == true)
            {
                // A 100 by 100 image with a red border and centred text, so the bound image still
                // shows a size and position in the designer.
                bitmap = new System.Drawing.Bitmap(100, 100);
                using (Graphics g = Graphics.FromImage(bitmap))
                using (System.Drawing.SolidBrush sb = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(128, System.Drawing.Color.Pink)))
                using (Pen p = new System.Drawing.Pen(System.Drawing.Brushes.Red, 2))
                {
                    using (StringFormat sf = new StringFormat(StringFormat.GenericTypographic))
                    {
                        sf.Alignment = StringAlignment.Center;
                        sf.LineAlignment = StringAlignment.Center;
                        Rectangle bounds = new System.Drawing.Rectangle(0, 0, 100, 100);
                        g.DrawRectangle(p, bounds);
                        g.DrawString("Placeholder", System.Drawing.SystemFonts.StatusFont, Brushes.Black, new RectangleF(0, 0, 100, 100), sf);
                    }
                }
            }

            return ConvertToBitmapSource(bitmap);
        }

        /// <summary>
        /// GetHbitmap makes a GDI copy of the bitmap, and CreateBitmapSourceFromHBitmap copies its
        /// pixels into the BitmapSource. The handle is deleted in finally, even if creation throws.
        /// A null bitmap or zero handle returns null.
        /// </summary>
        public static BitmapSource ConvertToBitmapSource(System.Drawing.Bitmap bitmap)
        {
            if (bitmap == null) return null;
            BitmapSource bitmapSource;

            var bhandle = bitmap.GetHbitmap();
            if (bhandle != IntPtr.Zero)
            {
                try
                {
                    // A zero palette and Int32Rect.Empty take the whole image with no palette.
                    bitmapSource = Imaging.CreateBitmapSourceFromHBitmap(
                            bhandle, IntPtr.Zero, Int32Rect.Empty,
                            BitmapSizeOptions.FromEmptyOptions());
                }
                finally
                {
                    DeleteObject(bhandle);
                }
            }
            else return null;
            
            return bitmapSource;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
