/*
 * A group box whose caption is drawn anti-aliased by setting the hint before base painting.
 */
using System.Drawing.Text;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
	public class AntiAliasGroupBox : GroupBox
	{
		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
			base.OnPaint(e);
		}
	}
}
