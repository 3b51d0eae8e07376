/*
 * Makes one top-level window owned by another by writing the owner handle into the GWL_HWNDPARENT
 * slot of the window to be owned.
 */
using System;
using System.Runtime.InteropServices;

namespace Zenrovio.Inspire.Main
{
    public static class Win32TopLevelWindowHelpers
    {
        private const int GWL_HWNDPARENT = -8;  //nIndex value for SetWindowLong method used to set owner window

        [DllImport("user32.dll")]
        private static extern int SetWindowLong(HandleRef hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
        public static extern IntPtr GetParent(IntPtr hWnd);

        public static bool SetHwndAsOwner(HandleRef handleOfWindowToBeOwned, HandleRef handleOfOwnerWindow)
        {
            // Both handles are checked first; a zero handle throws ArgumentException before any
            // Win32 call is made.
            if(handleOfWindowToBeOwned.Handle == IntPtr.Zero)
            {
                throw new ArgumentException("Handle of window to be owned is NULL");    
            }

            if(handleOfOwnerWindow.Handle == IntPtr.Zero)
            {
                throw new ArgumentException("Handle of owner window is NULL");        
            }

            int returnValue = 
                SetWindowLong(handleOfWindowToBeOwned, GWL_HWNDPARENT, handleOfOwnerWindow.Handle.ToInt32());

            // SetWindowLong returns the value previously stored in that slot, or zero on failure;
            // this method reports true when that value is nonzero.
            return returnValue != 0;
        }
    }
}
