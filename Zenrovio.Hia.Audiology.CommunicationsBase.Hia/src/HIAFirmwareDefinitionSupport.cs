using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using log4net;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Data;
using System.Xml;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Instrument;
using ShellCode = Zenrovio.Hia.Audiology.Definition.ShellCode;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// Responsible for customer feature mapping.
    /// </summary>
    public abstract partial class HIAFirmwareDefinitionSupport : IFirmwareDefinitionSupport
    {
        /// <summary>
        /// Static logger shared by every instance and by the static REM loaders; the constructor
        /// logs through BasicLogManager instead.
        /// </summary>
        private static readonly log4net.ILog m_log = log4net.LogManager.GetLogger(typeof(HIAFirmwareDefinitionSupport));
        /// <summary>
        /// Backing field for AudiologyInstrument, held as HIAInstrument so that instance methods
        /// can cast it on to EngineeringInstrument and reach firmware data and parameters; it stays
        /// null until the property is set, and several methods test it before use.
        /// </summary>
        private HIAInstrument _parentInstrument;
        /// <summary>
        /// Filled once in the constructor from CreateContentTypeMapping and never replaced; indexed
        /// by content-type flag position, where each entry lists the memory type ids for that flag
        /// and may be null when a flag has no memory block.
        /// </summary>
        private readonly Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID[][] _contentTypesMap;

        #region Public 

        /// <summary>
        /// Mapping between Hi/Rel instrument tanks and Charleston V2 serialied files blocks.
        /// </summary>
        protected abstract Zenrovio.Hia.Engineering.Firmware.Memory.MemoryTypeID[][] CreateContentTypeMapping();

        /// <summary>
        /// Enables data logging in the fitting MDA at the time of writing
        /// </summary>
        /// For a value of zero will have data logging disabled
        /// For any other value data logging will be enabled
        public abstract void EnableDataLogInRAM(double DataLoggingValueToSet);

        /// <summary>
        /// Abstract; each derived class decides how the data logging value is applied to the EEPROM
        /// copy and which InstrumentContentTypes it returns to the caller.
        /// </summary>
        public abstract InstrumentContentTypes EnableDataLogInEEPROM(double DataLoggingValueToSet);

        /// <summary>
        /// Clears/resets the aid's possible self learned parameters
        /// </summary>
        public abstract IInstrumentWriteTransaction ClearSelfLearning(Side side, IAudiologyInstrumentHandle audiologyInstrumentHandle = null);

        /// <summary>
        /// Derived-class hook that SyncAdjustmentsSeparateFromApplyReadTransaction calls first,
        /// before any serialization block is recorded as read.
        /// </summary>
        protected abstract void OnSyncAdjustmentsSeparateFromApplyReadTransaction(IAudiologyInstrument instrument, InstrumentContentTypes contentTypes);

        /// <summary>
        /// Zero-based memory index to memory type id, with four entries: index 0 gives FxMemory1000
        /// and index 3 gives FxMemory1003; an index of 4 or more lies outside the array. Protected,
        /// so derived classes may use it.
        /// </summary>
        protected MemoryTypeID[] m_memIndxToMemTypeIDMap = new MemoryTypeID[]
            {
                MemoryTypeID.FxMemory1000, MemoryTypeID.FxMemory1001, MemoryTypeID.FxMemory1002, MemoryTypeID.FxMemory1003
            };

        /// <summary>
        /// Same block-to-content pairs as the public static InstrumentMemoryBlockMapping;
        /// CreateInstrument walks only the keys of this instance dictionary to mark every block as
        /// not yet read, while SyncAdjustmentsSeparateFromApplyReadTransaction reads the static one
        /// to mark blocks as read.
        /// </summary>
        private Dictionary<SerializationMemoryBlock, InstrumentContentTypes> _instrumentMemoryBlockMapping =
            new Dictionary<SerializationMemoryBlock, InstrumentContentTypes>()
            {
                {SerializationMemoryBlock.Memory1, Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes.Memory1Parameters
                    | InstrumentContentTypes.CriticalBlock_A
                    | Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes.TatraCriticalBlock_A
                },
                {SerializationMemoryBlock.Memory2, Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes.Memory2Parameters
                    | InstrumentContentTypes.VirtualMemoryRange02
                    | InstrumentContentTypes.VirtualMemoryRange03
                },
                {SerializationMemoryBlock.Memory3, Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes.Memory3Parameters
                    | InstrumentContentTypes.VirtualMemoryRange02
                    | InstrumentContentTypes.VirtualMemoryRange03
                },
                {SerializationMemoryBlock.Memory4, Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes.Memory4Parameters
                    | InstrumentContentTypes.VirtualMemoryRange02
                    | InstrumentContentTypes.VirtualMemoryRange03
                },
                {SerializationMemoryBlock.RealEarMeasurement, InstrumentContentTypes.RealEarMeasurementData}
            };

        // For each block in the instrument, the following relationship shows what AA content types are
        // contained in each block.
        public static Dictionary<SerializationMemoryBlock, InstrumentContentTypes> InstrumentMemoryBlockMapping =
            new Dictionary<SerializationMemoryBlock, InstrumentContentTypes>()
            {
                {SerializationMemoryBlock.Memory1, Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes.Memory1Parameters
                    | InstrumentContentTypes.CriticalBlock_A
                    | Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes.TatraCriticalBlock_A
                },
                {SerializationMemoryBlock.Memory2, Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes.Memory2Parameters
                    |InstrumentContentTypes.VirtualMemoryRange02
                    |InstrumentContentTypes.VirtualMemoryRange03
                },
                {SerializationMemoryBlock.Memory3, Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes.Memory3Parameters
                    | InstrumentContentTypes.VirtualMemoryRange02
                    | InstrumentContentTypes.VirtualMemoryRange03
                },
                {SerializationMemoryBlock.Memory4, Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes.Memory4Parameters
                    | InstrumentContentTypes.VirtualMemoryRange02
                    | InstrumentContentTypes.VirtualMemoryRange03
                },
                {SerializationMemoryBlock.RealEarMeasurement, InstrumentContentTypes.RealEarMeasurementData}
            };


        /// <summary>
        /// The abstract CreateContentTypeMapping override runs from this base constructor, before
        /// the body of any derived constructor, so the override must not depend on fields that a
        /// derived constructor assigns.
        /// </summary>
        public HIAFirmwareDefinitionSupport()
        {
            // Logged through a logger for the runtime type, so the entry names the concrete
            // derived class rather than this base class.
            BasicLogManager.GetLogger(GetType()).Info("HIAFirmwareDefinitionSupport constructed.");
            // The map is fixed for the life of the object; the content-type lookups in this class
            // read it and never replace it.
            _contentTypesMap = CreateContentTypeMapping();
        }

        /// <summary>
        /// Engineering identity for the instrument; not read by the code in this class, which takes
        /// identities from the handles instead.
        /// </summary>
        public IEngineeringIdentityMda EngineeringIdentity { get; set; }

        /// <summary>
        /// Typed view over FirmwareData: the getter uses an as-cast, so it yields null whenever
        /// FirmwareData holds an IFirmwareData that is not a FirmwareDefinition, and the setter
        /// simply stores into FirmwareData. The obsolete overloads below work through this view,
        /// the newer ones through FirmwareData.
        /// </summary>
        public FirmwareDefinition FirmwareDefinition
        {
            get { return FirmwareData as FirmwareDefinition; }
            set { FirmwareData = value; }
        }

        /// <summary>
        /// FirmwareData
        /// </summary>
        public IFirmwareData FirmwareData { get; set; }

        /// <summary>
        /// Stores the instrument as HIAInstrument; assigning any other IAudiologyInstrument
        /// implementation throws InvalidCastException, while null is accepted and makes the methods
        /// that test the parent instrument do nothing.
        /// </summary>
        public IAudiologyInstrument AudiologyInstrument
        {
            get { return _parentInstrument; }
            // The cast here is what allows the instance methods to later cast _parentInstrument to
            // EngineeringInstrument without checking the type again.
            set { _parentInstrument = (HIAInstrument)value; }
        }

        /// <summary>
        /// Load the tolerance file 
        /// </summary>
        public static REMTolerance LoadREMToleranceValues(IAudiologyInstrument instrument, string toleranceFileName)
        {
            // Holds the ToleranceData attribute chosen by one of the branches below; it stays null
            // when no condition or family matches, which leads to the log message and a null
            // result.
            XmlAttribute selectedNodeData = null;
            var shellCode = instrument.Definition.AudiologyInstrumentConfig.ShellCode;
            // The file name is the given prefix, the ShellCode enum name and ".xml"; for example,
            // the prefix "TatraREMTolerance_" used by PopulateAdvancedREMDataManager with
            // ShellCode.RIC gives "TatraREMTolerance_RIC.xml". Enum.GetName returns null for an
            // undefined value, and concatenation then treats it as empty.
            string toleranceFile = toleranceFileName + ((Enum.GetName(typeof(ShellCode), shellCode))) + ".xml";

            // The file is looked for only in SDKAppSettings.ConfigPath; a missing file is not an
            // error here: it is logged at Info level and the method returns null.
            string toleranceFilePath = Path.Combine(SDKAppSettings.ConfigPath, toleranceFile);
            if (File.Exists(toleranceFilePath))
            {
                var tolerancesDoc = new XmlDocument();
                tolerancesDoc.Load(toleranceFilePath);

                // Finds the ProductFamily element whose ProductFamilyId attribute equals the
                // instrument's product family id, formatted with the invariant culture so the
                // number matches the XML text.
                var prodFamilyNode = tolerancesDoc.SelectSingleNode(
                    string.Format(System.Globalization.CultureInfo.InvariantCulture, "REMTolerances/ProductFamilies/ProductFamily[@ProductFamilyId='{0}']",
                    instrument.Definition.AudiologyInstrumentConfig.ProductFamilyID));

                // A missing family is fatal only for products that declare a REM feature; for any
                // other product the method falls through to return null without logging.
                if (prodFamilyNode == null)
                {
                    // Either AdvancedREMTolerances or FirmwareBasedREM is enough to make a missing
                    // product family an AudiologyException.
                    if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdvancedREMTolerances) ||
                        instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FirmwareBasedREM))
                    {
                        throw new AudiologyException(string.Format(
                            System.Globalization.CultureInfo.InvariantCulture, "This product supports REM but the product family {0} is not found in the tolerance file {1}",
                            instrument.Definition.AudiologyInstrumentConfig.ProductFamily, toleranceFile));
                    }
                }
                else
                {
                    // Conditions is looked up under the parent of the matched ProductFamily (the
                    // ProductFamilies element), so one Conditions list serves every family in that
                    // file, not just the matched one.
                    var conditionNode =
                        prodFamilyNode.ParentNode.SelectSingleNode(
                         string.Format(System.Globalization.CultureInfo.InvariantCulture, "Conditions"));

                    // With a Conditions list, tolerance data comes from a matching Condition;
                    // without one, the family's own ToleranceData attribute is used further below.
                    if (conditionNode != null)
                    {
                        XmlNode node = null;

                        // Style ids CCCIC and CCITC count as custom controller styles; this flag,
                        // the NFMI_MC style, the Cross family group and the Pro or Premium RIC
                        // case each select their own XPath query below.
                        var isCustomCController = (instrument.Definition.AudiologyInstrumentConfig.StyleID == (int)Style.CCCIC) ||
                            instrument.Definition.AudiologyInstrumentConfig.StyleID == (int)Style.CCITC;

                        var isStrictNFMI = (instrument.Definition.AudiologyInstrumentConfig.StyleID == (int)Style.NFMI_MC);

                        var isCrossPro = instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Cross;

                        // True only for a RIC shell in the Pro or Premium family group; a Pro BTE,
                        // for example, is not included and goes to the generic branch.
                        var isProRic = (instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Pro ||
                                        instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Premium) &&
                                     (instrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC);

                        // Show the loud curves option if Custom Controller or Matrix Style Based, checking the right criteria conditions ...
                        if ((isCustomCController || isStrictNFMI || isCrossPro || isProRic))
                        {
                            // Earhook text used in every query of this branch: "Standard",
                            // "OpenEar", "Occluded" or an empty string, which then matches only a
                            // Condition whose EarhookType attribute is empty.
                            var style = GetEarhookType(instrument);

                            //Some of these fitters are broken into the attributes including the matrix gain value.
                            if (isStrictNFMI || isCustomCController)
                            {
                                // For custom controller or NFMI styles, non-Charleston firmware
                                // must match on style, earhook and matrix gain; Charleston
                                // firmware matches on earhook type alone.
                                if (instrument.Definition.AudiologyInstrumentConfig.Firmware != Firmware.Charleston)
                                {
                                    // SPECIAL CONDITIONS NEEDING THREE AXIS - STYLE, EARHOOK, AND MATRIX GAIN ...
                                    node = conditionNode.SelectSingleNode(
                                        string.Format(System.Globalization.CultureInfo.InvariantCulture, "Condition[@VerifyInCode='Yes'][@StyleID='{0}'][@EarhookType='{1}'][@MatrixGain='{2}']",
                                        instrument.Definition.AudiologyInstrumentConfig.StyleID, style, instrument.Definition.AudiologyInstrumentConfig.Matrix.Gain));
                                }
                                else
                                {
                                    node =
                                        conditionNode.SelectSingleNode(
                                         string.Format(System.Globalization.CultureInfo.InvariantCulture, "Condition[@VerifyInCode='Yes'][@EarhookType='{0}']", style));
                                }
                            }
                            else if (isCrossPro)
                            {
                                // Cross products match on earhook type and matrix gain but not on
                                // style; for example, a "Standard" earhook with gain value G
                                // selects
                                // Condition[@VerifyInCode='Yes'][@EarhookType='Standard'][@MatrixGain='G'].
                                node = conditionNode.SelectSingleNode(
                                    string.Format(System.Globalization.CultureInfo.InvariantCulture, "Condition[@VerifyInCode='Yes'][@EarhookType='{0}'][@MatrixGain='{1}']",
                                    style, instrument.Definition.AudiologyInstrumentConfig.Matrix.Gain));
                            }
                            else if (isProRic)
                            {
                                // Pro or Premium RIC uses the same three-axis query as
                                // non-Charleston custom controllers: style id, earhook type and
                                // matrix gain.
                                node = conditionNode.SelectSingleNode(
                                    string.Format(System.Globalization.CultureInfo.InvariantCulture, "Condition[@VerifyInCode='Yes'][@StyleID='{0}'][@EarhookType='{1}'][@MatrixGain='{2}']",
                                    instrument.Definition.AudiologyInstrumentConfig.StyleID, style, instrument.Definition.AudiologyInstrumentConfig.Matrix.Gain));
                            }

                            // Only the first matching Condition is used, since SelectSingleNode
                            // returns the first match in document order; a Condition without a
                            // ToleranceData attribute leaves the selection null.
                            if (node != null)
                            {
                                selectedNodeData = node.Attributes["ToleranceData"];
                            }
                        }
                        else if ((conditionNode.HasChildNodes))
                        {
                            // Other products take one of two paths depending on whether any
                            // Condition carries a MatrixOutput attribute: without one, the first
                            // VerifyInCode='No' condition applies; with one, the instrument's
                            // matrix output must match.
                            bool hasMatrixAttrib = false;

                            // Stops at the first child with a MatrixOutput attribute, so a single
                            // such child is enough to switch every lookup in this file to the
                            // matrix output query.
                            for (int i = 0; i < conditionNode.ChildNodes.Count; i++)
                            {
                                var attrib = conditionNode.ChildNodes[i].Attributes["MatrixOutput"];

                                if (attrib != null)
                                {
                                    hasMatrixAttrib = true;
                                    break;
                                }
                            }

                            if (!hasMatrixAttrib)
                            {
                                node = conditionNode.SelectSingleNode(
                                          string.Format(System.Globalization.CultureInfo.InvariantCulture, "Condition[@VerifyInCode='No']"));
                            }
                            else
                            {
                                // Matrix output is formatted with the invariant culture and
                                // compared as text against the MatrixOutput attribute.
                                node = conditionNode.SelectSingleNode(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Condition[@VerifyInCode='Yes'][@MatrixOutput='{0}']", instrument.Definition.AudiologyInstrumentConfig.Matrix.Output));
                            }

                            if (node != null)
                            {
                                selectedNodeData = node.Attributes["ToleranceData"];

                            }
                        }
                    }
                    else
                    {
                        // No Conditions element, so the family's own ToleranceData attribute names
                        // the tolerance set directly.
                        selectedNodeData = prodFamilyNode.Attributes["ToleranceData"];
                    }

                    // The ToleranceData text is a key into the ToleranceData elements at the
                    // document root, matched on their Limits attribute.
                    if (selectedNodeData != null)
                    {
                        // Several families or conditions can point to the same ToleranceData
                        // element, so limit sets are shared by name rather than repeated.
                        var REM_tolerance_node = tolerancesDoc.SelectSingleNode(
                          string.Format(System.Globalization.CultureInfo.InvariantCulture, "REMTolerances/ToleranceData[@Limits='{0}']",
                           selectedNodeData.InnerText));

                        var REM_tolerance_low = REM_tolerance_node.SelectSingleNode("Tolerance[@LimitType='Low']");
                        var REM_tolerance_med = REM_tolerance_node.SelectSingleNode("Tolerance[@LimitType='Medium']");
                        // When a set has no Medium entry, the Low entry is reused; a set with only
                        // a Low entry therefore loads the same limits three times.
                        if (REM_tolerance_med == null)
                        {
                            REM_tolerance_med = REM_tolerance_node.SelectSingleNode("Tolerance[@LimitType='Low']");
                        }
                        var REM_tolerance_high = REM_tolerance_node.SelectSingleNode("Tolerance[@LimitType='High']");
                        // High falls back to Low in the same way, never to Medium.
                        if (REM_tolerance_high == null)
                        {
                            REM_tolerance_high = REM_tolerance_node.SelectSingleNode("Tolerance[@LimitType='Low']");
                        }

                        // REMTolerance.Load receives the three Tolerance nodes in low, medium,
                        // high order.
                        var toleranceObj = new REMTolerance();
                        toleranceObj.Load(REM_tolerance_low, REM_tolerance_med, REM_tolerance_high);

                        return toleranceObj;
                    }
                    else
                    {
                        // Reached when a family exists but no Condition or ToleranceData attribute
                        // matched; the result is null, as for a missing file.
                        m_log.Info("No tolerance data found in file " + toleranceFilePath.ToString()
                            + " for instrument -> " + instrument.Definition.AudiologyInstrumentConfig.ProductFamilyID.ToString(System.Globalization.CultureInfo.InvariantCulture)
                            + " with style -> " + instrument.Definition.AudiologyInstrumentConfig.StyleID.ToString(System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
            }
            else
            {
                m_log.Info("Tolerance file not found -> " + toleranceFilePath.ToString());
            }

            // Null means no tolerances apply: a missing file, a missing family for a non-REM
            // product, or no matching condition.
            return null;
        }

        /// <summary>
        /// Load the REM 2cc calibration override data file if such a file exist and is applicable for the instrument
        /// </summary>
        public static double[] LoadREM2ccCalOverrideIfApplicable(IAudiologyInstrument instrument, string calOverride2ccDataFileName)
        {
            // Stays null when the file exists but has no Style element for this instrument, so
            // callers must handle a null array.
            double[] REM2ccCalOverrideValues = null;
            string REM2ccCalOverrideFilePath = Path.Combine(SDKAppSettings.ConfigPath, calOverride2ccDataFileName);

            if (File.Exists(REM2ccCalOverrideFilePath))
            {
                // Style elements are keyed by the Style enum name of the instrument's style id,
                // not by the number.
                string ConfigKey = Enum.GetName(typeof(Style), instrument.Definition.AudiologyInstrumentConfig.StyleID);
                var REM2ccCalOverrideDoc = new XmlDocument();
                REM2ccCalOverrideDoc.Load(REM2ccCalOverrideFilePath);
                var REM2ccOverrideGroup = REM2ccCalOverrideDoc.SelectSingleNode(
                     string.Format(System.Globalization.CultureInfo.InvariantCulture, "REM2ccCalOverride/Style[@StyleID='{0}']",
                     ConfigKey));
                if (REM2ccOverrideGroup != null)
                {
                    // The array length is the count of all child nodes of the Style element,
                    // whether or not they are Item elements, and positions that no Item sets keep
                    // 0.0.
                    REM2ccCalOverrideValues = new double[REM2ccOverrideGroup.ChildNodes.Count];

                    foreach (XmlElement item in REM2ccOverrideGroup.ChildNodes)
                    {
                        // Only Item children are read; each supplies an Index and a Value
                        // attribute parsed with XmlConvert, which uses the invariant XML number
                        // format.
                        if (item.Name == "Item")
                        {
                            int index = System.Xml.XmlConvert.ToInt32(item.Attributes["Index"].Value);
                            double value = System.Xml.XmlConvert.ToDouble(item.Attributes["Value"].Value);
                            // An Index at or past the array length is skipped silently; for
                            // example, with three children, an Item whose Index is 3 is ignored
                            // and positions 0 to 2 are kept.
                            if (index < REM2ccCalOverrideValues.Length)
                            {
                                REM2ccCalOverrideValues[index] = value;
                            }
                        }
                    }
                }
            }
            else
            {
                m_log.Info("LoadREM2ccCalOverrideIfApplicable::File not found -> " + REM2ccCalOverrideFilePath);
                // Unlike LoadREMToleranceValues, a missing file here is logged and then raised as
                // FileNotFoundException carrying the full path, so callers must be ready for the
                // throw.
                throw new FileNotFoundException("REM 2cc Calibration Override Data File Missing", REM2ccCalOverrideFilePath);
            }

            return REM2ccCalOverrideValues;
        }

        #endregion

        #region Protected and Private

        /// <summary>
        /// Get the earhook type
        /// </summary>
        private static string GetEarhookType(IAudiologyInstrument instrument)
        {
            // Maps the model's acoustic plumbing item to the EarhookType text used in the
            // tolerance file: an earhook gives "Standard", a thin tube gives "OpenEar" or
            // "Occluded" by its open flag, and anything else gives an empty string.
            string value = string.Empty;

            AcousticPlumbingItem earhookItem = instrument.Model.AcousticPlumbingItem;

            // The earhook test comes first, so an item reporting both IsEarhook and IsThinTube is
            // treated as "Standard".
            if (earhookItem.IsEarhook)
            {
                value = "Standard";
            }
            else if (earhookItem.IsThinTube)
            {
                value = earhookItem.IsOpen ? "OpenEar" : "Occluded";
            }

            return value;
        }

        /// <summary>
        /// Writes every key and value of a curve at Debug level between start and end markers,
        /// formatting numbers with the invariant culture; an empty list writes a "No data" line
        /// instead.
        /// </summary>
        private void LogData(SortedList<int, double> data)
        {
            m_log.Debug("LogData - Start of the data");

            if (data.Count >= 1)
            {
                foreach (var item in data)
                {
                    m_log.Debug("LogData - Key - " + item.Key.ToString(System.Globalization.CultureInfo.InvariantCulture) + " - Value - " + item.Value.ToString(System.Globalization.CultureInfo.InvariantCulture));
                }
            }
            else
            {
                m_log.Debug("LogData - No data available to log");
            }

            m_log.Debug("LogData - End of the data");
        }


        /// <summary>
        /// Array form of LogData; unlike the SortedList form it logs at Info level and labels each
        /// entry by its array index, used for the measured REM responses.
        /// </summary>
        private void LogData(double[] data)
        {
            m_log.Info("LogData - Start of the data");

            if (data.Length >= 1)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    m_log.Info("LogData - Index - " + i.ToString(System.Globalization.CultureInfo.InvariantCulture) + " - Value - " + data[i].ToString(System.Globalization.CultureInfo.InvariantCulture));
                }

            }
            else
            {
                m_log.Info("LogData - No data available to log");
            }

            m_log.Info("LogData - End of the data");
        }

        /// <summary>
        /// Copies every curve in the engineering advanced REM manager's InputStimulusCurveTracker
        /// into curveTrackers.StimulusFactors, replacing entries of the same name and keeping
        /// others, then stores the trackers on the model as the most recent set. Does nothing when
        /// no instrument is set.
        /// </summary>
        public void TrackAdvancedREMInputStimulus(AREInputStimulusCurveTrackers curveTrackers)
        {
            if (_parentInstrument != null)
            {
                var engInst = (EngineeringInstrument)_parentInstrument;

                // PopulateAdvancedREMDataManager resets InputStimulusCurveTracker to an empty
                // dictionary, so calling this right after it copies only curves added to the
                // tracker in between.
                AddAllCurvesToTracker(curveTrackers.StimulusFactors, engInst.FirmwareData.AdvancedREMDataManager.InputStimulusCurveTracker);
                // The same trackers object is stored, not a copy, so later changes to it are seen
                // through the model.
                _parentInstrument.Model.MostRecentAREInputStimulusCurveTrackers = curveTrackers;
            }
        }

        /// <summary>
        /// Returns true only when the manager's AdvancedREMResponseQuality equals
        /// AREResponseQuality.Pass, and only then logs the enabled measured responses; the
        /// instrument must be set, since the cast and property reads run without a null check.
        /// </summary>
        public bool TestAdvancedREMResponseQuality(bool softLevelEnable, bool averageLevelEnable, bool loudLevelEnable)
        {
            var engInst = (EngineeringInstrument)_parentInstrument;
            var advancedREMDataMgr = engInst.FirmwareData.AdvancedREMDataManager;

            m_log.Info("RunAdvancedRealEarMeasurementOperation - Left AdvancedREMResponseQuality = " + advancedREMDataMgr.AdvancedREMResponseQuality.ToString(System.Globalization.CultureInfo.InvariantCulture));

            // The quality is compared as an int against the enum value; any other value, including
            // a not-yet-measured state, returns false without logging the responses.
            if (advancedREMDataMgr.AdvancedREMResponseQuality == (int)AREResponseQuality.Pass)
            {
                LogAdvancedREMDisplayResults(Side.Left, advancedREMDataMgr, softLevelEnable, averageLevelEnable, loudLevelEnable);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Logs each enabled level's measured response in soft, average, loud order; an exception
        /// while reading or logging is caught and logged, and the final success line is written in
        /// either case.
        /// </summary>
        private void LogAdvancedREMDisplayResults(Side side, IAdvancedREMDataManager advancedREMDataMgr,
            bool softLevelEnabled, bool averageLevelEnabled, bool loudLevelEnabled)
        {
            try
            {
                m_log.Info("LogAdvancedREMDisplayResults: Logging data for side=" + side.ToString());

                if (softLevelEnabled)
                {
                    m_log.Info("LogAdvancedREMDisplayResults: Logging data for soft level");
                    LogData(advancedREMDataMgr.MeasuredResponse_SoftLevel);
                }

                if (averageLevelEnabled)
                {
                    m_log.Info("LogAdvancedREMDisplayResults: Logging data for average level");
                    LogData(advancedREMDataMgr.MeasuredResponse_MediumLevel);
                }

                if (loudLevelEnabled)
                {
                    m_log.Info("LogAdvancedREMDisplayResults: Logging data for loud level");
                    LogData(advancedREMDataMgr.MeasuredResponse_LoudLevel);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed here so that logging trouble never changes
                // the pass result returned by TestAdvancedREMResponseQuality.
                m_log.Info("LogAdvancedREMDisplayResults: Logging results exception.", ex);
            }

            m_log.Info("LogAdvancedREMDisplayResults: - Log Advanced REM Display Results Successful");
        }

        /// <summary>
        /// Fills the engineering advanced REM manager in a fixed order: tolerances, MLE, external
        /// mic calibration response and mic plus electronic input gain, each logged as it is
        /// stored, then clears the stimulus tracker and publishes the three curves into
        /// leftTrackers under fixed names. Does nothing when no instrument is set.
        /// </summary>
        public void PopulateAdvancedREMDataManager(AREInputStimulusCurveTrackers leftTrackers)
        {
            if (_parentInstrument != null)
            {
                var engInst = (EngineeringInstrument)_parentInstrument;
                var advancedREMDataMgr = engInst.FirmwareData.AdvancedREMDataManager;

                // Tolerances come from the "TatraREMTolerance_" file for this shell code, and may
                // be null when LoadREMToleranceValues finds none.
                advancedREMDataMgr.AdvancedREMTolerance = LoadREMToleranceValues(_parentInstrument, "TatraREMTolerance_");

                var mle = GetMLEData();
                advancedREMDataMgr.MLE_Data = mle;
                m_log.Debug("MLE Info: Aid Style -> " + Enum.GetName(typeof(ShellCode), _parentInstrument.Definition.AudiologyInstrumentConfig.ShellCode));
                m_log.Debug("MLE Info: Aid Matrix -> " + _parentInstrument.Definition.AudiologyInstrumentConfig.Matrix.ToString());
                m_log.Debug("MLE Info: Birth Date -> " + _parentInstrument.Model.BirthDate.ToString(System.Globalization.CultureInfo.InvariantCulture));
                m_log.Debug("MLE Info: Aid Fitting Formula -> " + Enum.GetName(typeof(FittingFormula), ((IFittingMdaV1)_parentInstrument.FittingMDA).FittingFormula));
                m_log.Debug("MLE Data...");
                LogData(advancedREMDataMgr.MLE_Data);

                var micCalExtResp = GetMicCalExtResp();
                advancedREMDataMgr.MicCalExtResp_Data = micCalExtResp;
                m_log.Debug("MicCalExtResp Data...");
                LogData(advancedREMDataMgr.MicCalExtResp_Data);

                var micPlusElecInputGain = GetMicPlusElectInputGain();
                advancedREMDataMgr.MicPlusElectInputGain_Data = micPlusElecInputGain;
                m_log.Debug("MicPlusElectInputGain Data...");
                LogData(advancedREMDataMgr.MicPlusElectInputGain_Data);

                // Replaces the tracker with an empty dictionary, dropping curves from any earlier
                // measurement before a new one starts.
                advancedREMDataMgr.InputStimulusCurveTracker = new Dictionary<string, SortedList<int, double>>();

                // The three keys "MLE", "MicCalExtResp" and "MicPlusElectInputGain" are set or
                // replaced; other entries already in StimulusFactors are kept.
                leftTrackers.StimulusFactors["MLE"] = Curve.ConvertFromSortedList(advancedREMDataMgr.MLE_Data);
                leftTrackers.StimulusFactors["MicCalExtResp"] = Curve.ConvertFromSortedList(advancedREMDataMgr.MicCalExtResp_Data);
                leftTrackers.StimulusFactors["MicPlusElectInputGain"] = Curve.ConvertFromSortedList(advancedREMDataMgr.MicPlusElectInputGain_Data);
            }
        }

        /// <summary>
        /// Converts every named SortedList into a Curve and stores it under the same name,
        /// replacing any existing curve of that name and leaving other trackers untouched.
        /// </summary>
        private void AddAllCurvesToTracker(Dictionary<string, Curve> trackers, Dictionary<string, SortedList<int, double>> curvesToAdd)
        {
            foreach (var name in curvesToAdd.Keys)
            {
                trackers[name] = Curve.ConvertFromSortedList(curvesToAdd[name]);
            }
        }

        /// <summary>
        /// Returns the model's MLE list as it is, with no copy and no conversion.
        /// </summary>
        private SortedList<int, double> GetMLEData()
        {
            SortedList<int, double> mle = null;

            var modelMLE = _parentInstrument.Model.GetMLE;
            mle = modelMLE;

            return mle;
        }

        /// <summary>
        /// Collects the values of parameter identifier 709 in the MicCalRangeExtension memory, one
        /// per channel, keyed by (channel + 1) * 100: channel 0 gives key 100 and channel 4 gives
        /// key 500.
        /// </summary>
        private SortedList<int, double> GetMicCalExtResp()
        {
            var spl = new SortedList<int, double>();

            var engInst = (EngineeringInstrument)_parentInstrument;

            var paramCollection = engInst.FirmwareData.GetParameterCollection(MemoryTypeID.MicCalRangeExtension);

            foreach (var paramDefinition in paramCollection.ParameterDefinitionList)
            {
                // Any other parameter in the collection is skipped.
                if ((int)paramDefinition.ParameterIdentifier == 709)
                {
                    int key = (((int)paramDefinition.Channel) + 1) * 100;
                    var value = engInst.GetParamValue(MemoryTypeID.MicCalRangeExtension,
                            paramDefinition.ParameterIdentifier, (int)paramDefinition.Channel);

                    // SortedList.Add throws ArgumentException on a repeated key, so two matching
                    // definitions on the same channel would stop the collection.
                    spl.Add(key, value);
                }
            }

            return spl;
        }

        /// <summary>
        /// Asks the model for the total-ear-signal dB SPL response at 80 points keyed 100, 200 and
        /// so on up to 8000, all with an input of 0.0, and returns the model's list in place of the
        /// empty one made first.
        /// </summary>
        private SortedList<int, double> GetMicPlusElectInputGain()
        {
            var spl = new SortedList<int, double>();

            var engInst = (EngineeringInstrument)_parentInstrument;

            var toInputValues = new SortedList<int, double>();
            // Key for index i is (i + 1) * 100, so index 0 gives 100 and index 79 gives 8000.
            for (int i = 0; i < 80; ++i)
            {
                toInputValues.Add((i + 1) * 100, 0.0);
            }

            // The two zero arguments and the calculation type are passed through to the model as
            // given.
            spl = engInst.Model.CalculateResponse(ModelCalculationType.CalculateDBSPL_TotalEarSignal, 0, 0, toInputValues);

            return spl;
        }

        /// <summary>
        /// Given the CharlestonContentTypes, return the MemoryTypeId's.
        /// </summary>
        public MemoryTypeID[] MapInstrumentContentTypeToMemoryTypes(Zenrovio.Hia.Audiology.Communications.InstrumentContentTypes contentType)
        {
            // Collects memory type ids for every content-type flag set in contentType, in
            // ascending flag position; duplicates are kept, and the caller receives an empty array
            // when no flag with a non-null map entry is set.
            var blockIds = new List<MemoryTypeID>();

            // Flag positions past the end of the map are never examined, so content types with no
            // map entry produce no memory ids.
            for (int ctype = 0; ctype < _contentTypesMap.Length; ++ctype)
            {
                if (contentType.hasFlagSet(ctype))
                {
                    var memIds = _contentTypesMap[ctype];

                    // A null entry means that flag has no memory block; it is skipped rather than
                    // treated as an error.
                    if (memIds != null)
                    {
                        blockIds.AddRange(memIds);
                    }
                }
            }

            // For example, if flags 0 and 2 are set and map[0] holds A and B while map[2] holds C,
            // the result is A, B, C.
            return blockIds.ToArray();
        }

        /// <summary>
        /// Optional mapping passed to every ApplyReadTransaction call on the live memory blocks;
        /// the base returns null, and derived classes override it to redirect which blocks a read
        /// is applied to.
        /// </summary>
        protected virtual IDictionary<MemoryTypeID, MemoryTypeID[]> GetMappingForBlocksToApplyReadTo()
        {
            return null;
        }
        #endregion

        #region IProgramming Service Methods
        /// <summary>
        /// Determine whether the physical memory state is known for a given InstrumentHandle and MemoryDefinition.<br/>
        /// True = The specified physical memory has read from
        /// false = n/a
        /// </summary>
        public bool IsBlockStateKnown(IAudiologyInstrumentHandle instrumentHandle, Zenrovio.Hia.Engineering.Firmware.Memory.Interfaces.IMemoryBlockData memoryBlock)
        {
          // The handle must be a HiaAudiologyInstrumentHandle; any other implementation throws
          // InvalidCastException here. The answer comes from the live memory blocks that the
          // engineering handle holds for the given block.
          var innerHandle = (HiaAudiologyInstrumentHandle)instrumentHandle;
          var innerInstrumentHandle = innerHandle.EngineeringHandle;

          var liveInstrumentMemoryBlocks = innerInstrumentHandle.GetLiveInstrumentMemoryBlocks(memoryBlock);
          return liveInstrumentMemoryBlocks.IsBlockStateKnown(memoryBlock);
        }

        [Obsolete("Use CreateReadTransaction(IAudiologyInstrumentHandle instrumentHandle, ReadTransactionInstructions readInstructions)")]
        public IInstrumentReadTransaction CreateReadTransaction(ReadTransactionInstructions readInstructions)
        {
            // Uses the FirmwareDefinition view, so it builds the read against that definition
            // alone rather than against a handle's live memory blocks.
            var memoryTypeIds = MapInstrumentContentTypeToMemoryTypes(readInstructions.ContentTypes);

            if ((memoryTypeIds == null) || (memoryTypeIds.Length == 0))
            {
                throw new AudiologyException("No memory block ids found for HIAProgrammingService_ReadAndCreateTransaction");
            }

            // An empty id list has already thrown above, so the firmware definition never sees a
            // read for zero blocks.
            var memoryReadTransaction = FirmwareDefinition.CreateReadTransaction(memoryTypeIds, readInstructions.UpdateEEPROMState);

            return new InstrumentReadTransaction(readInstructions, memoryReadTransaction);
        }

        /// <summary>
        /// Handle-based form: maps content types to memory ids, then creates the memory read
        /// transaction from the handle's live memory blocks for this FirmwareData, wrapping it with
        /// the original instructions.
        /// </summary>
        public IInstrumentReadTransaction CreateReadTransaction(IAudiologyInstrumentHandle instrumentHandle, ReadTransactionInstructions readInstructions)
        {
            var memoryTypeIds = MapInstrumentContentTypeToMemoryTypes(readInstructions.ContentTypes);

            if ((memoryTypeIds == null) || (memoryTypeIds.Length == 0))
            {
                throw new AudiologyException("No memory block ids found for HIAProgrammingService_ReadAndCreateTransaction");
            }

            var innerHandle = (HiaAudiologyInstrumentHandle)instrumentHandle;
            var innerInstrumentHandle = innerHandle.EngineeringHandle;

            // Live blocks are looked up per handle and per FirmwareData, so each physical
            // instrument keeps its own memory state.
            var liveInstrumentMemoryBlocks = innerInstrumentHandle.GetLiveInstrumentMemoryBlocks(FirmwareData);
            var memoryReadTransaction = liveInstrumentMemoryBlocks.CreateReadTransaction(FirmwareData, memoryTypeIds, readInstructions.UpdateEEPROMState);

            return new InstrumentReadTransaction(readInstructions, memoryReadTransaction);
        }

        /// <summary>
        /// Applies the firmware snapshot co communication handle.
        ///  </summary>
        /// <param name="audiologyHandle">The audiology handle.</param>
        /// <param name="instrumentTransaction">MemoryTransaction.</param>
        /// <exception cref="AudiologyException">invalid instrumentHandle
        /// or
        /// invalid firmwareDefinition
        /// or
        /// invalid innerIdentity</exception>
        public void ApplyReadTransaction(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument instrument, IInstrumentReadTransaction instrumentTransaction)
        {
            // Default form: applying a read also records the matching serialization blocks as
            // read, by passing true for SyncAdjustments.
            ApplyReadTransaction(audiologyHandle, instrument, instrumentTransaction, true);
        }

        /// <summary>
        /// Checks that the handle has an engineering handle, firmware data and engineering
        /// identity, then applies the memory read to the live blocks and, when SyncAdjustments is
        /// true and an instrument is given, records which blocks were read. EngineeringException is
        /// passed to ExceptionMapper.
        /// </summary>
        public void ApplyReadTransaction(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument instrument, IInstrumentReadTransaction instrumentTransaction, bool SyncAdjustments)
        {
            try
            {
                var innerHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;

                // innerIdentity comes from the handle's firmware data, while the live blocks are
                // looked up with this object's FirmwareData; both are passed on as given.
                var innerIdentity = innerHandle.FirmwareData;
                var innerInstrumentHandle = innerHandle.EngineeringHandle;

                if (innerInstrumentHandle == null)
                {
                    throw new AudiologyException("invalid instrumentHandle for HIAProgrammingService_ApplyReadTransaction");
                }

                if (innerHandle.FirmwareData == null)
                {
                    throw new AudiologyException("invalid firmwareDefinition for HIAProgrammingService_ApplyReadTransaction");
                }

                if (innerHandle.EngineeringIdentity == null)
                {
                    throw new AudiologyException("invalid innerIdentity for HIAProgrammingService_ApplyReadTransaction");
                }

                var memoryReadTransaction = ((InstrumentReadTransaction)instrumentTransaction).MemoryReadTransaction;
                // The transaction must be the InstrumentReadTransaction created by this class,
                // because its inner MemoryReadTransaction is unwrapped by cast.
                innerInstrumentHandle.GetLiveInstrumentMemoryBlocks(FirmwareData).ApplyReadTransaction(innerIdentity, memoryReadTransaction,
                    GetMappingForBlocksToApplyReadTo());
                
                // RestoreFactorySettingsReadInExecute passes false here so that the read does not
                // mark serialization blocks as read.
                if (SyncAdjustments && instrument != null)
                {
                  SyncAdjustmentsSeparateFromApplyReadTransaction(instrument, instrumentTransaction.Instructions.ContentTypes);
                }
            }
            catch (Zenrovio.Hia.Engineering.EngineeringException exception)
            {
                ExceptionMapper.MapAndThrowEngineeringException(exception);
            }
        }

        /// <summary>
        /// Pushes a raw byte image into the FxMemory502x block: it builds a voice notification wave
        /// data read transaction for the right side with no EEPROM state update, writes data into
        /// that transaction's live blocks, then applies it as if the bytes had been read from the
        /// instrument.
        /// </summary>
        public void ApplyReadTransaction(IAudiologyInstrumentHandle audiologyHandle, IAudiologyInstrument instrument, byte[] data, bool SyncAdjustments)
        {
            try
            {
                var innerHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;
                IFirmwareData innerIdentity = innerHandle.FirmwareData;
                var innerInstrumentHandle = innerHandle.EngineeringHandle;

                if (innerInstrumentHandle == null)
                {
                    throw new AudiologyException("invalid instrumentHandle for HIAProgrammingService_ApplyReadTransaction");
                }

                if (innerHandle.FirmwareData == null)
                {
                    throw new AudiologyException("invalid firmwareDefinition for HIAProgrammingService_ApplyReadTransaction");
                }

                if (innerHandle.EngineeringIdentity == null)
                {
                    throw new AudiologyException("invalid innerIdentity for HIAProgrammingService_ApplyReadTransaction");
                }

                // The read transaction is only a carrier: its MemoryDataReadTransaction gives both
                // the block collection and the live blocks that SetDataRange writes into.
                var memReadTrans = this.CreateReadTransaction(innerHandle, new ReadTransactionInstructions(Side.Right, Audiology.Communications.InstrumentContentTypes.VoiceNotificationWaveData, false));
                MemoryDataReadTransaction memdata = (MemoryDataReadTransaction)((InstrumentReadTransaction)memReadTrans).MemoryReadTransaction;
                // CreateOrFind returns the existing FxMemory502x entry or adds one, so the method
                // works even when the mapped content types did not already include it.
                IMemoryBlockData blockData = memdata.MemoryBlockCollection.CreateOrFind(MemoryTypeID.FxMemory502x);

                // Add the data block
                PhysicalMemoryBlockCollectionNew liveBlocks = memdata.LiveMemoryBlocks;

                byte[] srcMem = data;
                int iSrcLength = data.Length;
                // Range in the block's own units, starting at address 0 and covering
                // BufferLengthInWords.
                MemoryRange memRange = new MemoryRange();
                memRange.MemoryTypeName = blockData.MemoryBlockSpecification.MemoryName;
                memRange.MemoryTypeID = blockData.MemoryBlockSpecification.MemoryType;
                memRange.StartAddress = 0;
                memRange.Length = (uint)blockData.MemoryBlockSpecification.BufferLengthInWords;
                IMemoryBlockData MD = blockData;

                // Set the range details
                MemoryRange memRangeParent = new MemoryRange();
                // A block with a parent memory type is written through the parent, so the start
                // and length are turned into parent coordinates by the block's own conversion
                // methods.
                if (blockData.MemoryBlockSpecification.ParentMemoryType != MemoryTypeID.InvalidMemoryTypeID)
                {
                    MD = blockData.ParentBlockData;
                    memRangeParent.MemoryTypeName = MD.MemoryBlockSpecification.MemoryName;
                    memRangeParent.MemoryTypeID = MD.MemoryBlockSpecification.MemoryType;
                    // NOTE : The StartAddress and Length units are the same as the memory units. Range length for EEPROM is in bytes and
                    // the unit conversion to words for MemoryBlockSpecification is the responsibility of other methods such as CalcParentAddress.
                    // This behavior is inconsistent and tricky, but it is required to maintain the expected Read methods PSGs.
                    memRangeParent.StartAddress = blockData.CalcParentAddress(memRange.StartAddress);
                    memRangeParent.Length = blockData.CalcParentRangeLength(memRange.StartAddress, memRange.Length);
                }
                else
                {
                    // Without a parent, the parent range is the block's own range unchanged and MD
                    // remains the block itself.
                    memRangeParent.MemoryTypeName = memRange.MemoryTypeName;
                    memRangeParent.MemoryTypeID = memRange.MemoryTypeID;
                    memRangeParent.StartAddress = memRange.StartAddress;
                    memRangeParent.Length = memRange.Length;
                }

                // The byte count passed to SetDataRange comes from GetRangeLengthInBytes with the
                // parent range start and the parent block's bits per word.
                int rangeLengthInBytes = GetRangeLengthInBytes(memRangeParent.StartAddress, MD.MemoryBlockSpecification.BitsPerWord);
                
                // Copies all of data, from offset 0, into the live block MD.
                liveBlocks.SetDataRange(MD, rangeLengthInBytes, srcMem, 0, iSrcLength);
                
                // Applies the filled transaction through the same live-blocks path as a normal
                // read, with the same optional block mapping.
                innerInstrumentHandle.GetLiveInstrumentMemoryBlocks(FirmwareData).ApplyReadTransaction(innerIdentity, memdata,
                    GetMappingForBlocksToApplyReadTo());
            }
            catch (Zenrovio.Hia.Engineering.EngineeringException exception)
            {
                ExceptionMapper.MapAndThrowEngineeringException(exception);
            }
        }

        /// <summary>
        /// Converts a word count to bytes with integer division of bits per word by 8: 10 words of
        /// 16 bits give 20 bytes, and 12-bit words give 1 byte each, so the rounding is down.
        /// </summary>
        protected static int GetRangeLengthInBytes(uint lengthInWords, int bitsPerWord)
        {
            // The multiplication is done in uint and then cast to int, so a product above
            // int.MaxValue comes out negative.
            int cRangeLengthInBytes = (int)(lengthInWords * (bitsPerWord / 8));
            return cRangeLengthInBytes;
        }

        /// <summary>
        /// CreateInstrumentFromRead
        /// </summary>
        /// <exception cref="AudiologyException">invalid firmwareDefinition
        /// or
        /// invalid innerIdentity</exception>
        public IAudiologyInstrument CreateInstrument(IAudiologyInstrumentHandle audiologyHandle, IAudiologyIdentityMda audiologyInstrumentIdentity)
        {
            // Stays null if an EngineeringException is caught and the mapper does not throw.
            IAudiologyInstrument audInst = null;

            try
            {
                var innerHandle = (HiaAudiologyInstrumentHandle)audiologyHandle;

                var innerIdentity = innerHandle.FirmwareData;

                if (innerIdentity == null)
                {
                    throw new AudiologyException("invalid firmwareDefinition for HIAProgrammingService_CreateInstrument");
                }

                if (innerHandle.EngineeringIdentity == null)
                {
                    throw new AudiologyException("invalid innerIdentity for HIAProgrammingService_CreateInstrument");
                }

                // Builds the engineering instrument from the handle's firmware data and
                // engineering identity, passing false as the third argument.
                var engInst = EngineeringInstrumentBuilder.Construct(innerIdentity, innerHandle.EngineeringIdentity, false);

                // Builds the audiology instrument as a read instrument around the new engineering
                // instrument.
                audInst = AudiologyInstrumentBuilder.CreateInstrumentFromRead(audiologyInstrumentIdentity, engInst, true);

                // Every serialization block starts out as not read, so later reads must record
                // blocks as read through SyncAdjustmentsSeparateFromApplyReadTransaction.
                foreach (SerializationMemoryBlock serialMemBlock in _instrumentMemoryBlockMapping.Keys)
                {
                    ((AudiologyInstrumentBase)audInst).RecordMemoryBlockHasNotBeenRead(serialMemBlock);
                }

                // Writes the identity of the new engineering instrument back into the handle, so
                // later calls through the same handle use it.
                innerHandle.EngineeringIdentity = engInst.EngineeringInstrumentIdentity;
            }
            catch (Zenrovio.Hia.Engineering.EngineeringException exception)
            {
                ExceptionMapper.MapAndThrowEngineeringException(exception);
            }

            return audInst;
        }

        [Obsolete("use CaptureInstrumentWriteTransaction(IAudiologyInstrumentHandle instrumentHandle, WriteTransactionInstructions transactionInstructions)")]
        public IInstrumentWriteTransaction CaptureInstrumentWriteTransaction(WriteTransactionInstructions transactionInstructions)
        {
            // When the instructions are null, this stays null and a transaction wrapping null
            // instructions and a null write transaction is returned.
            IMemoryWriteTransaction writeTransaction = null;

            // Obsolete form: maps content types to ids and captures the write on the
            // FirmwareDefinition view itself, not on a handle's live memory blocks.
            if (transactionInstructions != null)
            {
                var memoryTypeIds = MapInstrumentContentTypeToMemoryTypes(transactionInstructions.ContentTypes);

                if ((memoryTypeIds == null) || (memoryTypeIds.Length == 0))
                {
                    throw new AudiologyException("No memory block ids found for HIAProgrammingService_CaptureInstrumentWriteTransaction");
                }

                var firmwareDefinition = FirmwareDefinition;
                var writePendingOnly = false;

                // WritePending narrows the write to pending data only and first drops any id that
                // the firmware definition's memory blocks cannot find.
                if (((int)transactionInstructions.WriteOption & (int)InstrumentWriteOptions.WritePending) == (int)InstrumentWriteOptions.WritePending)
                {
                    writePendingOnly = true;

                    var allowableBlockIds = new List<MemoryTypeID>();

                    for (int i = 0; i < memoryTypeIds.Length; ++i)
                    {
                        var memoryBlockId = memoryTypeIds[i];

                        // Ids with no block in this firmware definition are dropped; if all are
                        // dropped the capture goes ahead with an empty id array.
                        if (firmwareDefinition.MemoryBlocks.Find(memoryBlockId) != null)
                        {
                            allowableBlockIds.Add(memoryBlockId);
                        }
                    }

                    memoryTypeIds = allowableBlockIds.ToArray();
                }

                // The three target masks are tested in this order, so an option carrying every bit
                // of VolatileAndNonVolatile always chooses the combined target, even if it also
                // matches the single-target masks.
                if (((int)transactionInstructions.WriteOption & (int)(InstrumentWriteOptions.VolatileAndNonVolatile)) == (int)(InstrumentWriteOptions.VolatileAndNonVolatile))
                {
                    //we want to write both live instrument (RAM) AND to the non-volatile memory (EEPROM)
                    writeTransaction = firmwareDefinition.CaptureWriteTransaction(memoryTypeIds, WriteTransactionTarget.LiveAndNonVolatileInstrumentMemory, writePendingOnly);
                }
                else if (((int)transactionInstructions.WriteOption & (int)(InstrumentWriteOptions.Volatile)) == (int)(InstrumentWriteOptions.Volatile))
                {
                    //we only want to write the LIVE instrument (RAM) memory blocks.
                    writeTransaction = firmwareDefinition.CaptureWriteTransaction(memoryTypeIds, WriteTransactionTarget.LiveInstrumentMemory, writePendingOnly);
                }
                else if (((int)transactionInstructions.WriteOption & (int)(InstrumentWriteOptions.NonVolatile)) == (int)(InstrumentWriteOptions.NonVolatile))
                {
                    //we only want to write to the non-volatile memory blocks in the instrument (EEPROM)
                    writeTransaction = firmwareDefinition.CaptureWriteTransaction(memoryTypeIds, WriteTransactionTarget.NonVolatileInstrumentMemory, writePendingOnly);
                }
                else
                {
                    // An option that matches none of the three target masks is rejected, including
                    // WritePending when it comes without a target.
                    throw new System.ArgumentException("Invalid transaction instructions", "transactionInstructions");
                }
            }

            // The instructions travel with the memory write transaction so that later steps can
            // read both from one object.
            var transaction = new InstrumentWriteTransaction(transactionInstructions, writeTransaction);

            return transaction;
        }

        [Obsolete("use RestoreInstrumentStateGivenFailedTransaction(IAudiologyInstrumentHandle instrumentHandle, IInstrumentWriteTransaction writeTransaction)")]
        public void RestoreInstrumentStateGivenFailedTransaction(IInstrumentWriteTransaction writeTransaction)
        {
            // Obsolete form: unwraps the memory write transaction, which must come from an
            // InstrumentWriteTransaction, and has the FirmwareDefinition view restore its state.
            FirmwareDefinition.RestoreInstrumentStateGivenFailedTransaction(((InstrumentWriteTransaction)writeTransaction).MemoryWriteTransaction);
        }
        

        /// <summary>
        /// Handle-based capture: the same flag mapping, pending filter and target selection as the
        /// obsolete form, but the write is captured on the handle's live memory blocks for this
        /// FirmwareData.
        /// </summary>
        public IInstrumentWriteTransaction CaptureInstrumentWriteTransaction(IAudiologyInstrumentHandle instrumentHandle, WriteTransactionInstructions transactionInstructions)
        {
            IMemoryWriteTransaction writeTransaction = null;

            if (transactionInstructions != null)
            {
                var memoryTypeIds = MapInstrumentContentTypeToMemoryTypes(transactionInstructions.ContentTypes);

                if ((memoryTypeIds == null) || (memoryTypeIds.Length == 0))
                {
                    throw new AudiologyException("No memory block ids found for HIAProgrammingService_CaptureInstrumentWriteTransaction");
                }

                // Despite its name, this local holds FirmwareData itself, so the filter and
                // capture work on any IFirmwareData, not only a FirmwareDefinition.
                var firmwareDefinition = FirmwareData;
                var writePendingOnly = false;

                if (((int)transactionInstructions.WriteOption & (int)InstrumentWriteOptions.WritePending) == (int)InstrumentWriteOptions.WritePending)
                {
                    writePendingOnly = true;

                    var allowableBlockIds = new List<MemoryTypeID>();

                    for (int i = 0; i < memoryTypeIds.Length; ++i)
                    {
                        var memoryBlockId = memoryTypeIds[i];

                        // The pending filter here tests membership in GetMemoryTypes, where the
                        // obsolete form searched MemoryBlocks.
                        if (firmwareDefinition.GetMemoryTypes().Contains(memoryBlockId))
                        {
                            allowableBlockIds.Add(memoryBlockId);
                        }
                    }

                    memoryTypeIds = allowableBlockIds.ToArray();
                }

                // The handle is cast only after the ids are resolved, so a non-HIA handle throws
                // InvalidCastException only once the instructions have passed the id check.
                var innerHandle = (HiaAudiologyInstrumentHandle)instrumentHandle;
                var innerInstrumentHandle = innerHandle.EngineeringHandle;

                // Live blocks for this handle and FirmwareData; the capture records what will be
                // written so that a failed write can be undone by
                // RestoreInstrumentStateGivenFailedTransaction.
                var liveInstrumentMemoryBlocks = innerInstrumentHandle.GetLiveInstrumentMemoryBlocks(firmwareDefinition);

                // Same precedence as the obsolete form: combined target first, then volatile only,
                // then non-volatile only.
                if (((int)transactionInstructions.WriteOption & (int)(InstrumentWriteOptions.VolatileAndNonVolatile)) == (int)(InstrumentWriteOptions.VolatileAndNonVolatile))
                {
                    //we want to write both live instrument (RAM) AND to the non-volatile memory (EEPROM)
                    writeTransaction = liveInstrumentMemoryBlocks.CaptureWriteTransaction(
                        firmwareDefinition, memoryTypeIds, WriteTransactionTarget.LiveAndNonVolatileInstrumentMemory, writePendingOnly);
                }
                else if (((int)transactionInstructions.WriteOption & (int)(InstrumentWriteOptions.Volatile)) == (int)(InstrumentWriteOptions.Volatile))
                {
                    //we only want to write the LIVE instrument (RAM) memory blocks.
                    writeTransaction = liveInstrumentMemoryBlocks.CaptureWriteTransaction(
                        firmwareDefinition, memoryTypeIds, WriteTransactionTarget.LiveInstrumentMemory, writePendingOnly);
                }
                else if (((int)transactionInstructions.WriteOption & (int)(InstrumentWriteOptions.NonVolatile)) == (int)(InstrumentWriteOptions.NonVolatile))
                {
                    //we only want to write to the non-volatile memory blocks in the instrument (EEPROM)
                    writeTransaction = liveInstrumentMemoryBlocks.CaptureWriteTransaction(
                        firmwareDefinition, memoryTypeIds, WriteTransactionTarget.NonVolatileInstrumentMemory, writePendingOnly);
                }
                else
                {
                    throw new System.ArgumentException("Invalid transaction instructions", "transactionInstructions");
                }
            }

            // When the instructions are null, the result wraps null instructions and a null write
            // transaction, as in the obsolete form.
            var transaction = new InstrumentWriteTransaction(transactionInstructions, writeTransaction);

            return transaction;
        }

        /// <summary>
        /// Undoes a failed write on the handle's live memory blocks; both restore-settings write
        /// methods call it in their catch blocks before rethrowing. The transaction must be an
        /// InstrumentWriteTransaction.
        /// </summary>
        public void RestoreInstrumentStateGivenFailedTransaction(IAudiologyInstrumentHandle instrumentHandle, IInstrumentWriteTransaction writeTransaction)
        {
            var innerHandle = (HiaAudiologyInstrumentHandle)instrumentHandle;
            var innerInstrumentHandle = innerHandle.EngineeringHandle;
            var firmwarePackage = FirmwareData;

            var liveInstrumentMemoryBlocks = innerInstrumentHandle.GetLiveInstrumentMemoryBlocks(firmwarePackage);
            liveInstrumentMemoryBlocks.RestoreInstrumentStateGivenFailedTransaction(firmwarePackage, ((InstrumentWriteTransaction)writeTransaction).MemoryWriteTransaction);
        }
        #endregion

        /// <summary>
        /// Perform Frequency/Levels SetParamValue operation
        /// </summary>
        public virtual void SetFrequencyAndLevel(int Frequency, double Level)
        {
            // The parent instrument must be set and be an engineering instrument, since the cast
            // and the writes run without a null check.
            var engInst = (EngineeringInstrument)_parentInstrument;
            // The frequency is stored in the ParamsToBePowerCycled parameter of the
            // ReservedForAppSpecific memory.
            engInst.SetParamValue(MemoryTypeID.ReservedForAppSpecific, ParamIdentifier.ParamsToBePowerCycled, Frequency);
            // The level goes to the PTO parameter, channel 0, of the same memory, with true passed
            // as the final argument.
            engInst.SetParamValue(MemoryTypeID.ReservedForAppSpecific, ParamIdentifierAcoustic.PTO, 0, Level, true);
        }

        /// <summary>
        /// Returns the memory type id for a content identifier only when its map entry holds
        /// exactly one id; otherwise it returns (MemoryTypeID)(-1).
        /// </summary>
        internal MemoryTypeID GetInstrumentsSingleMemoryTypeID(InstrumentContentIdentifiers ContentTypes)
        {
            // (MemoryTypeID)(-1) is the value returned for no entry, a null entry or several
            // entries; callers must test for it.
            var instMemTypeID = (MemoryTypeID)(-1);
            Array instrumentMemMap = _contentTypesMap;

            // The identifier's integer value is the map index; an index outside the map throws
            // IndexOutOfRangeException from Array.GetValue.
            if (instrumentMemMap.GetValue((int)ContentTypes) != null)
            {
                var instMemTypes = (MemoryTypeID[])instrumentMemMap.GetValue((int)(ContentTypes));

                // An entry with two or more ids is treated like a missing entry, because no single
                // id can be chosen.
                if (instMemTypes.Length == 1)
                {
                    instMemTypeID = instMemTypes[0];
                }
            }

            return instMemTypeID;
        }

        #region Old Charleston code

        /// <summary>
        /// Runs the derived-class hook first, then records as read every serialization block whose
        /// content types share at least one flag with contentTypes.
        /// </summary>
        public void SyncAdjustmentsSeparateFromApplyReadTransaction(IAudiologyInstrument instrument, InstrumentContentTypes contentTypes)
        {
            OnSyncAdjustmentsSeparateFromApplyReadTransaction(instrument, contentTypes);

            var audInst = (AudiologyInstrumentBase)instrument;

            // Uses the static InstrumentMemoryBlockMapping, so the block list is the same for
            // every derived class.
            foreach (var serialMemBlock in InstrumentMemoryBlockMapping)
            {
                var instrumentContentTypeForBlock = serialMemBlock.Value;

                // One shared flag is enough: VirtualMemoryRange02 alone marks Memory2, Memory3 and
                // Memory4 as read, while Memory2Parameters alone marks only Memory2.
                if ((contentTypes & instrumentContentTypeForBlock) != InstrumentContentTypes.None)
                {
                    audInst.RecordMemoryBlockHasBeenRead(serialMemBlock.Key);
                }
            }
        }

        /// <summary>
        /// Updates the AcousticPlumbingItem attribute on TatraSolo instrument read.
        /// </summary>
        /// <param name="instrument">Tatra Solo instrument</param>
        public void UpdateAcousticPlumbingItemOnRead(IAudiologyInstrument instrument)
        {
            // The fitting MDA must implement IFittingMdaV1; the cast throws otherwise, before
            // either part of the method runs.
            var mda = (IFittingMdaV1)instrument.FittingMDA;

            var items = instrument.Model.AvailableAcousticPlumbingItems;

            // With no available items nothing is selected, but the venting part below still runs.
            if (items.Count > 0)
            {
                // A positive MDA item id selects the item whose MdaIndex matches; zero means the
                // MDA holds no id and the noise source parameter decides instead.
                if (mda.AcousticPlumbingItemId > 0)
                {
                    foreach (var item in items)
                    {
                        // If the item's id matches the value in the instrument read, make it the active item...
                        if (item.MdaIndex == mda.AcousticPlumbingItemId)
                        {
                            // The model item is assigned only when it differs by Id, so an already
                            // active item is not set again; if no MdaIndex matches, the current
                            // item stays.
                            if (instrument.Model.AcousticPlumbingItem.Id != item.Id)
                            {
                                instrument.Model.AcousticPlumbingItem = item;
                            }
                            break;
                        }
                    }
                }
                else
                {
                    // The noise path reads the NoiseSource parameter from the SystemPubParams
                    // memory through the HIA and engineering views of the same instrument.
                    var instrumentBase = (HIAInstrument)instrument;

                    var memType = instrumentBase.GetMemoryType(MemoryTypeID.SystemPubParams);
                    var engInst = (EngineeringInstrument)instrumentBase;
                    var eicMA = (EngineeringInstrumentConfigManufacturableAcousticModel)engInst.EngineeringInstrumentConfig;
                    var engId = eicMA.EngineeringInstrumentId;

                    // The value is written to the console together with the engineering instrument
                    // id, in addition to driving the selection below.
                    var noiseSource = instrumentBase.GetParamValue(memType, ParamIdentifier.NoiseSource, 0);
                    Console.WriteLine("EI-" + engId.ToString(System.Globalization.CultureInfo.InvariantCulture) + ", NoiseGeneratorLevel = " + noiseSource.ToString(System.Globalization.CultureInfo.InvariantCulture));

                    // The level times 100 is rounded up with Math.Ceiling before the integer
                    // match, so any level above -30.40 and up to -30.39 gives -3039 and selects
                    // item 1.
                    switch (Convert.ToInt32(Math.Ceiling(100 * noiseSource), System.Globalization.CultureInfo.InvariantCulture))
                    {
                        case (-3039): // Acoustic Valve Lass Corresponds to NGL Setting
                            SetAcousticPlumbingItemById(instrument, 1);
                            break;
                        case (-2819): // Acoustic Vaklve closed - Corresponds to 50% NGL Setting
                            SetAcousticPlumbingItemById(instrument, 2);
                            break;
                        case (-2643): // Acoustic Valve Open - Correspodns to 75% NGL Setting
                            SetAcousticPlumbingItemById(instrument, 3);
                            break;
                        // Any other level selects the fitting default item.
                        default:
                            instrument.Model.AcousticPlumbingItem = instrument.Model.AvailableAcousticPlumbingItems.FittingDefault;
                            break;
                    }
                }
            }

            // Venting instruments recompute the fit type from the MDA vent id, earpiece and earbud
            // type, whatever happened to the plumbing item above.
            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Venting))
            {
                var modelVent = mda.VentID;
                ModelingVent ventItem = (ModelingVent)modelVent;

                var mdaVersion = instrument.FittingMDA as IFittingMdaV6;
                // Smooth and Solid are used when the MDA does not implement IFittingMdaV6.
                EarpieceType earpieceType = EarpieceType.Smooth;
                EarbudType earbudType = EarbudType.Solid;
                if (mdaVersion != null)
                {
                    earpieceType = mdaVersion.EarpieceType;
                    earbudType = mdaVersion.EarbudType;
                }

              
                // The receiver type is set to Standard for this calculation whatever receiver the
                // instrument has.
                int engId = instrument.Model.ModelAdapter.GetEngineeringInstrumentId();
                var acouOptWithVent = new AcousticOptionWithVent(engId, RICReceiverTypeEnum.Standard) { Vent = ventItem, EarpieceType = earpieceType, EarbudType = earbudType };

                // The model decides occlusion from the vent and coupling, and the model adapter
                // stores that result as the fit type parameter.
                var isOccluded = instrument.Model.VentIsOccluded(acouOptWithVent);
                instrument.Model.ModelAdapter.SetFitTypeParameter(isOccluded);
            } 
        }
        
        // Unchanged for the S-400 firmware code
        private void SetAcousticPlumbingItemById(IAudiologyInstrument audInst, int id)
        {
            // Selects the first available item whose Id equals id; when none matches, the current
            // item stays unchanged.
            var items = audInst.Model.AvailableAcousticPlumbingItems;

            foreach (var item in items)
            {
                if (item.Id == id)
                {
                    audInst.Model.AcousticPlumbingItem = item;
                    break;
                }
            }
        }

        /// <summary>
        /// Returns the MdaIndex of the first acoustic plumbing item flagged as fitting default for
        /// this configuration and firmware selection, or -1 for Base products and when no item is
        /// flagged.
        /// </summary>
        public int GetDefaultAcousticPlumbingItemMdaIndex(AudiologyInstrumentConfig instrumentConfig, IFirmwareConfiguration firmwareConfig)
        {
            // Base products return -1 without building any engineering data.
            if (instrumentConfig.ProductType == ProductType.Base)
            {
                return -1;
            }

            // The model data comes from a new EngineeringDataFactory on each call, and the
            // firmware configuration must be a HiaFirmwareConfiguration or the cast throws.
            IModelFactoryData masterModelData = new EngineeringDataFactory().Create("IModelFactoryData") as IModelFactoryData;
            var innerObj = ((Audiology.InstrumentBase.Hia.HiaFirmwareConfiguration)firmwareConfig).FirmwareConfig;
            // The firmware configuration string and the engineering instrument id together choose
            // which plumbing items are available.
            string selection = Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.CommonAdjustmentFunctions.GetFWConfigString(innerObj);
            EngineeringInstrumentConfigManufacturableAcousticModel eic = new HIABuilderAdapter().ConvertAudiologyInstrumentConfigToEngineeringInstrumentConfig(instrumentConfig);
            var items = masterModelData.GetAvailableAcousticPlumbingItems(eic.EngineeringInstrumentId, selection);

            // Only the first fitting default is used; later ones are ignored.
            foreach (var item in items)
			{
				if (item.IsFittingDefault)
				{
					return (int)item.MdaIndex;
				}
			}

            return -1;
        }

        /// <summary>
        /// First restore-factory-settings step: it saves the MDA fields that must survive, resets
        /// the MDA to factory values, puts back the saved fields that the process type keeps,
        /// writes MDA, global and wireless information content through the agent, and clears
        /// channel gain caches after a matrix change. Values written into the ref state reach the
        /// later steps.
        /// </summary>
        public void RestoreFactorySettingsPre(CommunicationAgent agent, Side side, ref RestoreFactorySettingsStateObject state, IAudiologyInstrument originalInstrument)
        {

            // -1 means there is no default voice language, and then the current voice language
            // position and value are not saved.
            state.defaultVoiceLanguagePosition = originalInstrument.DefaultVoiceLanguagePosition;
            if (state.defaultVoiceLanguagePosition != -1)
            {
                state.voiceLanguagePosition = ((IPositionAdjustment)originalInstrument.Adjustments["VoiceLanguage"]).Position;
                state.voiceLanguageValue = ((IAdjustment)originalInstrument.Adjustments["VoiceLanguage"]).Value;
            }

          // For a therapy reset, adaptive expansion is marked not applied and the engineering
          // parameter translator gets EnablePassthroughMode(true, false) before any MDA values are
          // captured.
          if (state.processType == RestoreFactorySettingsProcessType.ResetTherapySettings)
          {
            // reset few therapy Adjustments before capturing them
            if (originalInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdaptiveExpansion))
            {
              var aidEng = ((HIAInstrument)originalInstrument).EngineeringInstrument;
              ((IFittingMdaV1)originalInstrument.FittingMDA).AdaptiveExpansionApplied = false;
              aidEng.ParamValues.AdaptiveParameterTranslator.EnablePassthroughMode(true, false);
            }
          }
        
            // The MDA steps work on the instrument set through AudiologyInstrument, while
            // originalInstrument supplies voice language, adaptive expansion, receiver type and
            // engineering access; when no MDA is present, the MDA steps are skipped but the write
            // below still runs.
            var aidInstrument = AudiologyInstrument;
            var mda = aidInstrument != null ? aidInstrument.FittingMDA : null;
            if (mda != null)
            {
                var fittingMda = (IFittingMdaV1)mda;
                Side mySide = aidInstrument.Side;
                bool isRealEarCapable = fittingMda.IsRealEarCapable;
                var fittingFormula = fittingMda.FittingFormula;
                var dataLogClearTime = fittingMda.DataLogClearedTimeInUTC;
                bool autoFit = fittingMda.AutoFitHasRun;
                bool mandarinParameters = false;
                var pediatricGroup = fittingMda.PediatricGroup;
                int ventId = 0;
                uint acousticPlumbingItemId = 0;
                bool ventingSetByInspire = false;
                EarbudType earbudType = EarbudType.Solid;
                EarpieceType earpieceType = EarpieceType.Smooth;
                
                // Vent values are saved only when the feature is present, and are restored under
                // the same feature further below.
                if (aidInstrument.Has(AudiologyFeature.Venting))
                {
                    ventId = fittingMda.VentID;
                    ventingSetByInspire = fittingMda.VentSetByInspire;
                }
                // Earbud and earpiece types are read through IFittingMdaV6 when physical coupling
                // is present; the cast throws if the MDA is an older version.
                if (aidInstrument.Has(AudiologyFeature.PhysicalCoupling))
                {
                    earbudType = ((IFittingMdaV6)mda).EarbudType;
                    earpieceType = ((IFittingMdaV6)mda).EarpieceType;
                }
                acousticPlumbingItemId = fittingMda.AcousticPlumbingItemId;
                // The RIC receiver type is read from the original instrument's MDA, not from
                // aidInstrument's, and is put back only when loud curves are present.
                Zenrovio.Hia.Audiology.Definition.RICReceiverTypeEnum ricReceiverType = ((IFittingMdaV1)originalInstrument.FittingMDA).RICReceiverType;

                // Patient name, pair address, remote style and type, push button and rotary VC
                // flags are stored in the state object, so they outlive this method and are put
                // back for ship settings below.
                var fittingMda2 = mda as IFittingMdaV2;
                if (fittingMda2 != null)
                {
                    state.patientName = aidInstrument.PatientName;
                    state.displayPairAddress = aidInstrument.PairAddress;
                    state.wirelessRemoteStyle = fittingMda2.WirelessRemoteStyle;
                    state.wirelessRemoteType = fittingMda2.WirelessRemoteType;
                  
                    state.pushButtonMixed = fittingMda2.PushButtonMixed;
                    state.functionsLikeDigitalRotaryVC = fittingMda2.FunctionsLikeDigitalRotaryVC;
                    mandarinParameters = fittingMda2.MandarinParameters;

                    // Reset Experience Manager Dialog flag
                    state.shouldShowExperienceManagerDialog = ((IFittingMdaV1)fittingMda2).ShouldShowExperienceManagerDialog;
                }
                // The demo unit flag is saved for every process type and is restored after the
                // process-specific steps.
                bool isDemoUnit = false;
                var mdaV6 = aidInstrument.FittingMDA as IFittingMdaV6;
                if(mdaV6 != null)
                {
                    isDemoUnit = mdaV6.IsDemoUnit;
                }

              var hiAudiogram = fittingMda.GetAudiogramCopy(true);    // in case doing swapfit
                int telephoneBeepOffset = fittingMda.TatraTelephoneBeepTonesLevelOffsetFrom60dB;   // in case doing swapfit
                int telephoneBeepTonesEnabledPosition = fittingMda.TatraTelephoneBeepTonesEnabledPosition;  // in case doing swapfit

                // Kept so that ship settings can restore the touch memory and volume control
                // prompt flag after the reset.
                var originalInstrumentTouchMemoryVolumnControlConfigurationPromptOccurred = fittingMda.TouchMemoryAndVolumeControlConfigurationPromptOccurred;

                // From here on the MDA holds factory values, so every field the process keeps must
                // have been read above.
                fittingMda.SetToFactorySettings();

                // Side and real-ear capability are restored for every process type, right after
                // the reset.
                aidInstrument.Side = mySide;
                fittingMda.IsRealEarCapable = isRealEarCapable;

                fittingMda.DataLogClearedTimeInUTC = dataLogClearTime;
                // The Cros/BiCros device type from the state is written for ship settings, or
                // whenever the state says Cros; it needs an IFittingMdaV6.
                if (aidInstrument.FittingMDA is IFittingMdaV6)
                {
                    if (state.processType == RestoreFactorySettingsProcessType.SetToShipSettings
                        || state.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros)
                    {
                        ((IFittingMdaV6)aidInstrument.FittingMDA).CrosBiCrosDeviceType = state.CrosBiCrosDeviceType;
                    }
                }
                // Loud-curve instruments keep their receiver type, audiogram and telephone beep
                // settings in every process except a therapy reset.
                if (state.processType != RestoreFactorySettingsProcessType.ResetTherapySettings
                         && aidInstrument.Has(AudiologyFeature.LoudCurves))
                {
                    fittingMda.RICReceiverType = ricReceiverType;
                    // Note that here we're assuming the side of the aid has not changed even though we're doing a restore factory settings process. This ensures that
                    // the correct set of audiograms will be used after a restore factory settings process.
                    // If the side of the aid were a change to the RFS process we would need to determine what audiogram the aid would use after a restore factory
                    // settings and capture it in the state object for after the aid had been reset and the side changed. There may or may not be different audiograms depending
                    // on the loud curves setting (i.e., MPO Response).
                    fittingMda.SuspendAudiogramChangedEvent();     // this is needed since restoring the factory settings in the firmware will replace the audiogram by sanding the factory audiogram.
                    try
                    {
                        // However, with loud curves the user may have manually changed the audiogram. When the factory settings are sent, the firmware will replace the
                        // audiogram(s) with the factory defaults. We want to replace the one for the given receiver type and (since the first step above didn't change the
                        // side of the aid and thus call SetAudiogram for the new side) for the given side.
                        fittingMda.PutAudiogramIntoMDA(hiAudiogram, mySide);
                    }
                    finally
                    {
                        fittingMda.ResumeAudiogramChangedEvent();
                    }
                    fittingMda.TatraTelephoneBeepTonesLevelOffsetFrom60dB = telephoneBeepOffset; // we restore telephone beep offset AFTER the call to SetAudiogram since SetAudiogram resets telephone beep offset.
                    fittingMda.TatraTelephoneBeepTonesEnabledPosition = telephoneBeepTonesEnabledPosition;
                    fittingMda.TelephoneBeepToneLevelSyncedUp(); // must call this after restoring the audiogram and MDA telephone beep settings!
                }
                // Every process except a therapy reset keeps vent, coupling and acoustic plumbing
                // values.
                if (state.processType != RestoreFactorySettingsProcessType.ResetTherapySettings)
                {
                    if (aidInstrument.Has(AudiologyFeature.Venting))
                    {
                        fittingMda.VentID = ventId;
                        fittingMda.VentSetByInspire = ventingSetByInspire;
                    }
                    if (aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.PhysicalCoupling))
                    {
                        ((IFittingMdaV6)fittingMda).EarbudType = earbudType;
                        ((IFittingMdaV6)fittingMda).EarpieceType = earpieceType;
                    }
                    fittingMda.AcousticPlumbingItemId = acousticPlumbingItemId;
                }

                // Ship settings keep the fitting formula, pediatric group, auto fit flag and the
                // saved wireless and patient fields.
                if (state.processType == RestoreFactorySettingsProcessType.SetToShipSettings)
                {
                  
                    // we're going to update the receiver to be the default receiver so we need to tell the custom code to perform some additional post-update
                    // processes.
                    fittingMda.ReceiverChangePromptOccurred = true;
                    fittingMda.ReceiverChangeInProgress = true;
                    // The formula saved before the reset is restored, rather than a factory
                    // default.
                    fittingMda.FittingFormula = fittingFormula;
                  
                    fittingMda.TouchMemoryAndVolumeControlConfigurationPromptOccurred = originalInstrumentTouchMemoryVolumnControlConfigurationPromptOccurred;
                    // resetting patient name is now taken care by PrepareToResetAudObject(). Because doing it here triggers a trasaction which is
                    // stored in the firmwareDefinition, so next transaction would be based on the wrong memspace because it is
                    // predicting stale EEPROM data
                    fittingMda.PediatricGroup = pediatricGroup;

                    if (aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoFit))
                    {
                        fittingMda.AutoFitHasRun = autoFit;
                    }

                    if (fittingMda2 != null)
                    {
                        // Restore patient name and paired aid address
                        aidInstrument.PatientName = state.patientName;

                        fittingMda2.WirelessRemoteStyle = state.wirelessRemoteStyle;
                        fittingMda2.WirelessRemoteType = state.wirelessRemoteType;
                        aidInstrument.PairAddress = state.displayPairAddress;
                        fittingMda2.PushButtonMixed = state.pushButtonMixed;
                        fittingMda2.FunctionsLikeDigitalRotaryVC = state.functionsLikeDigitalRotaryVC;
                    }
                }
                else if (state.processType == RestoreFactorySettingsProcessType.ResetTherapySettings)
                {
              
                    // set the MDA fitting formula for the restore factory settings...
                    ((IFittingMdaV1)fittingMda).FittingFormula = aidInstrument.DefaultFittingFormulaForFactoryReset();
                  
                    // Reset work road (BEZEL) back to safe state as the value will be preserved across reset in firmware, so first we need to set it bleft side 
                    // (but right default side will be restored in firmware)
                    if (!state.bSwapFit)
                    {
                        // Switches to the left side and sets EnableWorkroad to 1 when that
                        // parameter exists in SystemParamters; a swap fit skips this step.
                        aidInstrument.Side = Side.Left;
                        var engInst = ((HIAInstrument)originalInstrument).EngineeringInstrument;
                        if (engInst.FirmwareData.ParamExists(MemoryTypeID.SystemParamters, ParamIdentifier.EnableWorkroad, 0))
                        {
                            engInst.SetParamValue(MemoryTypeID.SystemParamters, ParamIdentifier.EnableWorkroad, 1);
                        }
                    }
                    
                    // A V6 MDA is flagged as being in a reset for the later steps.
                    if (mdaV6 != null)
                    {
                        mdaV6.IsResetSettingsInProgress = true;
                    }
                }


                // The demo unit value saved before the reset is put back for every process type.
                if (mdaV6 != null)
                {
                    mdaV6.IsDemoUnit = isDemoUnit;
                }
                var model = aidInstrument.Definition.AudiologyInstrumentConfig;
                // A matrix supplied by the caller always wins; a therapy reset on a loud-curve RIC
                // instead takes the factory default RIC receiver matrix, and both set
                // bMatrixChange for later steps.
                if (state.newMatrix != null)
                {
                    state.bMatrixChange = true;
                    model.Matrix = state.newMatrix;
                }
                else if (state.processType == RestoreFactorySettingsProcessType.ResetTherapySettings)
                {
                    // if the instrument is a BAHA instrument then we have to make sure we restore its RIC Receiver type (if it has one) because
                    // when the restore factory process is run it sets the receiver type to the default
                    if (aidInstrument.Has(AudiologyFeature.LoudCurves))
                    {
                        if (aidInstrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC)
                        {
                            RICReceiverMatrix ricReceiverDefaultMatrix = CommonAdjustmentFunctions.GetFactoryDefaultRICReceiver(aidInstrument);
                            fittingMda.RICReceiverType = ricReceiverDefaultMatrix.RICRcvrType;
                            model.Matrix = ricReceiverDefaultMatrix;
                            state.newMatrix = model.Matrix;
                            state.bMatrixChange = true;
                        }
                    }
                }

                // A therapy reset returns the acoustic plumbing item to the fitting default, but
                // only when that default index is greater than 0.
                if (state.processType == RestoreFactorySettingsProcessType.ResetTherapySettings)
                {
                    // Find the FD index for the instrument and reset it to that.
                    int fittingDefaultMDAIndex = GetDefaultAcousticPlumbingItemMdaIndex(model, aidInstrument.FirmwareConfig);
                    // -1 (no default or a Base product) and an index of 0 leave the item id as it
                    // came from SetToFactorySettings.
                    if (fittingDefaultMDAIndex > 0)
                    {
                        fittingMda.AcousticPlumbingItemId = (uint)fittingDefaultMDAIndex;
                    }
                   
                    // reset mic and telecoil timing parameters and smnr taper for INT-4087
                    if (mandarinParameters)
                    {
                        // reset memory 1 smnr taper after resetmicandtone command...
                        foreach (IMemory memory in aidInstrument.Memories)
                        {
                            var adj = memory.Adjustments["SingleMicNoiseReduction"] as Audiology.InstrumentBase.Hia.Adjustments.HIASingleMicNoiseReductionAdjustment;
                            if (adj != null)
                            {
                                adj.RefreshTapersAndToolTips(true);
                            }
                        }
                    }
                }
            }

            // Side comes from the caller, and the write covers both volatile and non-volatile
            // memory.
            var transactionInstructions = new WriteTransactionInstructions(side,
                InstrumentContentTypes.FittingMda
                | InstrumentContentTypes.GlobalParameters
                | InstrumentContentTypes.WirelessInformation1
                | InstrumentContentTypes.WirelessInformation2, InstrumentWriteOptions.VolatileAndNonVolatile);

            // Captured and written through the agent; EndWriteTransaction follows Begin directly,
            // as in the usual Begin/End pairing, so this step finishes its write before returning.
            var instrumentWriteTransaction = agent.CaptureInstrumentWriteTransaction(transactionInstructions);
            var writeResult = agent.BeginWriteTransaction(instrumentWriteTransaction, null, null, true);
            agent.EndWriteTransaction(writeResult);

            // After a matrix change every channel in every memory drops its cached gain, so later
            // gain reads are calculated afresh.
            if (state.bMatrixChange)
            {
                foreach (IMemory memory in aidInstrument.GetAllMemories())
                {
                    foreach (IChannel channel in memory.Channels)
                    {
                        (channel as HIAChannel).ClearChannelGainCache();
                    }
                }
            }
        }

        /// <summary>
        /// Second restore step, for non-Charleston firmware only: builds the set of content types
        /// to read back, enables private parameters, restores saved wireless and NFMI data into the
        /// instrument, reads and applies the content without marking blocks as read, and saves
        /// wireless private data where it shares memory space.
        /// </summary>
        public void RestoreFactorySettingsReadInExecute(CommunicationAgent agent, Side side, ref RestoreFactorySettingsStateObject state, Zenrovio.Hia.Audiology.Communications.Instrument instrument)
        {
            var hiaAudiologyInstrumentHandle = instrument.HiaAudiologyInstrumentHandle;
            var aidInstrument = instrument.AudiologyInstrument;

            // System private parameters and the wireless configuration are always read; the other
            // content types are added by feature and by process type.
            var contentsToRead = InstrumentContentTypes.SystemPrivateParameters;

            // With the wireless path feature and Push1p0 support the three public address blocks
            // are read together with the configuration; otherwise only the configuration is read.
            if (aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessPath) &&
                agent.AidSupportsFWDefinitionFeature(side, FirmwareDefinitionSupportedFeatures.Push1p0SupportedFeatures))
            {
                contentsToRead |= InstrumentContentTypes.WirelessE2EPeerAddrPublic;
                contentsToRead |= InstrumentContentTypes.Wireless_Configuration;
                contentsToRead |= InstrumentContentTypes.WirelessLinkedRemoteAddrPublic;
                contentsToRead |= InstrumentContentTypes.WirelessRxMulticastAddrPublic;
            }
            else
            {
                contentsToRead |= InstrumentContentTypes.Wireless_Configuration;
            }

            if (aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessInformation))
            {
                contentsToRead |= InstrumentContentTypes.WirelessInformation1;
                contentsToRead |= InstrumentContentTypes.WirelessInformation2;
            }

            if (ProductFamilyExtensions.IsNFMIProductFamily(aidInstrument.Definition.AudiologyInstrumentConfig.ProductFamily))
            {
                contentsToRead |= InstrumentContentTypes.NFMIParameters;
            }

            if (aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BluetoothStreamingAccessory))
            {
                contentsToRead |= InstrumentContentTypes.BluetoothStreamingAccessoryVCIndices;
            }

            if (aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
            {
                contentsToRead |= InstrumentContentTypes.AutoAcclimatizationLog;
            }

            // Self diagnosis, FBC and REM content is read back only for a therapy reset, an
            // acoustic option change or a matrix change.
            if (state.processType == RestoreFactorySettingsProcessType.ResetTherapySettings || state.bAcousticOptionChange || state.bMatrixChange)
            {
                if (aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics))
                {
                    contentsToRead |= InstrumentContentTypes.SelfDiagnosisData;

                    if (aidInstrument.Definition.AudiologyInstrumentConfig.Firmware == Firmware.Charleston)
                    {
                        contentsToRead |= InstrumentContentTypes.FollowUpTimeData;
                    }
                }

                // Adds the FBC set from GetFBCContentTypes, which is None when neither FBC nor the
                // master hearing aid feature is supported.
                contentsToRead |= GetFBCContentTypes(aidInstrument);

                if (aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FirmwareBasedREM)
                          || aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdvancedREMTolerances))
                {
                    contentsToRead |= InstrumentContentTypes.RealEarMeasurementData;
                }
            }

            if (aidInstrument.Has(AudiologyFeature.EnvironmentAudioNotification))
            {
                contentsToRead |= InstrumentContentTypes.IndicatorBlocks;
                contentsToRead |= InstrumentContentTypes.ToneSpecifications;
                contentsToRead |= InstrumentContentTypes.EnvelopeSpecifications;
            }

            // Activity tracking parameters are read only for a therapy reset.
            if (state.processType == RestoreFactorySettingsProcessType.ResetTherapySettings && aidInstrument.Has(AudiologyFeature.ActivityTracking))
            {
                contentsToRead |= InstrumentContentTypes.ActivityTrackingParameters;
            }

            if (aidInstrument != null)
            {
                // Charleston firmware reads nothing in this step.
                if (aidInstrument.Definition.AudiologyInstrumentConfig.Firmware != Firmware.Charleston)
                {
                    var programmingService = agent.GetInitializedProgrammingService();
                    var engInst = (EngineeringInstrument)(HIAInstrument)aidInstrument;
                    // Private parameters are enabled in the firmware data before the read, so the
                    // private content requested above can be applied.
                    FirmwareDataBuilder.EnablePrivateParameters(engInst.FirmwareData);

                    if (aidInstrument.Has(AudiologyFeature.WirelessPath))
                    {
                        ((HIAInstrument)aidInstrument).RestoreWirelessConfigDataDataInto(state.wirelessConfigData);
                    }

                    if (aidInstrument.Has(AudiologyFeature.WirelessInformation))
                    {
                        // Only a therapy reset keeps the paired device id out of the restored
                        // wireless information; for other processes paramsToKeep is null.
                        HashSet<ParamIdentifier> paramsToKeep = null;
                        if (state.processType == RestoreFactorySettingsProcessType.ResetTherapySettings)
                        {
                            paramsToKeep = new HashSet<ParamIdentifier>() { ParamIdentifier.PairedDeviceId };
                        }
                        ((HIAInstrument)aidInstrument).RestoreWirelessInformationData(state.wirelessInformationData, paramsToKeep);
                    }

                    if (aidInstrument.Has(AudiologyFeature.WirelessNfmiPairing))
                    {
                        ((HIAInstrument)aidInstrument).RestoreNFMIPairingData(state.nfmiPairingData);
                    }

                    // Read instructions carry the agent's programmer handle, and the final true is
                    // passed as given.
                    var readInstructions = new ReadTransactionInstructions(side, agent.ProgrammerHandle, contentsToRead, true);
                    var readTransaction = programmingService.ReadAndCreateTransaction(hiaAudiologyInstrumentHandle, readInstructions);
                    // False keeps this read from recording serialization blocks as read.
                    ApplyReadTransaction(hiaAudiologyInstrumentHandle, aidInstrument, readTransaction, false);

                    // Instruments below Florence firmware have overlapping wireless memory, so
                    // their private wireless data is retrieved again after the read and kept in
                    // the state.
                    if (aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessPath) && WirelessParamsHaveOverlappedMemorySpace(aidInstrument))
                    {
                        bool privateDataRetrieved = false;
                        state.wirelessPrivateData = ((HIAInstrument)aidInstrument).RetrieveWirelessPrivateData(aidInstrument, out privateDataRetrieved);
                    }
                }
            }
        }

        /// <summary>
        /// True for any instrument whose firmware is below Florence;
        /// RestoreFactorySettingsReadInExecute then retrieves wireless private data again.
        /// </summary>
        private bool WirelessParamsHaveOverlappedMemorySpace(IAudiologyInstrument aidInstrument)
        {
            if (!HIAInstrumentBuilder.IsFlorenceFirmwareVersionOrHigher(aidInstrument))
            {
                return true;
            }
            return false;
        }

         /// <summary>
         /// Sets every DeviceName parameter in the GuiLabelStrings memory back to its definition
         /// default, for each channel that defines it; instruments without the wireless information
         /// feature are left unchanged.
         /// </summary>
         private void SetDeviceNameToDefault(IAudiologyInstrument aidInstrument)
        {
            if (aidInstrument.Has(AudiologyFeature.WirelessInformation))
            {
                var hiaInstument = (HIAInstrument)aidInstrument;

                var memType = hiaInstument.GetMemoryType(MemoryTypeID.GuiLabelStrings);
                foreach (var param in hiaInstument.EngineeringInstrument.FirmwareData.GetParameterCollection(memType)
                  .ParameterDefinitionList.Where(p =>
                    (ParamIdentifier)p.ParameterIdentifier == ParamIdentifier.DeviceName))
                {
                    hiaInstument.SetParamValue(memType, param.ParameterIdentifier, (int)param.Channel, param.Default, true);
                }
            }
        }

        /// <summary>
        ///  Jusp make sure, Reset E2E and VCE parameters to default 0 AFTER applying read transactions. 
        ///  Because applyreadtransaction will restore the values read from the aid to the old values.
        /// </summary>
        private static void ResetE2EAdjustments(IAudiologyInstrument aidInstrument)
        {
            // Firmware below the Jaguar level returns at once and keeps every E2E position.
            if (!aidInstrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.JaguarLevel))
            {
                return;
            }

            // Only gestures that have an E2E adjustment and whose user control function is not
            // disabled are set to position 0.
            foreach (var gestureE2EAdjPair in
                aidInstrument.UserControlManager.GestureAdjustments.Where(adj => adj.E2EAdjustment != null))
            {
                if (!gestureE2EAdjPair.PositionAsUserControlFunction.IsDisabled())
                {
                    ((IPositionAdjustment)gestureE2EAdjPair.E2EAdjustment).Position = 0;
                }
            }
        }

        /// <summary>
        /// Third restore step: builds the content types to write from the process type, features
        /// and firmware, captures the write on the instrument's own firmware definition support,
        /// and writes it through the programming service; a failed write restores the live memory
        /// state and then rethrows.
        /// </summary>
        public void WriteRestoreFactorySettingsExecute(CommunicationAgent agent, Side side, RestoreFactorySettingsStateObject state, Zenrovio.Hia.Audiology.Communications.Instrument instrument)
        {
            var hiaAudiologyInstrumentHandle = instrument.HiaAudiologyInstrumentHandle;
            var aidInstrument = instrument.AudiologyInstrument;

            // The audiology identity MDA and response shaping are always written.
            var contentsToWrite = InstrumentContentTypes.AudiologyIdentityMda | InstrumentContentTypes.ResponseShaping;

            // Raw data log is written only for RESPECTiVE gain assist in a swap fit or a therapy
            // reset, and never for a swap fit to ship settings: a swap fit plus therapy reset
            // writes it, a swap fit plus ship settings does not.
            var writeMdaRaw = false;

            if ((aidInstrument != null) && (aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RESPECTiVEGainAssist)))
            {
                if ((state.bSwapFit) || (state.processType == RestoreFactorySettingsProcessType.ResetTherapySettings))
                {
                    writeMdaRaw = true;
                }
            }

            if ((state.bSwapFit) && (state.processType == RestoreFactorySettingsProcessType.SetToShipSettings))
            {
                writeMdaRaw = false;
            }

            if (writeMdaRaw)
                contentsToWrite |= InstrumentContentTypes.AllDataLog;

            // The wireless choice matches the read step, so the blocks written mirror the blocks
            // read back.
            if (aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessPath) &&
                agent.AidSupportsFWDefinitionFeature(side, FirmwareDefinitionSupportedFeatures.Push1p0SupportedFeatures))
            {
                contentsToWrite |= InstrumentContentTypes.WirelessE2EPeerAddrPublic;
                contentsToWrite |= InstrumentContentTypes.Wireless_Configuration;
                contentsToWrite |= InstrumentContentTypes.WirelessLinkedRemoteAddrPublic;
                contentsToWrite |= InstrumentContentTypes.WirelessRxMulticastAddrPublic;
            }
            else
            {
                contentsToWrite |= InstrumentContentTypes.Wireless_Configuration;
            }

            if (aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessInformation))
            {
                contentsToWrite |= InstrumentContentTypes.WirelessInformation1;
                contentsToWrite |= InstrumentContentTypes.WirelessInformation2;
            }

            if (ProductFamilyExtensions.IsNFMIProductFamily(aidInstrument.Definition.AudiologyInstrumentConfig.ProductFamily))
            {
                contentsToWrite |= InstrumentContentTypes.NFMIParameters;
            }

            // Self diagnosis and FBC content is written only for a therapy reset, an acoustic
            // option change or a matrix change.
            if (state.processType == RestoreFactorySettingsProcessType.ResetTherapySettings || state.bAcousticOptionChange || state.bMatrixChange)
            {
                if (aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics))
                {
                    contentsToWrite |= InstrumentContentTypes.SelfDiagnosisData;

                    if (aidInstrument.Definition.AudiologyInstrumentConfig.Firmware == Firmware.Charleston)
                    {
                        contentsToWrite |= InstrumentContentTypes.FollowUpTimeData;
                    }
                }

                if (aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics2))
                {
                    contentsToWrite |= InstrumentContentTypes.SelfDiagnosis2Data;
                }

                // SelfDiagnostics3 adds both the second and the third self diagnosis data.
                if (aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics3))
                {
                    contentsToWrite |= InstrumentContentTypes.SelfDiagnosis2Data;
                    contentsToWrite |= InstrumentContentTypes.SelfDiagnosis3Data;
                }

                contentsToWrite |= GetFBCContentTypes(aidInstrument);
            }

            if (aidInstrument != null)
            {
                var programmingService = agent.GetInitializedProgrammingService();

                if ((aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FirmwareBasedREM))
                        || aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdvancedREMTolerances))
                {
                    // REM products also write the fitting MDA and real ear measurement data.
                    contentsToWrite |= InstrumentContentTypes.FittingMda
                        | InstrumentContentTypes.RealEarMeasurementData;
                }
                contentsToWrite |= InstrumentContentTypes.GlobalParameters | InstrumentContentTypes.EngineeringIdentityMda;

                // A matrix change always writes receiver linearity, and adds OCL max threshold and
                // private parameters on non-Charleston firmware; without a change, only Jaguar
                // families add private parameters.
                if (state.bMatrixChange)
                {
                    contentsToWrite |= InstrumentContentTypes.ReceiverLinearity;

                    if (aidInstrument.Definition.AudiologyInstrumentConfig.Firmware != Firmware.Charleston)
                    {
                        contentsToWrite |= InstrumentContentTypes.OCLMaxThresholdParameters | InstrumentContentTypes.SystemPrivateParameters;
                    }
                }
                else
                {
                    if (ProductFamilyExtensions.IsJaguarProductFamily(aidInstrument.Definition.AudiologyInstrumentConfig.ProductFamily))
                    {
                        contentsToWrite |= InstrumentContentTypes.SystemPrivateParameters;
                    }
                }

                if (state.processType == RestoreFactorySettingsProcessType.ResetTherapySettings)
                {
                    if (aidInstrument.Has(AudiologyFeature.FallManagement))
                    {
                        contentsToWrite |= InstrumentContentTypes.SystemPrivateParameters;
                    }
                    if (aidInstrument.Has(AudiologyFeature.ActivityTracking))
                    {
                        contentsToWrite |= InstrumentContentTypes.ActivityTrackingParameters;
                    }
                }

                // Written to both volatile and non-volatile memory for the given side.
                var transactionInstructions = new WriteTransactionInstructions(
                    side, contentsToWrite, InstrumentWriteOptions.VolatileAndNonVolatile);

                var instrumentWriteTransaction = instrument.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(hiaAudiologyInstrumentHandle, transactionInstructions);

                // The capture must come before the write so that
                // RestoreInstrumentStateGivenFailedTransaction has the captured transaction to
                // roll back.
                try
                {
                  programmingService.WriteTransaction(hiaAudiologyInstrumentHandle, instrumentWriteTransaction);
                }
                catch (Exception ex)
                {
                    // Live memory state is rolled back before the exception is raised again to the
                    // caller.
                    RestoreInstrumentStateGivenFailedTransaction(hiaAudiologyInstrumentHandle, instrumentWriteTransaction);
                    throw ex;
                }
            }
        }

        /// <summary>
        /// FBC write set: Charleston firmware gets MSG data and both user calibration sets, while
        /// other firmware also gets static filters and global parameters; instruments with neither
        /// FBC nor the master hearing aid feature get None.
        /// </summary>
        private InstrumentContentTypes GetFBCContentTypes(IAudiologyInstrument aidInstrument)
        {
            if (aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MasterHearingAid)
                || aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FBC))
            {
                // Charleston firmware omits static filters and global parameters from the FBC set.
                if (aidInstrument.Definition.AudiologyInstrumentConfig.Firmware == Firmware.Charleston)
                {      //need to write private - to update msgdata curves
                    return InstrumentContentTypes.FBCMSGData
                    | InstrumentContentTypes.UserCalibrationParameters
                    | InstrumentContentTypes.UserCalibration2ParametersRAM;
                }
                else
                {
                    return InstrumentContentTypes.FBCMSGData
                        | InstrumentContentTypes.FBCStaticFilters
                        | InstrumentContentTypes.UserCalibrationParameters
                        | InstrumentContentTypes.UserCalibration2ParametersRAM
                        | InstrumentContentTypes.GlobalParameters;
                }
            }

            return InstrumentContentTypes.None;
        }

        /// <summary>
        /// Last restore step: writes the fitting MDA, global parameters and the memory parameters
        /// for as many memories as the instrument has, together with wireless, fifth memory,
        /// streaming bank and voice notification content, either on the calling thread or through
        /// the agent; a failure rolls back and rethrows.
        /// </summary>
        public void WriteRestoreFactorySettingsPost(CommunicationAgent agent, Side side, int defaultVoiceLanguagePosition, Zenrovio.Hia.Audiology.Communications.Instrument instrument, bool bExecuteOnCommThread)
        {
            var programmingService = agent.GetInitializedProgrammingService();

            // The instrument's HiaAudiologyInstrumentHandle is read before the null check on
            // aidInstrument, so instrument itself must not be null.
            var aidInstrument = instrument == null ? null : instrument.AudiologyInstrument;

            var contentsToWrite = InstrumentContentTypes.GlobalParameters;   // also write these, because UpdateHIMemInfo might have changed them.

            var hiaAudiologyInstrumentHandle = instrument.HiaAudiologyInstrumentHandle;
            if (aidInstrument != null)
            {
                // Memory count picks how many memory parameter sets are written: 1 gives Memory1
                // only, 2 adds Memory2, 3 adds Memory3, and 4 or more adds Memory4.
                var memberCount = aidInstrument.Memories.Count;

                // We should always write at least mem1
                contentsToWrite |= InstrumentContentTypes.Memory1Parameters;

                if (memberCount >= 2)
                {
                    contentsToWrite |= InstrumentContentTypes.Memory2Parameters;

                    if (memberCount >= 3)
                    {
                        contentsToWrite |= InstrumentContentTypes.Memory3Parameters;

                        if (memberCount > 3)
                        {
                            contentsToWrite |= InstrumentContentTypes.Memory4Parameters;
                        }
                    }
                }

                if (aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessPath) &&
                    agent.AidSupportsFWDefinitionFeature(side, FirmwareDefinitionSupportedFeatures.Push1p0SupportedFeatures))
                {
                    contentsToWrite |= InstrumentContentTypes.WirelessE2EPeerAddrPublic;
                    contentsToWrite |= InstrumentContentTypes.Wireless_Configuration;
                    contentsToWrite |= InstrumentContentTypes.WirelessLinkedRemoteAddrPublic;
                    contentsToWrite |= InstrumentContentTypes.WirelessRxMulticastAddrPublic;
                }
                else
                {
                    contentsToWrite |= InstrumentContentTypes.Wireless_Configuration;
                }

                if (aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessInformation))
                {
                    contentsToWrite |= InstrumentContentTypes.WirelessInformation1;
                    contentsToWrite |= InstrumentContentTypes.WirelessInformation2;
                }

                if (aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FifthMemory))
                {
                    contentsToWrite |= InstrumentContentTypes.Memory5Parameters;
                }

                if (aidInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SimultaneousMemory))
                {
                    contentsToWrite |= InstrumentContentTypes.AutoStreamingMemoryBank;
                }

                // Voice notification content is written only when a default voice language exists
                // and the firmware is not Charleston.
                if (defaultVoiceLanguagePosition != -1)
                {
                    if (aidInstrument.Definition.AudiologyInstrumentConfig.Firmware != Firmware.Charleston)
                    {
                        contentsToWrite |= InstrumentContentTypes.VoiceNotificationDirectory
                                            | InstrumentContentTypes.VoiceNotificationWaveData
                                            | InstrumentContentTypes.VoiceNotificationSet
                                            | InstrumentContentTypes.VoiceOCLNotificationDirectory;
                    }
                }

                // The fitting MDA is always added to the content built above.
                var transactionInstructions = new WriteTransactionInstructions(side,
                                InstrumentContentTypes.FittingMda | contentsToWrite, InstrumentWriteOptions.VolatileAndNonVolatile);

                var instrumentWriteTransaction = agent.CaptureInstrumentWriteTransaction(transactionInstructions);

                try
                {
                    // True writes directly through the programming service on the current thread;
                    // false goes through the agent's Begin and End calls.
                    if (bExecuteOnCommThread == true)
                    {
                        programmingService.WriteTransaction(hiaAudiologyInstrumentHandle, instrumentWriteTransaction);
                    }
                    else
                    {
                        var writeResult = agent.BeginWriteTransaction(instrumentWriteTransaction, null, null, true);
                        agent.EndWriteTransaction(writeResult);
                    }
                }
                catch (Exception ex)
                {
                    RestoreInstrumentStateGivenFailedTransaction(hiaAudiologyInstrumentHandle, instrumentWriteTransaction);
                    throw ex;
                }
            }

        }

        /// <summary>
        /// Builds a new audiology instrument over the same firmware data and engineering identity
        /// as ai, then records every serialization block as read through a new
        /// CharlestonFirmwareDefinitionSupport.
        /// </summary>
        public IAudiologyInstrument CreateNewInstrumentFromFWDef(IAudiologyInstrument ai, IAudiologyIdentityMdaV1 identityMda)
        {
            IAudiologyInstrument recreatedInstrument = null;
            // Both the firmware data and the identity are taken from ai's engineering instrument,
            // so ai must be an HIAInstrument.
            var innerIdentity = ((EngineeringInstrument)((HIAInstrument)ai)).FirmwareData;

            var innerInstrumentIdentity = ((EngineeringInstrument)((HIAInstrument)ai)).EngineeringInstrumentIdentity;

            var engInst = EngineeringInstrumentBuilder.Construct(innerIdentity, innerInstrumentIdentity, false);

            recreatedInstrument = AudiologyInstrumentBuilder.CreateInstrumentFromRead((IAudiologyIdentityMda)identityMda, engInst, true);

            // A new Charleston support object runs its own CreateContentTypeMapping in its
            // constructor, and its derived hook runs during the sync.
            IFirmwareDefinitionSupport charlestonFWSupport = new CharlestonFirmwareDefinitionSupport();
            charlestonFWSupport.AudiologyInstrument = recreatedInstrument;
            // ~None sets every flag, so every block in InstrumentMemoryBlockMapping shares a flag
            // with it and is recorded as read.
            charlestonFWSupport.SyncAdjustmentsSeparateFromApplyReadTransaction(recreatedInstrument, ~InstrumentContentTypes.None);

            return recreatedInstrument;
        }

        /// <summary>
        /// Clears the FBC state on the instrument and returns the content types the caller must
        /// write; returns None when FBC is not supported, and the out flags from ClearFBCData are
        /// not used.
        /// </summary>
        public InstrumentContentTypes ClearFBC(IAudiologyInstrument ai)
        {
            var hiaInstument = (HIAInstrument)ai;

            var hasOLC = false;
            var hasRamp = false;
            // Order matters: static filters are reset and data cleared before the MSG data, and
            // the initialization taper is adjusted before the MSG curves are removed from the
            // model.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.FBC))
            {
                hiaInstument.ResetFBCStaticFilters();
                hiaInstument.ClearFBCData(out hasOLC, out hasRamp);
                hiaInstument.ClearFBCMSGData();
                hiaInstument.AdjustFBCInitializationTaper();

                // remove the msg curve after it has adjusted the taper (old code does this a bit later but does not really care for it tobe here (see CR), this is simpler though and since
                // it does not save the instrument afterwards, the change should not stay anyway)
                ai.Model.ClearMSGCurves();
                // With FBC supported, GetFBCContentTypes always returns a non-empty set.
                return GetFBCContentTypes(ai);
            }
            return InstrumentContentTypes.None;
        }

        /// <summary>
        /// ResetFallDetection
        /// </summary>
        private void ClearFallManagement(IAudiologyInstrument ai)
        {
          // Sets the fall detection orientation and max GFT parameters in the AABehaviorBitfields
          // memory to 0; instruments without fall management are left unchanged.
          if (!ai.Has(AudiologyFeature.FallManagement))
          {
            return;
          }

          var hiaInstrument = (HIAInstrument)ai;
          hiaInstrument.SetParamValue(MemoryTypeID.AABehaviorBitfields, ParamIdentifier.FallDetectionOrientation, 0);
          hiaInstrument.SetParamValue(MemoryTypeID.AABehaviorBitfields, ParamIdentifier.FallDetectionMaxGFT, 0);
        }
      

        public bool IsFBCInitializationConfigurationNeeded()
        {
            // Used to say false, but if the aid was moved from a different side and Gen 2 feature existed before the move, the fbc static filters would 
            // exist with some values but still be wrong.
            var fbcGains = _parentInstrument.GetParamValue(MemoryTypeID.SystemPubParams, ParamIdentifier.FbcGainsCalculated, 0);
            var feedbackGfa = _parentInstrument.GetParamValue(MemoryTypeID.SystemPubParams, ParamIdentifier.FeedbackGFA, 0);

            // True only when both values are 0; for example, calculated gains of 0 with a GFA of 3
            // give false.
            return (fbcGains == 0 && feedbackGfa == 0);
        }

        /// <summary>
        /// Virtual hook that derived classes override; the base never asks for a mute before
        /// writing any memory index.
        /// </summary>
        public virtual bool MuteBeforeWrite(int memoryIndex)
        {
            return false;
        }
        #endregion
        
    }
}
