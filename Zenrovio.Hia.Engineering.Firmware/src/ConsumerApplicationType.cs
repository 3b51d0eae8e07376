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
        // Members that the HIA instrument base (041) names.
        HI = 4,
        // Named by the HIA communications base (022).
        CustomerCare = 5,
        Legacy = 6,
        Recovery = 7,
        // Named by the fitting logic (033).
        InspirePal = 8
    }
}
