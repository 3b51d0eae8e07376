using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100
{
    /// <summary>
    /// Knows where a family keeps its active wireless (CM3) memory set: the block that holds the in-use
    /// index, the parameter that holds it, and the two wireless-information blocks that index 1 and 2 name.
    /// </summary>
    public class SerializationHelper
    {
        private readonly MemoryTypeID _cm3MemoryBlock;
        private readonly MemoryTypeID _wirelessInfo1;
        private readonly MemoryTypeID _wirelessInfo2;

        public SerializationHelper(MemoryTypeID cm3MemoryBlock,
            ParamIdentifier inUseParamIdentifier,
            MemoryTypeID wirelessInfo1,
            MemoryTypeID wirelessInfo2)
        {
            _cm3MemoryBlock = cm3MemoryBlock;
            InUseParameter = inUseParamIdentifier;
            _wirelessInfo1 = wirelessInfo1;
            _wirelessInfo2 = wirelessInfo2;
        }

        /// <summary>
        /// The parameter of the CM3 block that holds the active wireless memory index.
        /// </summary>
        protected ParamIdentifier InUseParameter { get; private set; }

        public MemoryTypeID GetCM3Block()
        {
            return _cm3MemoryBlock;
        }

        /// <summary>
        /// Index 1 and 2 name the two wireless-information blocks; any other index names none (Invalid).
        /// </summary>
        public MemoryTypeID ConvertActiveCM3MemoryIndexToWirelessInformationMemoryTypeID(double activeCM3MemoryIndex)
        {
            if (activeCM3MemoryIndex == 1)
            {
                return _wirelessInfo1;
            }
            if (activeCM3MemoryIndex == 2)
            {
                return _wirelessInfo2;
            }
            return MemoryTypeID.Invalid;
        }

        /// <summary>
        /// The active index the instrument holds now; 0 when its firmware has no such parameter.
        /// </summary>
        public double GetActiveCM3MemoryIndexFromInstrument(EngineeringInstrument engineeringInstrument)
        {
            if (!engineeringInstrument.FirmwareData.ParamExists(_cm3MemoryBlock, InUseParameter, 0))
            {
                return 0;
            }
            return engineeringInstrument.GetParamValue(_cm3MemoryBlock, InUseParameter, 0);
        }

        /// <summary>
        /// The active index held in a serialized CM3 section (Parameter elements with ID and Value);
        /// 0 when the section names none.
        /// </summary>
        public virtual double GetActiveCM3MemoryIndexFromInstrument(string sectionContents)
        {
            string inUseId = (string)ParamIdentifierStrings.Instance.EnumToStringMap[InUseParameter];
            var parameter = XDocument.Parse("<Root>" + sectionContents + "</Root>").Descendants("Parameter")
                .FirstOrDefault(el => (string)el.Attribute("ID") == inUseId);

            double index;
            if (parameter == null || !double.TryParse((string)parameter.Attribute("Value"), NumberStyles.Float, CultureInfo.InvariantCulture, out index))
            {
                return 0;
            }
            return index;
        }

        /// <summary>
        /// The active index held in an in-memory snapshot; 0 when the snapshot holds no CM3 block or no
        /// in-use parameter.
        /// </summary>
        internal double GetActiveCM3MemoryIndexFromInstrument(TatraSerializationObject serializedState)
        {
            TatraSerializationObject.ParameterState[] states;
            if (serializedState == null || !serializedState.DigitalParameterStates.TryGetValue(_cm3MemoryBlock, out states))
            {
                return 0;
            }
            var inUse = states.Where(state => state.ParamID == InUseParameter).ToArray();
            return inUse.Length > 0 ? inUse[0].Value : 0;
        }

        /// <summary>
        /// The saved CM3 block is only taken when the instrument holds no valid active index of its
        /// own (neither 1 nor 2) and the saved data holds one; otherwise the instrument keeps its own
        /// and the saved wireless information is moved into the block the instrument uses.
        /// </summary>
        public bool IsDeserializationOfActiveCM3MemoryIndexNeeded(string sectionContents, EngineeringInstrument engineeringInstrument)
        {
            return IsNeeded(GetActiveCM3MemoryIndexFromInstrument(sectionContents), engineeringInstrument);
        }

        internal bool IsDeserializationOfActiveCM3MemoryIndexNeeded(TatraSerializationObject serializedState, EngineeringInstrument engineeringInstrument)
        {
            return IsNeeded(GetActiveCM3MemoryIndexFromInstrument(serializedState), engineeringInstrument);
        }

        private bool IsNeeded(double savedIndex, EngineeringInstrument engineeringInstrument)
        {
            bool savedIsValid = ConvertActiveCM3MemoryIndexToWirelessInformationMemoryTypeID(savedIndex) != MemoryTypeID.Invalid;
            bool deviceIsValid = ConvertActiveCM3MemoryIndexToWirelessInformationMemoryTypeID(GetActiveCM3MemoryIndexFromInstrument(engineeringInstrument)) != MemoryTypeID.Invalid;
            return savedIsValid && !deviceIsValid;
        }

        /// <summary>
        /// Rewrites the memory type of every serialized Memory element to the given block, so the
        /// parameters are read into that block.
        /// </summary>
        public static string ReplaceActiveCM3MemoryInSourceData(string memoryData, MemoryTypeID targetMemoryTypeID)
        {
            return Regex.Replace(memoryData, "(<Memory\\s+Type=\")[^\"]*(\")", "${1}" + targetMemoryTypeID + "${2}");
        }
    }
}
