// The conversion of a rendered WPF bitmap into a GDI+ image, for the report's WPF graphs and legend, whose images go into
// the printed reports.
using System.IO;
using System.Windows.Media.Imaging;

namespace Zenrovio.Inspire.Main
{
	public static class BitmapSourceExtensions
	{
		/// <summary>
		/// The bitmap as a GDI+ bitmap of the same pixels (through PNG, which keeps transparency).
		/// </summary>
		public static System.Drawing.Bitmap BitmapFromSource(this BitmapSource source)
		{
			using (MemoryStream stream = new MemoryStream())
			{
				PngBitmapEncoder encoder = new PngBitmapEncoder();
				encoder.Frames.Add(BitmapFrame.Create(source));
				encoder.Save(stream);
				stream.Position = 0;
				using (System.Drawing.Bitmap decoded = new System.Drawing.Bitmap(stream))
				{
					return new System.Drawing.Bitmap(decoded);
				}
			}
		}
	}
}
