namespace Zenrovio.Shared.Controls.WPF;

using System;

/// <summary>
/// Extended window styles (GWL.EXSTYLE); the values are fixed by the Windows API.
/// </summary>
[Flags]
internal enum WS_EX : uint
{
    TRANSPARENT = 0x00000020
}
