namespace Zenrovio.Shared.Controls.Widgets {
	/// <summary>
	/// Explicit values keep stored and serialized settings stable.
	/// </summary>
	public enum MarkerShape {
		TallNarrowArrowHead	= 0,
		ShortWideArrowHead	= 1,
		None	= 2,
		// Other-version names that 063 uses; no file gives their meaning or values.
		Diamond = 3,
	}
}
