namespace  Zenrovio.Hia.Engineering.Firmware.Specification
{
    /// <summary>
    /// The entry point for proper creation of the IFirmwareDefinitionFile. Pass a loader to the creation interface.
    /// </summary>
    public interface IFirmwareDefinitionLoader
    {
        /// <summary>
        /// Creates (constructs if not previously constructed) and returns the Firmware Definition file for client use.
        /// </summary>
        /// <param name="firmwareDefinitionFileFromCodeBuilder">The builder for construction of the data model</param>
        /// <returns>The constructed file</returns>
        IFirmwareDefinitionFile Create(IFirmwareDefinitionFileFromCodeBuilder firmwareDefinitionFileFromCodeBuilder);
    }
}
