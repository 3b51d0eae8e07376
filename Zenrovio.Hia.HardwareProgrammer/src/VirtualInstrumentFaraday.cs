using System.Reflection;
using Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// An object that will simulate a target instrument - Faraday NFMI Ear Level.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class VirtualInstrumentFaraday : VirtualInstrumentTatra
    {
        /// <summary>
        /// Starts true, so a new Faraday instrument reports NFMI as enabled until a caller changes
        /// it.
        /// </summary>
        private bool _NFMI_Status = true;
        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="side"> Side of the hearing aid, (0 = Left, 1 = Right)</param>
        /// <param name="storageManager"> Storage manager for the virtual instrument. Must be before initialize() is called since it is used to identify whether the HArdware programmer is running in Standalone mode</param>
        public VirtualInstrumentFaraday(int side, IStorageManager storageManager)
            : base(side, storageManager)
        {
        }

        #region Properties

        /// <summary>
        /// Simulate NFMI enbaled status
        /// </summary>
        public virtual bool NFMI_Status
        {
            // Virtual so a more specific simulated instrument can report its own NFMI state
            // without touching the backing field.
            get { return _NFMI_Status; }
            set { _NFMI_Status = value; }
        }

        #endregion
    }
}
