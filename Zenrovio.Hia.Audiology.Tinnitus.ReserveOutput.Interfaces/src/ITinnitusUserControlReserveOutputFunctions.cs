using System.Collections.Generic;
using Zenrovio.Hia.Audiology.InternalProviders;

namespace Zenrovio.Hia.Audiology.Tinnitus.ReserveOutput.Interfaces
{
    /// <summary>
    /// Reserve output values of the tinnitus user (level) control.
    /// </summary>
    public interface ITinnitusUserControlReserveOutputFunctions : IAudiologyProvider
    {
        /// <summary>
        /// Every reserve output value the user control can take (taper values).
        /// </summary>
        IEnumerable<double> GetAllReserveOutputTaperValues();

        /// <summary>
        /// The reserve output value now set.
        /// </summary>
        int GetCurrentReserveOutputValue();
    }
}
