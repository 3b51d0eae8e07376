/*
 * Win32 shell-link path flags; the Flags attribute lets them be combined.
 */
namespace Zenrovio.Shared.Controls.WPF;

using System;

[Flags]
internal enum SLGP
{
    SHORTPATH   = 0x00000001,
    UNCPRIORITY = 0x00000002,
    RAWPATH     = 0x00000004
}
