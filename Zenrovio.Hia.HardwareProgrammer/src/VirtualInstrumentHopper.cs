using System.Reflection;
using Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// An object that will simulate a target instrument - Hopper.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class VirtualInstrumentHopper :  VirtualInstrumentTatra
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="side"> Side of the hearing aid, (0 = Left, 1 = Right)</param>
        /// <param name="storageManager"> Storage manager for the virtual instrument. Must be before initialize() is called since it is used to identify whether the HArdware programmer is running in Standalone mode</param>
        public VirtualInstrumentHopper(int side, IStorageManager storageManager)
            : base(side, storageManager)
        {
        }
    }
}
