using System.Drawing.Text;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
	/// <summary>
	/// Radio button that draws its text anti-aliased.
	/// </summary>
	public class AntiAliasRadioButton : RadioButton
	{
		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
			base.OnPaint(e);
		}
	}

}
