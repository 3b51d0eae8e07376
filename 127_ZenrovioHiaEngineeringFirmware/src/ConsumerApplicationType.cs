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
    }
}
