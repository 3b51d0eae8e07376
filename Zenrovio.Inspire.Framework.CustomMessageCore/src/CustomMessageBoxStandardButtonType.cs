/*
 * Lists the standard buttons that CustomMessageBoxStandardButton maps to a translated label and a
 * result string.
 */
namespace Zenrovio.Inspire.Framework.CustomMessageCore
{
    public enum CustomMessageBoxStandardButtonType
    {
        Ok = 0x00000000,
        Cancel = 0x00000001,
        Yes = 0x00000002,
        No = 0x00000004,
        Abort = 0x00000008,
        Retry = 0x00000010,
        Ignore = 0x00000020,
    }
}
