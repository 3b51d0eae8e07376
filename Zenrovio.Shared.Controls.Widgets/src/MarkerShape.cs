namespace Zenrovio.Shared.Controls.Widgets {
	/// <summary>
	/// Explicit values keep stored and serialized settings stable.
	/// </summary>
	public enum MarkerShape {
		TallNarrowArrowHead	= 0,
		ShortWideArrowHead	= 1,
		None	= 2,
		// Names that 063 uses.
		Diamond = 3,
	}
}
