using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    /// <summary>
    /// Static helpers that flatten engineering parameters into one display row per parameter and
    /// memory.
    /// </summary>
    public class EngineeringSupportMethods
    {
        /// <summary>
        /// Gets Engineering Data from Multiple Memory Slots
        /// </summary>
        /// <param name="engineeringInstrument"></param>
        /// <param name="memoryTypeIDs"></param>
        /// <param name="enableExpansionPassthrough"></param>
        /// <returns></returns>
        public static List<DisplayParametersFromMultiMemorys> GetEngineeringParameterData(EngineeringInstrument engineeringInstrument, IEnumerable<Hia.Engineering.Firmware.Memory.MemoryTypeID> memoryTypeIDs, bool enableExpansionPassthrough)
        {
            //create list for holding data objects that need to be displayed
            List<DisplayParametersFromMultiMemorys> dataToBeDisplayed = new List<DisplayParametersFromMultiMemorys>();

            //make sure we are not trying to get Engineering Data for all memories
            if (memoryTypeIDs.Any(id => id == Hia.Engineering.Firmware.Memory.MemoryTypeID.AllOfMemory))
                throw new Exception("The memoryTypeIDs collection cannot contain MemoryTypeID.AllOfMemory.  If you need parameters from MemoryTypeID.AllOfMemory, please use the GetEngineeringParameterData overload that takes but one MemoryTypeID");

            //cycle through memory types
            foreach (Hia.Engineering.Firmware.Memory.MemoryTypeID typeID in memoryTypeIDs)
            {
                // AllOfMemory is rejected above, so this call never comes back to the expanding
                // branch of the other overload, and the two overloads cannot recurse forever. A
                // null result means that memory type has no parameter collection.
                List<DisplayParametersFromMultiMemorys> dataPartial = GetEngineeringParameterData(engineeringInstrument, typeID, enableExpansionPassthrough);

                //if there is data, add to the main collection
                if (dataPartial != null)
                {
                    dataToBeDisplayed.AddRange(dataPartial);
                }
            }


            // Rows follow the order of memoryTypeIDs, then the definition list order. An empty
            // input, or memories without collections, gives an empty list, not null.
            return dataToBeDisplayed;

        }

        /// <summary>
        /// This method collects the Standard Engineering Data for display purposes...
        /// </summary>
        /// <param name="engineeringInstrument"></param>
        /// <param name="memoryTypeID"></param>
        /// <param name="enableExpansionPassthrough"></param>
        /// <returns></returns>
        public static List<DisplayParametersFromMultiMemorys> GetEngineeringParameterData(EngineeringInstrument engineeringInstrument, Hia.Engineering.Firmware.Memory.MemoryTypeID memoryTypeID, bool enableExpansionPassthrough)
        {
            //set up return
            List<DisplayParametersFromMultiMemorys> DataToBeDisplayed = null;

            if (memoryTypeID == Hia.Engineering.Firmware.Memory.MemoryTypeID.AllOfMemory)
            {
                // AllOfMemory expands to every other enum value, so the multi-memory overload's
                // check passes.
                IEnumerable<Hia.Engineering.Firmware.Memory.MemoryTypeID> memoryIDs = Enum.GetValues(typeof(Hia.Engineering.Firmware.Memory.MemoryTypeID)).Cast<Hia.Engineering.Firmware.Memory.MemoryTypeID>().Except(new Hia.Engineering.Firmware.Memory.MemoryTypeID[] { Hia.Engineering.Firmware.Memory.MemoryTypeID.AllOfMemory });
                // On this path the result is a list, possibly empty, while a single missing memory
                // below returns null.
                return GetEngineeringParameterData(engineeringInstrument, memoryIDs, enableExpansionPassthrough);
            }


            //get parameter collection, a null collection means it does not exist on this memory type
            IParameterCollection paramCollect = null;

            //create parameter collection
            paramCollect = engineeringInstrument.FirmwareData.GetParameterCollection(memoryTypeID);


            //if collection is null, just retun null (no collection in this memory)
            if (paramCollect == null)
                return null;



            // One display row is produced for each definition, including every channel entry.
            IList<IParamDefinition> settings = paramCollect.ParameterDefinitionList;

            //modify parameter settings and store in decoded return
            DataToBeDisplayed = ModifyParameterSettingsForDisplayWithMemoryLabel(engineeringInstrument, memoryTypeID, settings, enableExpansionPassthrough);

            return DataToBeDisplayed;
        }

        /// <summary>
        /// This collects the parameters in the IList and stores them in a collection along with the memory location
        /// </summary>
        /// <param name="ei"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        static List<DisplayParametersFromMultiMemorys> ModifyParameterSettingsForDisplayWithMemoryLabel(EngineeringInstrument ei, Hia.Engineering.Firmware.Memory.MemoryTypeID memType, IList<IParamDefinition> settings, bool enableExpansionPassthrough)
        {
            //initialize return object
            List<DisplayParametersFromMultiMemorys> decoded = new List<DisplayParametersFromMultiMemorys>();

            //temp object for swapping data
            DisplayParametersFromMultiMemorys displayParam;

            foreach (IParamDefinition param in settings)
            {
                //initialize
                displayParam = new DisplayParametersFromMultiMemorys();

                //set Param ID
                displayParam.ParameterIdentifier = param.ParameterIdentifier.ToString();

                //set channel index
                displayParam.Index = (int)param.Channel;

                // The translator value is used only when passthrough is enabled, a translator
                // exists and TryGetInstrumentValue succeeds. Otherwise the raw instrument value is
                // used.
                double digitalValue;
                if (enableExpansionPassthrough &&
                    ei.ParamValues.AdaptiveParameterTranslator != null &&
                    ei.ParamValues.AdaptiveParameterTranslator.TryGetInstrumentValue(memType, param.ParameterIdentifier, (int)param.Channel, out digitalValue))
                {
                    //set digital value
                    displayParam.DigitalValue = digitalValue;
                }
                else
                {
                    //set digital value
                    displayParam.DigitalValue = ei.GetParamValue(memType, param.ParameterIdentifier, (int)param.Channel);
                }

                //memory location
                displayParam.MemoryLocation = memType.ToString();

                //store description
                displayParam.ParameterDescription = param.Description;

                //set acoustic value
                if (Enum.IsDefined(typeof(ParamIdentifierAcoustic), displayParam.ParameterIdentifier))
                {
                    //create acoustic enum value and store in temp
                    ParamIdentifierAcoustic acousticEnumValue = (ParamIdentifierAcoustic)Enum.Parse(typeof(ParamIdentifierAcoustic), displayParam.ParameterIdentifier);

                    //set acoustic
                    displayParam.AcousticValue = ei.GetParamValue(memType, acousticEnumValue, (int)param.Channel);
                }

                //store in decoded collection
                decoded.Add(displayParam);

            }

            // AcousticValue stays null unless the identifier's name is also a
            // ParamIdentifierAcoustic member. The match is by name string, and Enum.IsDefined
            // compares names case-sensitively.
            return decoded;
        }

    }
}
