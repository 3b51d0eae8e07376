using System;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology.Communications.Services;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// Handle class that is used by the ProgrammingService as its cached instrument handle.
    /// </summary>
	public class InstrumentHandleWrapper : IAudiologyInstrumentHandle
    {
        /// <summary>
        /// Set once in the constructor and never null after that, because the constructor rejects
        /// null.
        /// </summary>
        private InstrumentHandle _engineeringHandle;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="engineeringHandle">Reference to the engineering handle that this wraps</param>
        public InstrumentHandleWrapper(Zenrovio.Hia.Engineering.FirmwareCommunications.InstrumentHandle engineeringHandle)
        {
            // Rejecting null here means EngineeringHandle never returns null.
            if (engineeringHandle == null)
            {
                throw new ArgumentNullException("engineeringHandle");
            }

            _engineeringHandle = engineeringHandle;
        }

        /// <summary>
        /// Returns the engineering handle
        /// </summary>
        public Zenrovio.Hia.Engineering.FirmwareCommunications.InstrumentHandle EngineeringHandle
        {
            get { return _engineeringHandle; }
        }
    }
}
