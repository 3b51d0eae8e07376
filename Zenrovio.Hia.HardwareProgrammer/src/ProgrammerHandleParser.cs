/*
 * Reads and edits the comma-separated "key=value" text produced by ProgrammerHandle.ToString.
 * ParseHandle pulls single properties with FindProgrammerProperty, works out the programmer type,
 * wireless and HiPro flags and an invariant name, and returns a ProgrammerHandleInfo, or a
 * RemoteProgrammerHandleInfo with status when the type is RemoteProgrammer.
 * StripProgrammerProperty and InjectProgrammerProperty rewrite one property in the text, with
 * Inject removing any old value before appending the new one.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using log4net;

namespace Zenrovio.Hia.HardwareProgrammer
{
    public static class ProgrammerHandleParser
    {
        /// <summary>
        /// Parse string into more detailed Programmer UI-ish class
        /// </summary>        
        /// <returns></returns>
        public static ProgrammerHandleInfo ParseHandle(ProgrammerHandle handle)
        {
            return ParseHandle(handle.ToString());
        }

        /// <summary>
        /// Parse string into more detailed Programmer UI-ish class
        /// </summary>        
        /// <returns></returns>
        public static ProgrammerHandleInfo ParseHandle(String handleString)
        {
            if (string.IsNullOrEmpty(handleString))
            {
                // Null or empty input gives null rather than an info object.
                return null;
            }

            ProgrammerType programmerType = ProgrammerType.Undefined;

            string customName;
            string serialNumber;
            string comPort;
            string status;
            Boolean isWireless = false;
            Boolean isHiPro = false;
            Boolean isHiPro2 = false;
            Boolean isRemote = false;

            //Parse variables
            customName  = ProgrammerHandleParser.FindProgrammerProperty("Name", handleString).Trim();
            serialNumber= ProgrammerHandleParser.FindProgrammerProperty("serialnumber", handleString);
            // Drops the device-path prefix from the port, so "\\.\COM12" becomes "12"; a plain
            // "COM3" is left unchanged.
            comPort     = ProgrammerHandleParser.FindProgrammerProperty("comport", handleString).Replace("\\\\.\\COM", "");
            status      = ProgrammerHandleParser.FindProgrammerProperty("status", handleString);
            var type    = ProgrammerHandleParser.FindProgrammerProperty("type", handleString);
            if (string.IsNullOrEmpty(type))
            {
                // With no type property, the whole string is taken as the type name, so a bare
                // "HIPRO" still parses.
                type = handleString;
            }


            isRemote = type == "RemoteProgrammer";
            if (isRemote)
            {
                // For remote handles the actual type and display name come from the
                // hostprogrammertype and customName properties instead.
                type = ProgrammerHandleParser.FindProgrammerProperty("hostprogrammertype", handleString);
                customName = ProgrammerHandleParser.FindProgrammerProperty("customName", handleString);
            }

            if (type == "USBWirelessProgrammer" || type == "BLEProgrammer" || type == "BLEDualProgrammer" || type == "Sharc2Programmer")
            {
                isWireless = true;
            }

            isHiPro = type == "HIPRO";

            // TryParse leaves isHiPro2 false when the property is missing or is not a boolean
            // literal.
            Boolean.TryParse(ProgrammerHandleParser.FindProgrammerProperty("ishipro2", handleString), out isHiPro2);

            try
            {
                // This parse is case-sensitive; an unknown, empty or differently cased name falls
                // back to Undefined.
                programmerType = (ProgrammerType)Enum.Parse(typeof(ProgrammerType), type);
            }
            catch (Exception)
            {
                programmerType = ProgrammerType.Undefined;
            }

            double fw = 0.0;
            string invariantName;
            if (programmerType == ProgrammerType.BLEProgrammer)
            {
                string fwString = ProgrammerHandleParser.FindProgrammerProperty("firmwareversion", handleString);
                // Firmware is read only for BLE programmers; a missing or unparsable value keeps
                // 0.0, which GetInvariantName treats as below 3.0.
                Double.TryParse(fwString, out fw);

            }

            invariantName = GetInvariantName(programmerType, customName, fw);

            if (isRemote)
            {
                return new Zenrovio.Hia.HardwareProgrammer.RemoteProgrammerHandleInfo(customName, programmerType, invariantName, serialNumber, comPort, handleString, isHiPro, isHiPro2, isWireless, isRemote, status);
            }
            else
            {
                return new ProgrammerHandleInfo(customName, programmerType, invariantName, serialNumber, comPort, handleString, isHiPro, isHiPro2, isWireless, isRemote);
            }
        }

        public static string FindProgrammerProperty( string propertyName, string programmerHandle )
        {
            // Matches the first "name = value" anywhere in the text, ignoring case, and captures
            // up to the next comma. The pattern is unanchored, so a name can also match the tail
            // of a longer key, as "name" does inside "customName".
            string regEx = string.Format(CultureInfo.InvariantCulture, "{0}\\s*=\\s*([^,]+)", propertyName);
            Regex r = new Regex(regEx, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            Match m = r.Match(programmerHandle);
            
            // A missing property gives an empty string rather than null, so callers can call Trim
            // or Replace on the result directly.
            if (false == m.Success)
                return string.Empty;

            return m.Groups[1].Value;
        }

        public static string StripProgrammerProperty(string propertyName, string programmerHandle)
        {
            // Takes the pair with its leading and/or trailing comma. For
            // "Type=HIPRO,comport=COM3,status=ok" and comport the match is ",comport=COM3,", which
            // becomes one comma, giving "Type=HIPRO,status=ok"; at the start or end only one comma
            // is matched and removed outright.
            string regEx = string.Format(CultureInfo.InvariantCulture, ",?{0}\\s*=\\s*[^,]*,?", propertyName);
            Regex r = new Regex(regEx, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            Match m = r.Match(programmerHandle);

            if (m.Success)
            {
                // was in the middle, keep comma
                if (m.Value[0] == ',' && m.Value[m.Value.Length - 1] == ',')
                {
                    // string.Replace swaps every occurrence of the matched text, not only the
                    // matched position.
                    return programmerHandle.Replace(m.Value, ",");
                }

                return programmerHandle.Replace(m.Value, string.Empty);
            }
            else
            {
                return programmerHandle;
            }
        }
        
        public static string InjectProgrammerProperty(string propertyName, string propertyValue, string programmerHandle)
        {
            // strip existing value
            programmerHandle = StripProgrammerProperty(propertyName, programmerHandle);

            // When nothing remains, the new pair stands alone; otherwise it is appended after a
            // comma, so injecting status=ok into "Type=HIPRO" yields "Type=HIPRO,status=ok".
            if (string.IsNullOrWhiteSpace(programmerHandle))
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}={1}", propertyName, propertyValue);
            }
            else
            {
                return string.Format(CultureInfo.InvariantCulture, "{0},{1}={2}",
                    programmerHandle, propertyName, propertyValue);
            }
        }
       
        private static string GetInvariantName(ProgrammerType programmerType, string name, double fw = 0.0)
        {
            switch (programmerType)
            {
                case ProgrammerType.HIPRO:
                    return "HiPro";
                case ProgrammerType.Noahlink:
                    return "NOAHlink";
                case ProgrammerType.CompactFlash2:
                    return "PFSConnect";
                case ProgrammerType.USBWirelessProgrammer:
                    return "SurfLink";
                case ProgrammerType.Sharc2Programmer:
                    return "Sharc2Programmer";
                case ProgrammerType.SpeedPortProgrammer:
                    return "SpeedPort";
                case ProgrammerType.BLEProgrammer:
                    // BLE names containing "noahlink" in any case are split by firmware: 2.5 gives
                    // "Noahlink Wireless", 3.0 or above gives "Noahlink Wireless 2".
                    if ((name.ToLowerInvariant()).Contains("noahlink"))
                    {
                        if (fw < 3.0)
                            return "Noahlink Wireless";
                        else
                            return "Noahlink Wireless 2";
                    }
                    else
                        return "BLEProgrammer";
                default:
                    // Types with no case of their own, such as BLEDualProgrammer or Undefined, use
                    // the enum name.
                    return programmerType.ToString(); 
            }
        }
    }
}
