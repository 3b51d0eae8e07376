namespace Zenrovio.Hia.Engineering
{
    /// <summary>
    /// Values are codes from content group 0x2; Other (-1) stands for any code not listed.
    /// </summary>
    public enum InstrumentCase
    {
        // From content group id 0x2
        OTE = 0x54,
        K13 = 0x36,
        K312 = 0xE2,
        J675 = 0x39,
        RIC = 0xDD,
        RenoRIC = 0xF6,
        Other = -1
    };
}
