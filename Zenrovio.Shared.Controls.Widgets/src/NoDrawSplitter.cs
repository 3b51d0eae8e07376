using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
	/// <summary>
	/// A splitter that paints nothing.
	/// </summary>
	public class NoDrawSplitter : Splitter
	{
		/// <summary>
		/// Leaving this empty suppresses all painting of the splitter, while it still allows
		/// dragging.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
		}
	}
}
