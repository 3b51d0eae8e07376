namespace Zenrovio.Hia.Engineering.Firmware
{
    /// <summary>
    /// Identifies which kind of application requests a firmware definition.
    /// </summary>
    public enum ConsumerApplicationType
    {
        FittingApplication = 0,
        InternalApplication,
        None,
        Professional = 3,
        // Members of another version of the program that the HIA instrument base (041) names; no file gives their numbers.
        HI = 4,
        // Named by the HIA communications base (022) of another version of the program; no file gives their numbers.
        CustomerCare = 5,
        Legacy = 6,
        Recovery = 7,
        // Named by the fitting logic (033) of another version of the program; no file gives their numbers.
        InspirePal = 8
    }
}
