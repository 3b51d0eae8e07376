/*
 * Turns a programmer handle string into this library's ProgrammerHandleInfo by handing the parse
 * to HardwareProgrammer.ProgrammerHandleParser and then rebuilding its result. ParseHandle maps
 * the hardware programmer type, and for BLE programmers the BLE subtype, onto the local
 * ProgrammerType. It then asks GetDisplayName and GetToolTip for the text shown to users; both
 * draw on AudiologyTranslator strings and fall back to the enum name. The property helpers pass
 * straight through to the hardware parser, and StripVariableHandleProperties chains
 * StripProgrammerProperty over a fixed list of names. The class holds no state, so its methods can
 * be called in any order.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using System;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.Communications
{

    /// <summary>
    /// This is a helper class for parsing the programmer handle string.
    /// </summary>
    public static class ProgrammerHandleParser
    {
        /// <summary>
        /// This method parses the programmer handle string.
        /// </summary>
        /// <param name="handleString">The programmer handle string.</param>
        /// <param name="useInvariantName">If true, parse the handle string using the invariant name, otherwise, use the descriptive name</param>
        /// <exception cref="ArgumentException">Thrown when the handle string is malformed.</exception>
        /// <returns>A populated ProgrammerHandleInfo class.</returns>
        /// <example>
        ///     <code lang="cs">
        ///     ProgrammerHandleInfo info = ProgrammerHandleParser.ParseHandle(handleString_);
        ///     </code>
        /// </example>
        public static ProgrammerHandleInfo ParseHandle(string handleString, bool useInvariantName = false)
        {
            // The hardware-level parser does all the string parsing; everything below only
            // translates its result, so the rules of the handle format live there, not here.
            var handleInfo = HardwareProgrammer.ProgrammerHandleParser.ParseHandle(handleString);

            // A null result from the hardware parser is passed on as null rather than raised as an
            // error, so callers must check for it.
            if (handleInfo == null)
            {
                return (null);
            }
            ProgrammerType programmerType;

            // The mapped type decides ProgrammerHandleInfo.IsDetectableWhenOpen:
            // USBWirelessProgrammer, BLEProgrammer, NoahlinkWireless and NoahlinkWireless2 report
            // false, and every other value, Undefined included, reports true.
            switch (handleInfo.ProgrammerType)
            {
                case HardwareProgrammer.ProgrammerType.CompactFlash2:
                    programmerType = ProgrammerType.CompactFlash2;
                    break;

                case HardwareProgrammer.ProgrammerType.HIPRO:
                    programmerType = ProgrammerType.HIPRO;
                    break;

                case HardwareProgrammer.ProgrammerType.Noahlink:
                    programmerType = ProgrammerType.Noahlink;
                    break;

                case HardwareProgrammer.ProgrammerType.SpeedPortProgrammer:
                    programmerType = ProgrammerType.SpeedPortProgrammer;
                    break;

                case HardwareProgrammer.ProgrammerType.USBWirelessProgrammer:
                    programmerType = ProgrammerType.USBWirelessProgrammer;
                    break;

                case HardwareProgrammer.ProgrammerType.Sharc2Programmer:
                    programmerType = ProgrammerType.Sharc2Programmer;
                    break;

                // BLE programmers are split by subtype, since several distinct devices share the
                // single hardware BLEProgrammer type.
                case HardwareProgrammer.ProgrammerType.BLEProgrammer:
                    switch (handleInfo.BLEProgrammerType)
                    {
                        case HardwareProgrammer.ProgramHandleInfoBLEProgrammerType.NoahlinkWireless:
                            programmerType = ProgrammerType.NoahlinkWireless;
                            break;
                        case HardwareProgrammer.ProgramHandleInfoBLEProgrammerType.NoahlinkWireless2:
                            programmerType = ProgrammerType.NoahlinkWireless2;
                            break;
                        // TruLink is the one subtype that keeps the generic BLEProgrammer value.
                        case HardwareProgrammer.ProgramHandleInfoBLEProgrammerType.TruLink:
                            programmerType = ProgrammerType.BLEProgrammer;
                            break;
                        case HardwareProgrammer.ProgramHandleInfoBLEProgrammerType.NordicBLEDongle:
                            programmerType = ProgrammerType.NordicBLEDongle;
                            break;
                        case HardwareProgrammer.ProgramHandleInfoBLEProgrammerType.ZenvaTec:
                            programmerType = ProgrammerType.ZenvaTec;
                            break;
                        // A BLE subtype not listed here becomes Undefined, like an unknown
                        // top-level type below.
                        default:
                            programmerType = ProgrammerType.Undefined;
                            break;
                    }
                    break;

                default:
                    programmerType = ProgrammerType.Undefined;
                    break;
            }

            // Both texts are built here from the hardware type and translator strings; the
            // handle's own DisplayName is consulted only for BLE subtypes without a dedicated
            // string.
            string displayName = GetDisplayName(handleInfo);
            // useInvariantName reaches only the tool tip; GetDisplayName takes no such flag, so
            // the display name is always the translated form.
            string toolTip = GetToolTip(handleInfo, useInvariantName);

            // Remote handles keep their concrete type and carry the extra Status string; the type
            // mapping and the texts are the same as for local ones.
            if (handleInfo is HardwareProgrammer.RemoteProgrammerHandleInfo)
            {
                return new RemoteProgrammerHandleInfo(handleInfo.CustomName, programmerType, handleInfo.InvariantName,
                                                      displayName, toolTip, handleInfo.SerialNumber, handleInfo.ComPort, handleInfo.Handle,
                                                      handleInfo.IsHiPro, handleInfo.IsHiPro2, handleInfo.IsWireless, handleInfo.IsRemote, 
                                                      ((HardwareProgrammer.RemoteProgrammerHandleInfo)handleInfo).Status);
            }
            // Only the programmer type, display name and tool tip differ from the hardware result;
            // every other field is copied straight across.
            return new ProgrammerHandleInfo(handleInfo.CustomName, programmerType, handleInfo.InvariantName,
                                            displayName, toolTip, handleInfo.SerialNumber, handleInfo.ComPort, handleInfo.Handle,
                                            handleInfo.IsHiPro, handleInfo.IsHiPro2, handleInfo.IsWireless, handleInfo.IsRemote);
        }

        /// <summary>
        /// Finds the value associated with a property within the programmer handle.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="programmerHandle">The programmer handle.</param>
        /// <returns>A value contained in the handle, or string.Empty if the property isn't present.</returns>
        public static string FindProgrammerProperty(string propertyName, string programmerHandle)
        {
            // Pure pass-through, so lookup rules such as case handling are those of the hardware
            // parser.
            return HardwareProgrammer.ProgrammerHandleParser.FindProgrammerProperty(propertyName, programmerHandle);
        }
                
        /// <summary>
        /// Strips out the named property from the handle.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="programmerHandle">The programmer handle.</param>
        /// <returns>A copy of the handle, with the properties removed.</returns>
        public static string StripProgrammerProperty(string propertyName, string programmerHandle)
        {
            // The stripped handle comes back as the return value, so the caller must use it, as
            // StripVariableHandleProperties does by reassigning handle.
            return HardwareProgrammer.ProgrammerHandleParser.StripProgrammerProperty(propertyName, programmerHandle);
        }

        /// <summary>
        /// Injects a property value into the programmer handle. Only add known properties.
        /// </summary>
        /// <param name="propertyName">Name of the property. Case-insensitive.</param>
        /// <param name="propertyValue">Value of the property.</param>
        /// <param name="programmerHandle">The programmer handle.</param>
        /// <returns>A copy of the programmer handle, either with the given value overwriting the previous value, or the
        /// value appended to the handle, if one wasn't present</returns>
        public static string InjectProgrammerProperty(string propertyName, string propertyValue, string programmerHandle)
        {
            // Like the two helpers above, this adds no checks of its own before delegating.
            return HardwareProgrammer.ProgrammerHandleParser.InjectProgrammerProperty(propertyName, propertyValue, programmerHandle);
        }

        /// <summary>
        /// Clean up the provided programmer handle by removing known variable handle values.
        /// If a new varaible handle value is introduced to the handle string then add it here.
        /// </summary>
        /// <param name="handle"></param>
        /// <returns></returns>
        public static string StripVariableHandleProperties(string handle)
        {
            //Remove known variable values from the handle.
            handle = StripProgrammerProperty("firmwareversion", handle);
            // Each call feeds its output into the next, so a new variable property needs one more
            // line in this chain to be removed as well.
            handle = StripProgrammerProperty("reasonfornotvalidstringkey", handle);
            handle = StripProgrammerProperty("valid", handle);
            handle = StripProgrammerProperty("sessionid", handle);
            handle = StripProgrammerProperty("sessiontype", handle);

            return handle;
        }

        #region private instance methods

        /// <summary>
        /// Returns the translated product name for the hardware type, or the enum name when no
        /// translated string is found or the type has no case; the final fallback means it never
        /// returns null.
        /// </summary>
        private static string GetDisplayName(HardwareProgrammer.ProgrammerHandleInfo info)
        {
            string displayName = null;

            switch (info.ProgrammerType)
            {
                case HardwareProgrammer.ProgrammerType.CompactFlash2:
                    displayName = AudiologyTranslator.GetString(AudiologyStringKeys.ProgrammerType_CF2);
                    break;

                case HardwareProgrammer.ProgrammerType.HIPRO:
                    // HIPRO picks the HiPro2 or HiPro string by IsHiPro2. If the HiPro2 lookup
                    // gives null, the name is built from the enum, so HIPRO becomes "HIPRO 2"; a
                    // null plain HiPro lookup falls through to "HIPRO" at the return.
                    displayName = AudiologyTranslator.GetString(info.IsHiPro2 ? AudiologyStringKeys.ProgrammerType_HiPro2 : AudiologyStringKeys.ProgrammerType_HiPro);
                    if (displayName == null && info.IsHiPro2)
                        displayName = info.ProgrammerType + " 2";
                    break;

                case HardwareProgrammer.ProgrammerType.Noahlink:
                    displayName = AudiologyTranslator.GetString(AudiologyStringKeys.ProgrammerType_Noahlink);
                    break;

                case HardwareProgrammer.ProgrammerType.SpeedPortProgrammer:
                    displayName = AudiologyTranslator.GetString(AudiologyStringKeys.ProgrammerType_SpeedPort);
                    break;

                case HardwareProgrammer.ProgrammerType.USBWirelessProgrammer:
                // Sharc2Programmer shares the wireless USB name, so the two types look the same in
                // the GUI even though ParseHandle keeps them apart.
                case HardwareProgrammer.ProgrammerType.Sharc2Programmer:
                    displayName = AudiologyTranslator.GetString(AudiologyStringKeys.ProgrammerType_WirelessUSB);
                    break;

                case HardwareProgrammer.ProgrammerType.BLEProgrammer:
                    displayName = GetBLEProgrammerName(info);
                    break;

                default:
                    displayName = null;
                    break;
            }
            return displayName ?? info.ProgrammerType.ToString();
        }

        /// <summary>
        /// Builds the text shown for one device, usually a format string filled with the serial
        /// number. With useInvariantName the format starts from InvariantName instead of a
        /// translated string, giving untranslated text. Types without a case, and null results,
        /// fall back to the enum name.
        /// </summary>
        private static string GetToolTip(HardwareProgrammer.ProgrammerHandleInfo info, bool useInvariantName = false)
        {
            string toolTip = null;
            string format = null;

            switch (info.ProgrammerType)
            {
                case HardwareProgrammer.ProgrammerType.CompactFlash2:
                    // CompactFlash2 has no serial to insert: the chosen string is used as is, with
                    // no string.Format call.
                    toolTip = useInvariantName ? info.InvariantName : AudiologyTranslator.GetString(AudiologyStringKeys.ProgrammerType_CF2_WithPath);
                    break;

                case HardwareProgrammer.ProgrammerType.HIPRO:
                    if (useInvariantName)
                    {
                        // Example: InvariantName "HIPRO", IsHiPro2 true and serial 1234 give the
                        // format "HIPRO 2 {0}" and the tool tip "HIPRO 2 1234"; a null
                        // InvariantName is replaced by the enum name.
                        format = info.IsHiPro2 ? ((info.InvariantName ?? info.ProgrammerType.ToString()) + " 2 {0}") : ((info.InvariantName ?? info.ProgrammerType.ToString()) + " {0}");
                    }
                    else
                    {
                        format = AudiologyTranslator.GetString(info.IsHiPro2 ? AudiologyStringKeys.ProgrammerType_HiPro2_WithSerial : AudiologyStringKeys.ProgrammerType_HiPro_WithSerial);
                    }
                    // The serial is the only argument, so a translated HIPRO format may use {0}
                    // but no higher index; a {1} would make string.Format throw FormatException.
                    toolTip = string.Format(CultureInfo.CurrentCulture, format, info.SerialNumber);
                    break;

                case HardwareProgrammer.ProgrammerType.Noahlink:
                    // Noahlink is the only type here with two arguments: {0} is the custom name
                    // and {1} the serial, in both the invariant and the translated formats.
                    format = useInvariantName ? info.InvariantName + " {0} {1}" : AudiologyTranslator.GetString(AudiologyStringKeys.ProgrammerType_Noahlink_WithNameSerial);
                    toolTip = string.Format(CultureInfo.CurrentCulture, format, info.CustomName, info.SerialNumber);
                    break;

                case HardwareProgrammer.ProgrammerType.SpeedPortProgrammer:
                    format = useInvariantName ? info.InvariantName + " {0}" : AudiologyTranslator.GetString(AudiologyStringKeys.ProgrammerType_SpeedPort_WithSerial);
                    toolTip = string.Format(CultureInfo.CurrentCulture, format, info.SerialNumber);
                    break;

                case HardwareProgrammer.ProgrammerType.USBWirelessProgrammer:
                case HardwareProgrammer.ProgrammerType.Sharc2Programmer:
                    format = useInvariantName ? info.InvariantName + " {0}" : AudiologyTranslator.GetString(AudiologyStringKeys.ProgrammerType_WirelessUSB_WithSerial);
                    toolTip = string.Format(CultureInfo.CurrentCulture, format, info.SerialNumber);
                    break;

                case HardwareProgrammer.ProgrammerType.BLEProgrammer:
                    format = useInvariantName ? info.InvariantName + " {0}" : GetBLEProgrammerToolTipName(info);
                    // A serial of one character or fewer is replaced by empty text, and Trim
                    // removes the space left behind. Example: format "X {0}" with serial "7" gives
                    // "X " and then "X"; with serial "A12" it gives "X A12".
                    toolTip = string.Format(CultureInfo.CurrentCulture, format, info.SerialNumber.Length > 1 ? info.SerialNumber : string.Empty).Trim();
                    break;

                default:
                    toolTip = null;
                    break;
            }
            return toolTip ?? info.ProgrammerType.ToString();
        }

        /// <summary>
        /// Gives the BLE display name by subtype. NordicBLEDongle and any other unlisted subtype
        /// use the DisplayName from the hardware handle; if that is null, GetDisplayName falls back
        /// to "BLEProgrammer".
        /// </summary>
        private static string GetBLEProgrammerName(HardwareProgrammer.ProgrammerHandleInfo info)
        {
            switch (info.BLEProgrammerType)
            {                
                case HardwareProgrammer.ProgramHandleInfoBLEProgrammerType.NoahlinkWireless:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.ProgrammerType_NoahlinkWireless);
                
                case HardwareProgrammer.ProgramHandleInfoBLEProgrammerType.NoahlinkWireless2:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.ProgrammerType_NoahlinkWireless2);

                case HardwareProgrammer.ProgramHandleInfoBLEProgrammerType.TruLink:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.ProgrammerType_BleName);

                case HardwareProgrammer.ProgramHandleInfoBLEProgrammerType.ZenvaTec:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.ProgrammerType_ZenvaTec);

                default:
                    return info.DisplayName;
            }
        }

        /// <summary>
        /// Gives the format string for the BLE tool tip, whose only argument is the serial number.
        /// </summary>
        private static string GetBLEProgrammerToolTipName(HardwareProgrammer.ProgrammerHandleInfo info)
        {
            switch (info.BLEProgrammerType)
            {
                case HardwareProgrammer.ProgramHandleInfoBLEProgrammerType.NoahlinkWireless:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.ProgrammerType_NoahlinkWireless_WithSerial);

                case HardwareProgrammer.ProgramHandleInfoBLEProgrammerType.NoahlinkWireless2:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.ProgrammerType_NoahlinkWireless2_WithSerial);

                case HardwareProgrammer.ProgramHandleInfoBLEProgrammerType.TruLink:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.ProgrammerType_BleName_Id);

                case HardwareProgrammer.ProgramHandleInfoBLEProgrammerType.ZenvaTec:
                    // ZenvaTec uses its plain name with no "{0}" placeholder, so the serial
                    // number passed to string.Format is dropped.
                    return GetBLEProgrammerName(info);

                // Unlisted subtypes, NordicBLEDongle included, append " {0}" to the handle's
                // DisplayName. If DisplayName is null the format is just " {0}", so after the Trim
                // in GetToolTip the tool tip is the serial alone.
                default:
                    string format = info.DisplayName + " {0}";
                    return format;
            }
        }

        #endregion
    }
}
