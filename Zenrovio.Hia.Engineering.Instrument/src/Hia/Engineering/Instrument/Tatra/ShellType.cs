namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    /// <summary>
    /// Four shell kinds numbered 0 to 3; the names stand as written.
    /// </summary>
    public enum ShellType
    {
        FS = 0, HS = 1, LP = 2, BE = 3
    }
}
