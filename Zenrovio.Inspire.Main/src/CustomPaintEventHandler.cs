using System.Windows.Forms;
namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Handles a custom paint event.
	/// </summary>
	/// <param name="sender">The sender</param>
	/// <param name="e">The paint arguments</param>
	public delegate void CustomPaintEventHandler(object sender, PaintEventArgs e);
}
