/*
 * Win32 monitor fallbacks: no monitor, the primary one, or the nearest one.
 */
namespace Zenrovio.Shared.Controls.WPF;

internal enum MONITOR : uint
{
    DEFAULTTONULL       = 0,
    DEFAULTTOPRIMARY    = 1,
    DEFAULTTONEAREST    = 2
}
