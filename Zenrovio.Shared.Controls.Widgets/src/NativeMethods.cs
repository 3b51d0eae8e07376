/*
 * Holds Win32 constants, structs and user32 imports for window placement and tooltip messages; the
 * private constructor keeps it from being instantiated.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

namespace Zenrovio.Shared.Controls.Widgets
{
	/// <summary>
	/// Win32 declarations used by the widgets.
	/// </summary>
	public sealed class NativeMethods
	{
		#region Constants

		/// <summary>
		/// Used as the insert-after handle in SetWindowPos to place a window above all non-topmost
		/// windows.
		/// </summary>
		public static readonly IntPtr HWND_TOPMOST = new IntPtr(-1);	
		/// <summary>
		/// 0x80000000 exceeds int.MaxValue, so unchecked keeps the bit pattern as a negative int.
		/// </summary>
		public const int WS_POPUP = unchecked((int)0x80000000);

		#endregion

		#region PInvoke
		
		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Auto)]
			public struct TOOLINFO {
			public int cbSize;
			public int flags;
			public IntPtr hwnd;
			public IntPtr uId;
			public RECT rect;
			public IntPtr hinst;
			[MarshalAs(UnmanagedType.LPTStr)]
			public string text;
			public IntPtr lparam;
		
			public TOOLINFO (int flags)
			{
				// cbSize must hold the marshaled size so the receiving control can read the
				// struct.
				this.cbSize = Marshal.SizeOf(typeof(TOOLINFO));
				this.flags= flags;
				this.hwnd = IntPtr.Zero;
				this.uId = IntPtr.Zero;
				this.rect = new RECT(0, 0, 0, 0);
				this.hinst= IntPtr.Zero;
				this.text = "";
				this.lparam = IntPtr.Zero;
			}
		}

		[StructLayout(LayoutKind.Sequential, Pack=1)]
			public struct RECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
			public RECT(
				int left,
				int top,
				int right,
				int bottom)
			{
				this.left = left;
				this.top = top;
				this.right = right;
				this.bottom = bottom;
			}
			/// <summary>
			/// Converts a corner and a size into edges, e.g. (10,20) with 30x40 gives right 40,
			/// bottom 60.
			/// </summary>
			public RECT(Point topLeft, Size size)
			{
				this.left = topLeft.X;
				this.top = topLeft.Y;
				this.right = topLeft.X + size.Width;
				this.bottom = topLeft.Y + size.Height;
			}
		}
		
		[DllImport("user32")]
		public static extern bool SetWindowPos (
			IntPtr hWnd,					// handle to window
			IntPtr hWndInsertAfter,	// placement-order handle
			int x,							// horizontal position
			int y,							// vertical position
			int cx,							// width
			int cy,							// height
			int flags						// window-positioning options
			);
		
		/// <summary>
		/// This overload passes a TOOLINFO by reference; the one below passes a plain integer.
		/// </summary>
		[DllImport("user32")]
		public static extern IntPtr SendMessage(
			IntPtr hWnd,
			int Msg,
			int wParam,
			ref TOOLINFO lParam);
		
		[DllImport("user32")]
		public static extern IntPtr SendMessage(
			IntPtr hWnd,
			int Msg,
			int wParam,
			int lParam);

		#endregion

		#region Constructors
		
		private NativeMethods()
		{
		}
	
		#endregion
	}
}
