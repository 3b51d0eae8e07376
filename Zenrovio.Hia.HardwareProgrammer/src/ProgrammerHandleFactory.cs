/*
 * Builds ProgrammerHandle objects for a given programmer type, either from identification data or
 * from a handle's text form. Both paths end in Load, which selects the Programmer.config entry
 * whose Id matches the type and instantiates the class named by its ProgrammerHandleClass
 * attribute, so the concrete handle type comes from configuration.
 */
using System;

using Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.HardwareProgrammer
{
    public class ProgrammerHandleFactory
    {
        /// <summary>
        /// Create a programmer handle from a a CommunicationSettings.ProgrammerIdentificationData
        /// </summary>
        /// <returns>A programmer handle with a handle type matching the data</returns>
        public static ProgrammerHandle Create(CommunicationSettings.ProgrammerIdentificationData data)
        {
            ProgrammerType progType = ProgrammerType.Undefined;
            // Matching is exact and case-sensitive; any other string, including different casing
            // such as "hipro", throws an EngineeringException carrying the type, type ID and type
            // value from the data.
            switch (data.programmerType)
            {
                // The normal case
                case "HIPRO":
                    progType = ProgrammerType.HIPRO;
                    break;
                case "Noahlink":
                    progType = ProgrammerType.Noahlink;
                    break;
                case "CompactFlash2":
                    progType = ProgrammerType.CompactFlash2;
                    break;
                case "SpeedPortProgrammer":
                    progType = ProgrammerType.SpeedPortProgrammer;
                    break;
                case "USBWirelessProgrammer":
                    progType = ProgrammerType.USBWirelessProgrammer;
                    break;
                case "Sharc2Programmer":
                    progType = ProgrammerType.Sharc2Programmer;
                    break;
                case "BLEProgrammer":
                    progType = ProgrammerType.BLEProgrammer;
                    break;
                case "BLEDualProgrammer":
                    progType = ProgrammerType.BLEDualProgrammer;
                    break;
                default:
                    EngineeringException ex = new EngineeringException("Unknown programmer type found");
                    ex.AdditionalInformation.Add("Programmer type: ", data.programmerType);
                    ex.AdditionalInformation.Add("Programmer typeID: ", data.programmerTypeID);
                    ex.AdditionalInformation.Add("Programmer typeValue: ", data.programmerTypeValue);
                    throw ex;
            }

            ProgrammerHandle handle = Load(progType);
            return handle;
        }

        /// <summary>
        /// Create a programmer handle by using Programmer.config to match the programmer type.
        /// </summary>
        /// <param name="programmerHandleAsString">ProgrammerHandle.ToString, Type Field used to find matching programmer</param>
        /// <returns>ProgrammerHandle object</returns>
        public static ProgrammerHandle Create(string programmerHandleAsString)
        {
            //Type is the bare minimum being used
            string[] pieces = programmerHandleAsString.Split(new char[] { ',' });
            // The first comma-separated piece must be "Type=<name>"; for "Type=HIPRO,comport=COM3"
            // this yields HIPRO, parsed ignoring case. Every piece must contain '=', or indexing
            // keyValue[1] throws.
            string[] keyValue = pieces[0].Split(new char[] { '=' });
            string key = keyValue[0];
            string value = keyValue[1];
            ProgrammerType programmerType = (ProgrammerType)Enum.Parse(typeof(ProgrammerType), value, true);

            ProgrammerHandle handle = Load(programmerType);
            // Clears any properties the configured handle class set up, so the result holds only
            // the pairs taken from the text.
            handle.Properties.Clear();
            foreach (string piece in pieces)
            {
                keyValue = piece.Split(new char[] { '=' });
                key = keyValue[0];
                value = keyValue[1];
                // The Type piece was already used above; for the example the properties end up as
                // just comport=COM3. A repeated key makes Add throw.
                if (key != "Type")
                {
                    handle.Properties.Add(key, value);
                }
            }
            return handle;
        }

        private static ProgrammerHandle Load( ProgrammerType programmer)
        {
            ProgrammerConfigLoader configLoader = ProgrammerFactory.SelectProgrammerConfigEntryFromLoader(programmer);
            // The cast throws if the configured class does not derive from ProgrammerHandle.
            ProgrammerHandle handle = (ProgrammerHandle)configLoader.CreateHandleObject();
            return handle;
        }
    }
}
