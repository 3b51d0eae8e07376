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
        // Members that the HIA instrument base (Zenrovio.Hia.Audiology.InstrumentBase.Hia) names.
        HI = 4,
        // Named by the HIA communications base (Zenrovio.Hia.Audiology.CommunicationsBase.Hia).
        CustomerCare = 5,
        Legacy = 6,
        Recovery = 7,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        InspirePal = 8
    }
}
