/*
 * Each corner owns one bit, and the side values combine two corners. LeftTop | RightBottom gives
 * 5, and All gives 15. Test a corner with a bitwise AND against its flag.
 */
using System;

namespace Zenrovio.Shared.Controls.Widgets {
	// Flag Enumeration
	[Flags]
	public enum RoundedCornerLocations {
		None		= 0,
		LeftTop 		= 1,		// 00000001
		RightTop 		= 2,		// 00000010
		RightBottom 		= 4,		// 00000100
		LeftBottom 		= 8,		// 00001000
		Left 		= LeftTop | LeftBottom,			// 00001001
		Top 			= LeftTop | RightTop,			// 00000011
		Right 		= RightTop | RightBottom,		// 00000110
		Bottom 	= LeftBottom | RightBottom,	// 00001100
		All  		= LeftTop | RightTop | RightBottom | LeftBottom,// 00001111
		
        
    }
}
