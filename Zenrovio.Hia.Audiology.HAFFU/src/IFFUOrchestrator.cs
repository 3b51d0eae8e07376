/*
 * Declares what an instrument firmware-upgrade orchestrator must offer: running an upgrade for one
 * instrument definition, loading a preprocessor buffer, reporting an address and a length,
 * filtering serialized memory blocks, and collecting XML-named memory blocks and channels.
 */
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Zenrovio.Hia.Audiology.HAFFU
{
    public interface IFFUOrchestrator
    {
        void Run(FFUCommDef thisInstrument, string currentFW, string newFW, DateTime powerOnDelayExpiration);
        void RunPart2(FFUCommDef thisInstrument);
        void RunPart3(FFUCommDef thisInstrument);
        void LoadPreprocessorBuffer(FFUCommDef def, HIAInstrument instrument, int Platform = 0);
        uint GetRenoSSIStartAddress();
        uint GetRenoSSILength();
        List<string> GetMemoryBlockInclusionCollection();
        string FilterSerializedMemoryBlocksAndAddSpecifiedParametersToPreserve(string serializedMemoryBlocks);
        void RFProfile(string profile);
        /// <summary>
        /// Fills the caller-supplied list instead of returning one; the channel method below does
        /// the same.
        /// </summary>
        void AddToListOfMemoryBlocksMentionedInXMLNode(IAudiologyInstrument ai, XmlNode node, List<MemoryTypeID> MemoryTypeIDList);
        void AddToListOfChannelsMentionedInXMLNode(XmlNode node, List<int> chanList);
    }
}
