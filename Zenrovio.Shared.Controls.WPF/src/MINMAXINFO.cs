/*
 * Mirrors the Win32 MINMAXINFO layout; the five POINT fields must keep this order to match native
 * memory.
 */
namespace Zenrovio.Shared.Controls.WPF;

internal struct MINMAXINFO
{
    public POINT                ptReserved;
    public POINT                ptMaxSize;
    public POINT                ptMaxPosition;
    public POINT                ptMinTrackSize;
    public POINT                ptMaxTrackSize;
}
