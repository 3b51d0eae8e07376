/*
 * Win32 window-data indices for GetWindowLong-style calls; the values are fixed by Win32.
 */
namespace Zenrovio.Shared.Controls.WPF;

internal enum GWL
{
    WNDPROC     = -4,
    HINSTANCE   = -6,
    HWNDPARENT  = -8,
    STYLE       = -16,
    EXSTYLE     = -20,
    USERDATA    = -21,
    ID          = -12
}
