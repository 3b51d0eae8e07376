using System.Collections.Generic;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Tinnitus.ReserveOutput.Interfaces
{
    /// <summary>
    /// Headroom of the tinnitus bands, which limits how far the tinnitus reserve output can be raised.
    /// </summary>
    public interface ITinnitusBandReserveOutputFunctions : IAudiologyProvider
    {
        /// <summary>
        /// The smallest headroom (dB) of the tinnitus bands.
        /// </summary>
        int GetTinnitusBandMinHeadroom();

        /// <summary>
        /// The smallest band headroom (dB) of each memory, keyed by memory index.
        /// </summary>
        IDictionary<int, int> GetTinnitusBandMinHeadroomPerMemory();

        /// <summary>
        /// Lowers the tinnitus bands so that the requested reserve output fits.
        /// </summary>
        void AdjustBandsToAllowTinnitusReserveOutput(double currentReserveOutput, double requestedMinReserveOutput);
    }
}
