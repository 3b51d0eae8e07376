/*
 * Fill style and scroll behavior enums. Solid and Unlocked are zero, the defaults.
 */
namespace Zenrovio.Shared.Controls.Widgets {
	public enum FilledCenterBarFillStyle {
		Solid	= 0,
		Gradient	= 1,
		Hatch	= 2,
	}

	public enum FilledCenterBarScrollBehavior {
		Unlocked	= 0,
		Locked		= 1,
	}
}
