namespace Zenrovio.Hia.HardwareProgrammer
{

    using System.Collections.Generic;

    /// <summary>
    /// Interface for detection what configuration files are currently being used
    /// </summary>
    public interface IVirtualInstrumentConfigDetector : System.IDisposable
    {
        /// <summary>
        /// Gets the current configurations.
        /// </summary>
        /// <returns></returns>
        List<string> GetCurrentConfigurations();
    }
}
