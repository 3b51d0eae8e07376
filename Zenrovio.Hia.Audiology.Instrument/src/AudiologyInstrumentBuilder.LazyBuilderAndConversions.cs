/*
 * Turns serialized hearing-instrument data back into live instruments, and converts between
 * identity MDAs and AudiologyInstrumentConfig objects. A string passes through
 * LazyAudiologyInstrumentBuilder, which reads only the product family id, either from text after a
 * keyword marker or from an XML element. CreateInstrumentBuilder then resolves that id to a
 * per-family IInstrumentBuilder. It loads the matching entry through
 * AudiologyInstrumentConfigLoader, creates the late-bound class, and stores it in a static
 * dictionary guarded by a lock, so every caller for a family shares one builder. The other helpers
 * build display summaries, check whether two instruments may share memory copies, and remap
 * circuit feature package ids.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Schema;

using Zenrovio.Framework;
using Zenrovio.Framework.IO;
using Zenrovio.Framework.Logging;
using Zenrovio.Framework.Xml;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Data;

using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Engineering;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Translation;
using Zenrovio.Hia.Engineering.Data;

using Zenrovio.Framework.Serialization;


namespace Zenrovio.Hia.Audiology.Instrument
{
	public partial class AudiologyInstrumentBuilder
    {
        /// <summary>
        /// Determines if a device is an ES3 or ES4 device.
        /// </summary>
        /// <param name="config">The instrument config.</param>
        /// <returns>Returns true if the family is ES4 or ES3, false otherwise.</returns>
        public static bool IsDeviceAnESeries3(AudiologyInstrumentConfig config)
        {
            // The integer ProductFamily is cast to the ProductFamily enum, and the result is true
            // only for Featherweight or WeighsLessThanNowhere; every other value, Unknown
            // included, gives false.
            return (ProductFamily)config.ProductFamily == Audiology.Definition.ProductFamily.Featherweight ||
                (ProductFamily)config.ProductFamily == Audiology.Definition.ProductFamily.WeighsLessThanNowhere;
        }

        /// <summary>
        /// This function accepts the string that was created by Builder.Serialize.  This does NOT support
        /// serialization/deserialization which preserves the memory contents.  If you need that functionality, call the other overload
        /// of this function which does support memory serialization/deserialization.
        /// </summary>
        static public IAudiologyInstrument Deserialize(string serializedData, FirmwareDefinitionType firmwareDefinitionType)
        {
            // The lazy builder is created and consumed at once. BuildInstrument runs with its
            // default keepMemoryDataSynced of true, so a caching builder gets UseParameterCaching
            // set to false before deserializing.
            return DeserializeLazily(serializedData, firmwareDefinitionType).BuildInstrument();
        }

        /// <summary>
        /// This function accepts the string that was created by Builder.Serialize.  This does NOT support
        /// serialization/deserialization which preserves the memory contents.  If you need that functionality, use the .NET
        /// serialization support provided by AudiologyInstrument locally after using this function to create your audiology instrument.
        /// </summary>
        /// <param name="serializedData">The serialized instrument.</param>
        /// <param name="keepMemoryDataSynced">If set to <c>true</c> [keep memory data synced].</param>
        /// <returns>An AudiologyInstrument whos value is the serializedData deserialized.</returns>
        static public IAudiologyInstrument Deserialize(string serializedData, bool keepMemoryDataSynced = true)
        {
            // The firmware definition type defaults to FirmwareDefinition here. Passing
            // keepMemoryDataSynced as false turns parameter caching on for builders that implement
            // ICachingInstrumentBuilder.
            return DeserializeLazily(serializedData).BuildInstrument(keepMemoryDataSynced);
        }

        /// <summary>
        /// Deserialize the specified serialized data.
        /// </summary>
        /// <param name="serializedData">Serialized data.</param>
        static public IAudiologyInstrument Deserialize(byte[] serializedData)
        {
            SerializedInstrumentContainer serializedInstrumentContainer = new SerializedInstrumentContainer();

            // GpbSerializer fills the container with the product family id and the instrument
            // payload as separate fields, so the builder can be chosen without parsing any XML.
            GpbSerializer.Deserialize(serializedData, serializedInstrumentContainer);

            // Returns the cached builder for this family or creates one; an unknown family throws
            // UnrecognizedCircuitException before the payload is touched.
            var instrumentBuilder = CreateInstrumentBuilder(serializedInstrumentContainer.ProductFamilyId);

            // This overload does not set UseParameterCaching itself, so the shared cached builder
            // keeps whatever value the last caller gave it.
            return instrumentBuilder.DeserializeInstrument(serializedInstrumentContainer.InstrumentData);
        }

        /// <summary>
        /// Calling Deserialize() on this object will return an IAudiologyInstrument.  This is the PREFERRED method of navigating the serialized data, as it allows you to
        /// decide when to incur the performance penalty of deserialization.
        /// </summary>
        static public LazyAudiologyInstrumentBuilder DeserializeLazily(string serializedData, FirmwareDefinitionType firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition)
        {
            // Construction reads just enough of the string to pick a builder; the full
            // deserialization waits until a property or BuildInstrument is used.
            return new LazyAudiologyInstrumentBuilder(serializedData, firmwareDefinitionType);
        }


        /// <summary>
        /// Holds the raw serialized text and the builder chosen for its family. Each property and
        /// BuildInstrument deserializes again from the stored string on every call, and nothing is
        /// kept, so reading the same property twice costs twice.
        /// </summary>
        public class LazyAudiologyInstrumentBuilder
        {
            private readonly string m_serializedData;
            /// <summary>
            /// This builder is the instance shared through the static cache, so flags set on it,
            /// such as UseParameterCaching, are seen by every other user of the same product
            /// family.
            /// </summary>
            private readonly IInstrumentBuilder m_instrumentBuilder;
            private readonly FirmwareDefinitionType _firmwareDefinitionType;

            internal LazyAudiologyInstrumentBuilder(string serializedData, FirmwareDefinitionType firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition)
            {
                int productFamilyID;

                //Find the beginning of the identity serialization, which is delineated by a special keyword,
                int serializedIdentityDelineationStart = serializedData.IndexOf("[SerializeIdentityMda]");

                // The marker's presence selects the keyword format, and its absence means the
                // whole string must be one XML document. For example,
                // "prefix[SerializeIdentityMda]<identity .../>" takes the keyword path, while
                // "<Root>...</Root>" takes the XML path.
                if (serializedIdentityDelineationStart == -1)
                {
                    productFamilyID = ObtainProductFamilyID_NewWayUsingXML(serializedData);
                }
                else
                {
                    productFamilyID = ObtainProductFamilyID_OldWayUsingKeywords(serializedData);
                }


                // Fails here with UnrecognizedCircuitException when no config entry exists for the
                // family, so an unsupported family is caught at construction rather than at
                // BuildInstrument.
                m_instrumentBuilder = CreateInstrumentBuilder(productFamilyID);

                m_serializedData = serializedData;
                _firmwareDefinitionType = firmwareDefinitionType;
            }


            /// <summary>
            /// Keyword format: the family id comes from an identity MDA serialized as XML after the
            /// marker. Any text before the marker is ignored by this method.
            /// </summary>
            static private int ObtainProductFamilyID_OldWayUsingKeywords(string serializedData)
            {
                int serializedIdentityDelineationStart = serializedData.IndexOf("[SerializeIdentityMda]");
                XmlDocument identityMdaDocument = new XmlDocument();
                // With no resolver, LoadXml does not fetch external DTDs or entities that the
                // serialized text refers to.
                identityMdaDocument.XmlResolver = null;

                // Skips past the marker text itself, so only what follows it is parsed. For
                // "abc[SerializeIdentityMda]<x/>" this leaves "<x/>".
                string justThisBit = serializedData.Substring(serializedIdentityDelineationStart + "[SerializeIdentityMda]".Length);

                // LoadXml needs exactly one well-formed document, so any text after the identity
                // XML makes this throw XmlException.
                identityMdaDocument.LoadXml(justThisBit);
                XmlNodeReader xmlNodeReader = new XmlNodeReader(identityMdaDocument.DocumentElement);

                //Since the call to CreateFromXml will always return the flavor of MDA the xml was serialized
                //from, we need to test that rather than writing code here
                IAudiologyIdentityMdaV1 mda = AudiologyIdentityMdaBase.CreateFromXml(xmlNodeReader) as IAudiologyIdentityMdaV1;
                // The product family id is read only through IAudiologyIdentityMdaV1, so the
                // identity flavor returned by CreateFromXml must implement that interface for this
                // to yield a value.
                return mda.ProductFamilyId;
            }


            /// <summary>
            /// XML format: the id is the text of the first ProductFamilyID element inside the first
            /// InstrumentBuilderInputs element. For example,
            /// &lt;Root&gt;&lt;InstrumentBuilderInputs&gt;&lt;ProductFamilyID&gt;724&lt;/ProductFamilyID&gt;&lt;/InstrumentBuilderInputs&gt;&lt;/Root&gt;
            /// gives 724.
            /// </summary>
            static private int ObtainProductFamilyID_NewWayUsingXML(string serializedData)
            {
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                xmldoc.LoadXml(serializedData);

                // GetElementsByTagName searches every descendant in document order, so the element
                // may sit at any depth and the first match wins.
                XmlNodeList searchResults = xmldoc.GetElementsByTagName("InstrumentBuilderInputs");

                if (searchResults.Count > 0)
                {
                    XmlElement instrumentBuilderElement = (XmlElement)searchResults[0];

                    // The second search is limited to descendants of the chosen
                    // InstrumentBuilderInputs element, so a ProductFamilyID elsewhere in the
                    // document is not used.
                    searchResults = instrumentBuilderElement.GetElementsByTagName("ProductFamilyID");

                    if (searchResults.Count > 0)
                    {

                        XmlElement productFamilyIDElement = (XmlElement)searchResults[0];

                        // The text is parsed with the invariant culture. Surrounding whitespace is
                        // accepted, non-numeric text throws FormatException, and values outside
                        // the int range throw OverflowException.
                        return Convert.ToInt32(productFamilyIDElement.InnerText, CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // Both missing-element cases throw a plain Exception rather than
                        // UnrecognizedCircuitException.
                        throw new Exception("This serialization is not valid because the <InstrumentBuilderInputs> element does not contain a <ProductFamilyID> element.");
                    }
                }
                else
                {
                    throw new Exception("This serialization is not valid because it does not contain a <InstrumentBuilderInputs> element.");
                }
            }


            /// <summary>
            /// Each read parses the identity MDA again from the stored string through the family
            /// builder; the result is not cached.
            /// </summary>
            public IAudiologyIdentityMda IdentityMDA
            {
                get
                {
                    return m_instrumentBuilder.DeserializeIdentityMDA(m_serializedData);
                }
            }


            /// <summary>
            /// Same on-demand pattern as IdentityMDA: every access deserializes the fitting MDA
            /// anew.
            /// </summary>
            public IFittingMda FittingMDA
            {
                get
                {
                    return m_instrumentBuilder.DeserializeFittingMDA(m_serializedData);
                }
            }


            /// <summary>
            /// Every access deserializes the firmware configuration anew from the stored string.
            /// </summary>
            public IFirmwareConfiguration FirmwareConfig
            {
                get
                {
                    return m_instrumentBuilder.DeserializeFirmwareConfig(m_serializedData);
                }
            }


            /// <summary>
            /// The sync flag is the inverse of parameter caching. For example, keepMemoryDataSynced
            /// = false sets UseParameterCaching = true. Because the builder is shared, that setting
            /// stays in place for later users of the same family.
            /// </summary>
            public IAudiologyInstrument BuildInstrument(bool keepMemoryDataSynced = true)
            {
                var builder = m_instrumentBuilder as ICachingInstrumentBuilder;
                if (builder != null)
                {
                    builder.UseParameterCaching = !keepMemoryDataSynced;
                }
                // Uses the firmware definition type captured at construction, not one chosen per
                // call.
                return m_instrumentBuilder.DeserializeInstrument(m_serializedData, _firmwareDefinitionType);
            }
        }




		/// <summary>
		/// CreateInstrumentBuilder holds this lock for the whole check, create and insert sequence
		/// on _builderCache.
		/// </summary>
		static readonly private object _builderCache_Lock = new object();
		/// <summary>
		/// Maps a product family id to its builder instance. Entries live for the life of the
		/// process unless _limitBuilderCache causes a clear.
		/// </summary>
		static private Dictionary<int, IInstrumentBuilder> _builderCache = new Dictionary<int, IInstrumentBuilder>();
		/// <summary>
		/// When set, the builder cache is cleared before a newly created builder is added to it.
		/// </summary>
		static public bool _limitBuilderCache = false;



        /// <summary>
        /// Converts the audiology instrument identity to audiology instrument config.
        /// </summary>
        /// <param name="identity">The identity.</param>
        /// <param name="fittingMda">The fitting MDA.</param>
        /// <returns>The a.i. mda to config object.</returns>
        static public AudiologyInstrumentConfig ConvertAudiologyInstrumentIdentityToAudiologyInstrumentConfig(IAudiologyIdentityMda identity, IFittingMda fittingMda)
        {
            // The identity supplies every field except the receiver type, which only the fitting
            // MDA can provide.
            AudiologyInstrumentConfig config = AudiologyInstrumentBuilder.ConvertAudiologyInstrumentIdentityToAudiologyInstrumentConfig(identity);

            // Only fitting MDAs implementing IFittingMdaV1 carry RICReceiverType; for any other
            // flavor the config keeps its default receiver type.
            IFittingMdaV1 fittingMdaV1 = fittingMda as IFittingMdaV1;
            if (fittingMdaV1 != null)
            {
                config.RICReceiverType = fittingMdaV1.RICReceiverType;
            }

            return config;
        }

        static public AudiologyInstrumentConfig ConvertAudiologyInstrumentIdentityToAudiologyInstrumentConfig(IAudiologyIdentityMda identity)
        {
            AudiologyInstrumentConfig config = new AudiologyInstrumentConfig();

            uint var = identity.ReleaseVersion;
            // The release version selects which interface the identity is cast to. A direct cast
            // throws InvalidCastException if the object does not implement the interface for its
            // reported version.
            switch (var)
            {
                // Versions 0 and 1 share the V1 layout, the only one that carries a matrix slope.
                case 0:
                case 1:
                    {
                        IAudiologyIdentityMdaV1 identV1 = null;
                        identV1 = (IAudiologyIdentityMdaV1)identity;
                        config.ProductLineIncludeID = identV1.ProductLineId;
                        config.StyleID = identV1.StyleId;
                        config.FitDepthID = identV1.FitDepthId;
                        config.ProductFamilyID = identV1.ProductFamilyId;
                        config.DesignGroupID = identV1.DesignGroupId;
                        config.CircuitFeaturePackageID = identV1.CircuitFeaturePackageId;
                        config.Matrix = new Matrix(identV1.MatrixPeakOutput, identV1.MatrixGain, identV1.MatrixSlope);
                        break;
                    }
                case 2:
                    {
                        IAudiologyIdentityMdaV2 identV2 = null;
                        identV2 = (IAudiologyIdentityMdaV2)identity;
                        config.ProductLineIncludeID = identV2.ProductLineId;
                        config.StyleID = identV2.StyleId;
                        config.FitDepthID = identV2.FitDepthId;
                        config.ProductFamilyID = identV2.ProductFamilyId;
                        config.DesignGroupID = identV2.DesignGroupId;
                        config.CircuitFeaturePackageID = identV2.CircuitFeaturePackageId;
                        // V2, V3 and V4 identities have no slope here, so the matrix is built with
                        // String.Empty as its slope. This also affects the Matrix.ToString
                        // comparison in AreInstrumentsEligibleForMemoryCopyOperations.
                        config.Matrix = new Matrix(identV2.MatrixPeakOutput, identV2.MatrixGain, String.Empty);
                        break;
                    }
                case 3:
                    {
                        IAudiologyIdentityMdaV3 identV3 = null;
                        identV3 = (IAudiologyIdentityMdaV3)identity;
                        config.ProductLineIncludeID = identV3.ProductLineId;
                        config.StyleID = identV3.StyleId;
                        config.FitDepthID = identV3.FitDepthId;
                        config.ProductFamilyID = identV3.ProductFamilyId;
                        config.DesignGroupID = identV3.DesignGroupId;
                        config.CircuitFeaturePackageID = identV3.CircuitFeaturePackageId;
                        config.Matrix = new Matrix(identV3.MatrixPeakOutput, identV3.MatrixGain, String.Empty);
                        break;
                    }
                case 4:
                    {
                        IAudiologyIdentityMdaV4 identV4 = null;
                        identV4 = (IAudiologyIdentityMdaV4)identity;
                        config.ProductLineIncludeID = identV4.ProductLineId;
                        config.StyleID = identV4.StyleId;
                        config.FitDepthID = identV4.FitDepthId;
                        config.ProductFamilyID = identV4.ProductFamilyId;
                        config.DesignGroupID = identV4.DesignGroupId;
                        config.CircuitFeaturePackageID = identV4.CircuitFeaturePackageId;
                        config.Matrix = new Matrix(identV4.MatrixPeakOutput, identV4.MatrixGain, String.Empty);
                        break;
                    }
                default:
                    // Any release version above 4 has no mapping and throws
                    // NotImplementedException.
                    throw new NotImplementedException("Audiology instrument builder does not support instrument Identity version: " + identity.ReleaseVersion);
            }

            return config;
        }





        /// <summary>
        /// Picks the newest identity version the config supports, checking V4, then V3, then V2,
        /// and falling back to V1. It then copies the config fields in and returns the identity in
        /// read-only mode. Every version is assigned through IAudiologyIdentityMdaV1, so each one
        /// implements that interface.
        /// </summary>
        public static IAudiologyIdentityMda ConvertAudiologyInstrumentConfigToAudiologyInstrumentIdentity(AudiologyInstrumentConfig config)
        {
            IAudiologyIdentityMdaV1 identity;

            // Rejected before any identity object is built, so a config with no product family
            // never yields an identity.
            if (config.ProductFamily == ProductFamily.Unknown)
            {
                throw new AudiologyException("The AudiologyInstrumentConfig does not have the ProductFamilyID field filled in.  The code which is creating this instrument needs to be updated.");
            }

            // Created with no backing byte buffer. It stays V1 unless one of the version checks
            // below replaces it.
            identity = new AudiologyIdentityMdaV1((IByteBuffer)null);
            if (config.SupportsAudiologyIdentityV4())
            {
                identity = new AudiologyIdentityMdaV4((IByteBuffer)null);
            }
            else if (config.SupportsAudiologyIdentityV3())
            {
                identity = new AudiologyIdentityMdaV3((IByteBuffer)null);
            }

            else if (config.SupportsAudiologyIdentityV2())
            {
                identity = new AudiologyIdentityMdaV2((IByteBuffer)null);
            }

            ((IAudiologyIdentityMda)identity).AccessMode = AudiologyIdentityMdaAccessMode.ReadWrite;

            // These setters run only because the access mode was switched to ReadWrite just above.
            identity.ProductLineId = config.ProductLineIncludeID;
            identity.StyleId = config.StyleID;
            identity.FitDepthId = config.FitDepthID;
            identity.ProductFamilyId = config.ProductFamilyID;
            identity.DesignGroupId = config.DesignGroupID;
            identity.CircuitFeaturePackageId = config.CircuitFeaturePackageID;

            identity.MatrixGain = config.Matrix.Gain;
            identity.MatrixPeakOutput = config.Matrix.Output;
            // The slope is written for every version, but the reverse conversion reads it back
            // only for V1 layouts.
            identity.MatrixSlope = config.Matrix.Slope;

            ((IAudiologyIdentityMda)identity).AccessMode = AudiologyIdentityMdaAccessMode.ReadOnly;
            // Access is set back to ReadOnly first, so callers get an identity whose fields cannot
            // be set through the normal access mode.
            return identity;
        }


        /// <summary>
        /// This function returns a summary of the device, including the serial number label if requested
        /// </summary>
        /// <param name="identity">The identity.</param>
        /// <param name="IncludeSerialNumberLabel">if set to <c>true</c> [include serial number label].</param>
        /// <returns>An array of three strings which describe the device.</returns>
        static private string[] GetConciseSummary(IAudiologyIdentityMda identity, bool IncludeSerialNumberLabel, Version versionInfo, Style style)
        {
            // Only the concrete AudiologyIdentityMdaV1 class, or a type derived from it, gets the
            // three-line summary; anything else gets the one-element error array below.
            AudiologyIdentityMdaV1 v1 = identity as AudiologyIdentityMdaV1;
            String firstLineOfDescription = null;
            String secondLineOfDescription = null;
            String thirdLineOfDescription = null;


            if (null != v1)
            {
                // versionInfo may be null here, because the three-argument public overload passes
                // null.
                firstLineOfDescription = Naming.GetMasterProductLineName_FromProductLineIncludeID(v1.ProductLineId, versionInfo, style);


                // Output and gain are joined with a slash in the current culture. For example,
                // peak output 118 and gain 50 give "118/50".
                secondLineOfDescription = string.Format(CultureInfo.CurrentCulture, "{0}/{1}", v1.MatrixPeakOutput, v1.MatrixGain);

                if (IncludeSerialNumberLabel)
                {
                    // The translated label is used as a format string with the serial number as
                    // argument {0}.
                    thirdLineOfDescription = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SerialNumber), v1.SerialNumber);
                }
                else
                {
                    thirdLineOfDescription = v1.SerialNumber;
                }

                return new String[] { firstLineOfDescription, secondLineOfDescription, thirdLineOfDescription };
            }

            // Unlike the normal three-entry result, this array has a single element.
            return new String[] { "ERROR:  Unfamiliar identity" };
        }


        /// <summary>
        /// This function returns a summary of the device, including the serial number
        /// </summary>
        /// <param name="identity">The identity.</param>
        /// <param name="versionInfo">The version information.</param>
        /// <returns>A concise summary of the data</returns>
        static public string[] GetConciseSummary(IAudiologyIdentityMda identity, Version versionInfo, Style style)
        {
            // Always asks for the labelled serial number, and passes versionInfo on so the product
            // line name can depend on it.
            String[] identityResults = GetConciseSummary(identity, true, versionInfo, style);

            String firstLineOfDescription = identityResults[0];
            String secondLineOfDescription = identityResults[1];
            String thirdLineOfDescription = identityResults[2];


            String fourthLineOfDescription = versionInfo != null ? versionInfo.FormattedForDisplay(4) : versionInfo.UnknownFirmwareDisplayString();



            string ShowInternalIdForSerialNumber = SDKAppSettings.GetAppSettingFromAnywhere("ReadAllBrands");
            if ((ShowInternalIdForSerialNumber != null) && (string.Compare(ShowInternalIdForSerialNumber, "True", true, System.Globalization.CultureInfo.InvariantCulture) == 0))
            {

                // This is a direct cast, so an identity that is not IAudiologyIdentityMdaV1 throws
                // InvalidCastException on this branch.
                IAudiologyIdentityMdaV1 v1 = (IAudiologyIdentityMdaV1)identity;

                String productlineIncludeResult = Naming.GetUntranslatedCatalogNameForProductLineInclude(v1.ProductLineId);

                fourthLineOfDescription = fourthLineOfDescription + "   [" + productlineIncludeResult + "]";
            }

            return new String[] { firstLineOfDescription, secondLineOfDescription, thirdLineOfDescription, fourthLineOfDescription };
        }


        /// <summary>
        /// This function returns a concise summary of the device, including the serial number label, but not the firmware version code.
        /// </summary>
        /// <param name="identity">The identity.</param>
        /// <param name="IncludeSerialNumberLabel">if set to <c>true</c> [include serial number label].</param>
        /// <returns>An array of three strings which concisely describe the device.</returns>
        static public string[] GetConciseSummary(IAudiologyIdentityMda identity, bool IncludeSerialNumberLabel, Style style)
        {
            // Passes no version, so the result has three entries and no firmware line.
            return GetConciseSummary(identity, IncludeSerialNumberLabel, null, style);
        }



        /// <summary>
        /// BuilderSupportsConfigForInstrumentCreation
        /// </summary>
        /// <param name="config">config</param>
        /// <returns></returns>
        static public bool BuilderSupportsConfigForInstrumentCreation(AudiologyInstrumentConfig config)
        {
            // Checks only that a config entry exists for the family id. It neither creates a
            // builder nor reads the builder cache.
            bool doesBuilderSupportConfig;

            try
            {
                AudiologyInstrumentConfigLoader loader = new AudiologyInstrumentConfigLoader();
                loader.Keys.Add("ProductFamilyID", config.ProductFamilyID.ToString(CultureInfo.InvariantCulture));
                if (loader.SelectConfigEntry() != null)
                {
                    doesBuilderSupportConfig = true;
                }
                else
                {
                    doesBuilderSupportConfig = false;
                }
            }
            catch
            {
                // Any exception, including a config file that cannot be loaded, is logged at debug
                // level and reported as unsupported instead of being thrown.
                BasicLogManager.GetLogger(typeof(AudiologyInstrumentBuilder)).SwallowedExceptionDebug(1, "");
                doesBuilderSupportConfig = false;
            }
            return doesBuilderSupportConfig;
        }


        /// <summary>
        /// Sets if memory copy operations are supported between two instruments.
        /// </summary>
        static public bool AreInstrumentsEligibleForMemoryCopyOperations(IAudiologyInstrument rightInstrument, IAudiologyInstrument leftInstrument)
        {
            // Instruments qualify only if both are non-null and match on product family, style,
            // fit depth and the matrix text. They must also agree on whether each of the eight
            // listed circuit features is supported. Swapping the two arguments does not change the
            // result.
            AudiologyInstrumentConfig leftConfig;
            AudiologyInstrumentConfig rightConfig;

            if (rightInstrument != null)
            {
                rightConfig = rightInstrument.Definition.AudiologyInstrumentConfig;
            }
            else
            {
                return false;
            }

            if (leftInstrument != null)
            {
                leftConfig = leftInstrument.Definition.AudiologyInstrumentConfig;
            }
            else
            {
                return false;
            }

            // An instrument is never eligible to copy memories with an instrument from another
            // product family, whatever its other settings.
            if (leftConfig.ProductFamilyID != rightConfig.ProductFamilyID)
            {
                return false;
            }

            if (leftConfig.StyleID != rightConfig.StyleID)
            {
                return false;
            }
            if (leftConfig.FitDepthID != rightConfig.FitDepthID)
            {
                return false;
            }

            // compare the Matrix data
            if (!rightConfig.Matrix.ToString().Equals(leftConfig.Matrix.ToString()))
            {
                // Reached when the two matrices differ in their ToString form. V2 to V4 configs
                // carry an empty slope, so a V1 config with a slope does not match them.
                return false;
            }

            // The feature checks compare support and not values: both instruments lacking a
            // feature counts as a match, while only one having it does not.
            if (leftInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.InductionCoil) !=
                rightInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.InductionCoil))
            {
                return false;
            }

            if (leftInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.HighResOnboardBroadEnvSounds) !=
                rightInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.HighResOnboardBroadEnvSounds))
            {
                return false;
            }

            if (leftInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.LowResOnboardBroadEnvSounds) !=
                rightInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.LowResOnboardBroadEnvSounds))
            {
                return false;
            }

            if (leftInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.SixSoundSlotPackage) !=
                rightInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.SixSoundSlotPackage))
            {
                return false;
            }

            if (leftInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.SpatialHearing) !=
                rightInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.SpatialHearing))
            {
                return false;
            }

            if (leftInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.SpeechNeedsCircuitFeature) !=
                rightInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.SpeechNeedsCircuitFeature))
            {
                return false;
            }

            if (leftInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.Teenager) !=
                rightInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.Teenager))
            {
                return false;
            }

            if (leftInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.ExpansionMemoryExInstrumentOnlySupport) !=
                rightInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.ExpansionMemoryExInstrumentOnlySupport))
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Provides a translation for circuit feature package IDs that are returned from the option lookup.
        /// The option lookup only provides a single value, not taking into account the size of a circuit.
        /// The mapping returned by the option lookup does not have enough information to determine the correct
        /// circuit fearture package ID.
        /// </summary>
        /// <param name="productFamilyID">THe instrument's product family ID.</param>
        /// <param name="styleID">The instruments style ID.</param>
        /// <param name="mappedCircuitFeaturePackageID">The circuit feature package ID returned by the options lookup code.</param>
        /// <returns>An updated circuit feature package ID which takes into account the device's circuit size.</returns>
        [Obsolete("This function has been moved to the OptionManager class.  Use that one instead.", false)]
        public static int TranslateCircuitFeaturePackageFromOptionLookup(int productFamilyID, int styleID, int mappedCircuitFeaturePackageID)
        {
            // Remaps only four specific cases: family 724 with package 179 or 177, and family 721
            // with style 16 and package 124 or 102. For example, (724, any style, 179) returns 159
            // and (721, 16, 102) returns 201.
            if ((productFamilyID == 724) && (mappedCircuitFeaturePackageID == 179))
            {
                return 159;
            }
            if ((productFamilyID == 724) && (mappedCircuitFeaturePackageID == 177))
            {
                return 151;
            }


            if ((productFamilyID == 721) && (styleID == 16) && (mappedCircuitFeaturePackageID == 124))
            {
                return 214;
            }

            if ((productFamilyID == 721) && (styleID == 16) && (mappedCircuitFeaturePackageID == 102))
            {
                return 201;
            }

            // Any other combination, including family 721 with a style other than 16, returns the
            // package id unchanged.
            return mappedCircuitFeaturePackageID;
        }


        /// <summary>
        /// Creates the instrument builder.
        /// </summary>
        /// <param name="productFamilyID">The product family ID.</param>
        /// <returns>The instance of the instrument builder.</returns>
        /// <exception cref="UnrecognizedCircuitException">thrown if the circuit is unrecognized</exception> 
        public static IInstrumentBuilder CreateInstrumentBuilder(int productFamilyID)
        {

            // Lookup, creation and insertion all happen under one lock, so concurrent requests for
            // one family get the same instance. Builder creation for different families is also
            // serialized.
            lock (_builderCache_Lock)
            {
                if (_builderCache.ContainsKey(productFamilyID))
                {
                    return _builderCache[productFamilyID];
                }

                XmlElement configNode;
                object packageID;

                AudiologyInstrumentConfigLoader loader;
                try
                {
                    // If the loader cannot be constructed, the error is reported as
                    // UnrecognizedCircuitException naming CONFIG_FILE, with the original exception
                    // as the inner exception.
                    loader = new AudiologyInstrumentConfigLoader();
                }
                catch (Exception ex)
                {
                    throw new UnrecognizedCircuitException(string.Format(CultureInfo.CurrentCulture, "Cannot create an AudiologyInstrument for ProductFamilyID {0} because the config file '{1}' cannot be found.",
                        productFamilyID, AudiologyInstrumentConfigLoader.CONFIG_FILE), ex);
                }
                // The family id is written with the invariant culture so it matches the config
                // entry's key text.
                loader.Keys.Set("ProductFamilyID", productFamilyID.ToString(CultureInfo.InvariantCulture));

                // Returns null when no entry matches the family, which leads to the exception
                // below.
                configNode = loader.SelectConfigEntry();

                if (null != configNode)
                {
                    try
                    {
                        // Creates an instance of the class and assembly named by the selected
                        // entry; creation failures are wrapped with those names.
                        packageID = loader.CreateSelectedObject();
                    }
                    catch (Exception ex)
                    {
                        throw new UnrecognizedCircuitException(string.Format(CultureInfo.CurrentCulture, "Cannot create an AudiologyInstrument for ProductFamilyID {0} because an instance of AudiologyInstrumentBuilder class '{1}' cannot be created from assembly '{2}'.  Double-check that the full namespace of the class is provided."
                            , productFamilyID, loader.SelectedClassName, loader.SelectedAssemblyName), ex);
                    }
                }
                else
                {
                    throw new UnrecognizedCircuitException(string.Format(CultureInfo.CurrentCulture, "Unable to locate matching config entry for product family {0}", productFamilyID));
                }

                try
                {
                    // With the flag set, the cache holds at most the newest builder. For example,
                    // after families 721 and then 724, only 724 remains, and asking for 721 again
                    // creates a new instance.
                    if (_limitBuilderCache)
                    {
                        _builderCache.Clear();
                    }
                    // Add cannot meet a duplicate key, because ContainsKey was checked under the
                    // same lock. The cast throws InvalidCastException when the created object is
                    // not an IInstrumentBuilder, and that is reported below.
                    _builderCache.Add(productFamilyID, (IInstrumentBuilder)packageID);

                    return (IInstrumentBuilder)packageID;
                }
                catch (Exception ex)
                {
                    throw new UnrecognizedCircuitException(string.Format(CultureInfo.CurrentCulture, "An instance of AudiologyInstrumentBuilder class '{0}' was found and created, however it does NOT support the IInstrumentBuilder interface which is required."
                        , loader.SelectedClassName), ex);
                }
            }
        }


        /// <summary>
        /// Creates the device using an inner device.
        /// </summary>
        /// <param name="identity">The identity mda.</param>
        /// <param name="config">The config.</param>
        /// <param name="innerInstrument">The inner instrument.</param>
        /// <param name="keepMemoryDataSynced">If set to <c>true</c> [keep memory data synced].</param>
        static private IAudiologyInstrument CreateInstrumentWithInnerInstrument(IAudiologyIdentityMda identity, AudiologyInstrumentConfig config, object innerInstrument, bool keepMemoryDataSynced)
        {
            // Sets parameter caching on the shared family builder before reading the instrument,
            // so the setting also stays in place for later users of that builder.
            IInstrumentBuilder builder = CreateInstrumentBuilder(config.ProductFamilyID);
            var cachingBuilder = builder as ICachingInstrumentBuilder;
            if (cachingBuilder != null)
            {
                cachingBuilder.UseParameterCaching = !keepMemoryDataSynced;
            }
            return builder.CreateInstrumentFromRead(config, identity, innerInstrument);
        }


        /// <summary>
        /// Changes the instrument.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <param name="newAudiologyIdentity">The new audiology identity.</param>
        /// <param name="newEngineeringIdentity">The new engineering identity.</param>
        public static void ChangeInstrument(IAudiologyInstrument instrument, IAudiologyIdentityMda newAudiologyIdentity, IEngineeringIdentityMda newEngineeringIdentity)
        {
            // The builder is chosen from the instrument's current config, not from
            // newAudiologyIdentity.
            IInstrumentBuilder builder = CreateInstrumentBuilder(instrument.Definition.AudiologyInstrumentConfig.ProductFamilyID);
            builder.ChangeInstrument(instrument, newAudiologyIdentity, newEngineeringIdentity);
        }


        static readonly private object _numberOfMemoriesForCircuitFeaturePackageIDs_Lock = new object();
    };
}
