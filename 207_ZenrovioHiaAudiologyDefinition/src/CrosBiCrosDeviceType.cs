namespace Zenrovio.Hia.Audiology.Definition
{
    public enum CrosBiCrosDeviceType
    {
        /// <summary>
        /// HearingAidOnly = 0 is the default value, so an unset role means a device with no
        /// CROS/BiCROS role.
        /// </summary>
        HearingAidOnly = 0,
        Transmitter,
        Receiver,
        Cros = 3,
        Slave = 4,
        LinkedMasterStandAlone = 5,
        LinkedSlaveMemoryIndex0 = 6
    }
}
