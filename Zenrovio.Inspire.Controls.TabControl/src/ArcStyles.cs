/*
 * Enumeration with two values, None and Arc, naming an arc style.
 */
namespace Zenrovio.Inspire.Controls.TabControl
{
	public enum ArcStyles
	{
		None,
		Arc
	}
}
