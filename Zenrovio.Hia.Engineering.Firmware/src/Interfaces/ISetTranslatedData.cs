namespace Zenrovio.Hia.Engineering.Firmware.Interfaces
{
    /// <summary>
    /// Accesses translated data directly, without updating the related parameters.
    /// </summary>
    public interface ISetTranslatedData
    {
        /// <summary>
        /// Reads and writes the raw value at a DSP address. Parameter settings and change events
        /// are not updated, so they can disagree with memory afterwards.
        /// </summary>
        void SetDataWithoutParameterUpdate(uint dspAddress, ulong value);

        ulong GetDataWithoutParameterUpdate(uint dspAddress);
    }
}
