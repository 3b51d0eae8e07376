/*
 * UpperLeft is zero, so an unset ClipStyle means UpperLeft, not None.
 */
namespace Zenrovio.Shared.Controls.Widgets {
	public enum ClipStyle {
		UpperLeft		= 0,
		UpperRight	= 1,
		None				= 2,
	}
}
