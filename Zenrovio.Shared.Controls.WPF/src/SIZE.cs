/*
 * Integer width/height pair laid out like the Win32 SIZE structure.
 */
namespace Zenrovio.Shared.Controls.WPF;

internal struct SIZE
{
    public int                  cx;
    public int                  cy;
}
