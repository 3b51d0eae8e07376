using System;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.FirmwareCommunications;
using Zenrovio.Hia.Engineering;
using Zenrovio.Framework;

namespace Zenrovio.Hia.Audiology.HAFFU
{
    /// <summary>
    /// The <c>FFUCommDef</c> class defines the objects used
    /// to communciate with instruments.
    /// </summary>
    public class FFUCommDef
    {
        #region data

        private InstrumentHandle m_InstrumentHandle;

        private IFirmwareData m_FirmwareDefinition;

        private IFirmwareProtocol m_FirmwareProtocol;
        private IFirmwareCommands m_FirmwareCommands;

        /// <summary>
        /// The firmware strings start empty rather than null, but their setters pass null through
        /// unchanged.
        /// </summary>
        private string m_DecryptFirmware = string.Empty;

        private string m_VerifyFirmware = string.Empty;

        private string m_CurrentFW = string.Empty;

        private string m_newFW = string.Empty;

        private List<Tuple<string, string>> m_paramsToNotSerialize;

        private List<string> m_preloadParamXMLNodes;

        private List<string> m_blocksToNotSave;
        #endregion

        /// <summary>
        /// Create an instance of the <c>FFUCommDef</c> class.
        /// </summary>
        /// <param name="handle">instance of the <c>InstrumentHandle</c> class</param>
        /// <param name="protocol">instance of the <c>FirmwareProtocol</c> class</param>
        public FFUCommDef(InstrumentHandle handle, IFirmwareProtocol protocol, IFirmwareData firmwareDefinition)
        {
            m_InstrumentHandle = handle;
            m_FirmwareProtocol = protocol;
            if (m_FirmwareProtocol != null)
            {
                // Commands are fetched only when a protocol is given. A null protocol leaves the
                // commands null, so IsInstrumentValid will return false.
                m_FirmwareCommands = m_FirmwareProtocol.GetFirmwareCommands(m_InstrumentHandle);
            }
            m_FirmwareDefinition = firmwareDefinition;

            // The lists start empty rather than null, so callers can add to them at once. Their
            // setters still allow replacing them with null.
            m_paramsToNotSerialize = new List<Tuple<string, string>>();
            m_preloadParamXMLNodes = new List<string>();
            m_blocksToNotSave = new List<string>();
        }

        /// <summary>
        /// Gets the instrument handle of the selected instrument
        /// </summary>
        public InstrumentHandle InstrumentHandle { get { return m_InstrumentHandle; } }

        /// <summary>
        /// Gets the firmware definition.
        /// </summary>
        public FirmwareDefinition FirmwareDefinition
        {
            get
            {
                // The type test runs on every call, so FirmwareDefinition is never cached.
                if (m_FirmwareDefinition is FirmwareDefinition)
                {
                    return (FirmwareDefinition)m_FirmwareDefinition;
                }
                else
                {
                    // Any stored object that is not a FirmwareDefinition makes this getter throw,
                    // including a null one, because "is" is false for null. Callers holding only
                    // an IFirmwareData must use FirmwareData.
                    throw new EngineeringException("FFUCommDef: Not using old objects");
                }
            }
        }

        //In some cases the pipeline code returns an IFirmwareData object instead of a FirmwareDefinition object.
        //Cannot cast between them hence the need for a specific getter to access it.
        public IFirmwareData FirmwareData
        {
            get
            {
                return m_FirmwareDefinition;
            }
        }
        /// <summary>
        /// Gets the Frimware Protocol object.
        /// </summary>
        public IFirmwareProtocol FirmwareProtocol { get { return m_FirmwareProtocol; } }

        /// <summary>
        /// Gets the Firmware Commands object.
        /// </summary>
        public IFirmwareCommands FirmwareCommands { get { return m_FirmwareCommands; } }

        /// <summary>
        /// Firmware to decrypt
        /// </summary>
        public string DecryptFirmware { get { return m_DecryptFirmware; } set { m_DecryptFirmware = value; } }

        /// <summary>
        /// Firmware to verify
        /// </summary>
        public string VerifyFirmware { get { return m_VerifyFirmware; } set { m_VerifyFirmware = value; } }

        /// <summary>
        /// Updated FW for the Vania and Vote
        /// </summary>
        public string NewFW { get { return m_newFW; } set { m_newFW = value; } }

        /// <summary>
        /// Currently loaded FW for the Vania and Vote
        /// </summary>
        public string CurrentFW { get { return m_CurrentFW; } set { m_CurrentFW = value; } }

        /// <summary>
        /// List of parameters and Nodes that need to be filtered out imn the WriteParams loop.
        /// These parameters will be collected and read into memory during the the Require Serialization method.
        /// Reason not to serialize: DSP drops reads and writes due to timing issue or messages will return unsupported error
        /// </summary>
        public List<Tuple<string, string>> ParamsToNotSerialize { get { return m_paramsToNotSerialize; } set { m_paramsToNotSerialize = value; } }

        /// <summary>
        /// List of memory locations that we do not want to save during the WriteCompare loop.
        /// Reason not to save: reading this memory can cause issues. We don't want to save it because it will report
        /// incorrect differences between readmem & writemem.
        /// </summary>
        public List<string> BlocksToNotSave { get { return m_blocksToNotSave; } set { m_blocksToNotSave = value; } }

        /// <summary>
        /// List of nodes that will need information read from memory prior to 
        /// serializing or reading other data from the instrument. This should
        /// only include information which is essential at the time of serialization
        /// or reading.. Reason for this: Information that needs to read from memory 
        /// will require protocol patch. Protocol patch will delete the virtual memory 
        /// for the block, so must read it prior to serialization.
        /// </summary>
        public List<string> PreloadParamNodes { get { return m_preloadParamXMLNodes; } set { m_preloadParamXMLNodes = value; } }

        /// <summary>
        /// This is a struct, so the List indexer returns a copy. To change an element, modify that
        /// copy and assign it back to the list.
        /// </summary>
        public struct InvalidParameterFixup
        {
            public int Chan;
            public MemoryTypeID MemoryBlock;
            public string Name;
            public double NewMax;
            public double NewMin;
            public string AD;
        }

        private List<InvalidParameterFixup> fixupParameters = new List<InvalidParameterFixup>();

        /// <summary>
        /// The setter replaces the whole list and accepts null. Only the initializer guarantees an
        /// empty list.
        /// </summary>
        public List<InvalidParameterFixup> FixupParameters { get { return fixupParameters; } set { fixupParameters = value; } }

        #region Methods
        public Boolean IsInstrumentValid()
        {
            // All four references are set only in the constructor, so this result does not change
            // for the life of the object.
            if (m_InstrumentHandle == null ||
                m_FirmwareDefinition == null ||
                m_FirmwareProtocol == null ||
                m_FirmwareCommands == null)
            {
                return false;
            }
            return true;
        }
        #endregion
    }
}
