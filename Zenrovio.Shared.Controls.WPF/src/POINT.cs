/*
 * Integer x/y pair laid out like the Win32 POINT structure.
 */
namespace Zenrovio.Shared.Controls.WPF;

internal struct POINT
{
    public int                  x;
    public int                  y;
}
