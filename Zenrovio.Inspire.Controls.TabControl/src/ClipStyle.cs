namespace Zenrovio.Inspire.Controls.TabControl
{
	/// <summary>
	/// Border shape of the tab control: square (None), rounded at the ArcLocations corners (Arc),
	/// or with its upper-left corner cut off at 45 degrees (Chamfer).
	/// </summary>
	public enum ClipStyle
	{
		None,
		Arc,
		Chamfer
	}
}
