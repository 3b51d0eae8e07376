/*
 * Declares user32 window functions and uses them to close the splash screen window.
 */
using System;
using System.Runtime.InteropServices;

namespace Zenrovio.Inspire.Main
{
	public struct Win32
	{
		[ DllImport( "user32.dll", CharSet = CharSet.Auto, SetLastError = true ) ]
		public static extern IntPtr FindWindow( string className, string windowName );

		[ DllImport( "user32.dll", CharSet = CharSet.Auto, SetLastError = true ) ]
		public static extern int SendMessage( IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam );

		[ DllImport( "user32.dll", CharSet = CharSet.Auto, SetLastError = true ) ]
		public static extern int PostMessage( IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam );

		public const int WM_CLOSE = 0x0010;

        public static void CloseSplashScreen()
        {
            // A null window name matches any title, so the lookup is by window class alone; when
            // nothing matches, zero comes back and no message is sent.
            IntPtr hWndSplash = FindWindow("InspireSplashScreen", null);

            if (hWndSplash != IntPtr.Zero)
            {
                // PostMessage queues WM_CLOSE and returns at once, without waiting for the splash
                // window to close.
                PostMessage(hWndSplash, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
            }
        }
	}
}
