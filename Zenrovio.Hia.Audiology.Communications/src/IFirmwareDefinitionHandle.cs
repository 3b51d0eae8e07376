namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// An instrument handle that also knows the firmware definition support of its instrument
    /// (an instrument slot returns the same object as its audiology instrument handle).
    /// </summary>
    public interface IFirmwareDefinitionHandle : IAudiologyInstrumentHandle
    {
        IFirmwareDefinitionSupport FirmwareDefinitionSupport { get; }
    }
}
