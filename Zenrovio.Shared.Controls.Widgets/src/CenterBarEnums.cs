/*
 * Alignment and appearance enums. Center and Rectangle are zero, the defaults.
 */
namespace Zenrovio.Shared.Controls.Widgets {
	public enum CenterBarAlignment {
		Center	= 0,
		Left	= 1,
		Right	= 2,
	}
		
	public enum CenterBarAppearanceStyle {
		Rectangle	= 0,
		Wedge 		= 1,
	}
}
