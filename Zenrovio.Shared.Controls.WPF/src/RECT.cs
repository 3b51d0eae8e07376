namespace Zenrovio.Shared.Controls.WPF;

using System.Runtime.InteropServices;

/// <summary>
/// Field order must match the native RECT layout (left, top, right, bottom) for marshalling.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct RECT
{
    private int                 _left;
    private int                 _top;
    private int                 _right;
    private int                 _bottom;

    public int Left => _left;
    public int Top => _top;
    public int Width => _right - _left;
    public int Height => _bottom - _top;
}
