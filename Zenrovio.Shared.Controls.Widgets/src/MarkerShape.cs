namespace Zenrovio.Shared.Controls.Widgets {
	/// <summary>
	/// Explicit values keep stored and serialized settings stable.
	/// </summary>
	public enum MarkerShape {
		TallNarrowArrowHead	= 0,
		ShortWideArrowHead	= 1,
		None	= 2,
		// Names that Zenrovio.Inspire.Main uses.
		Diamond = 3,
	}
}
