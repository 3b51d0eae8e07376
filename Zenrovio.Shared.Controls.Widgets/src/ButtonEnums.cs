/*
 * Two enums with identical members. Normal is zero, the default value.
 */
namespace Zenrovio.Shared.Controls.Widgets {
	public enum ButtonType {
		Normal	= 0,
		Toggle	= 1,
		Radio	= 2,
	}


	public enum RoundButtonType {
		Normal	= 0,
		Toggle	= 1,
		Radio	= 2,
	}
}
