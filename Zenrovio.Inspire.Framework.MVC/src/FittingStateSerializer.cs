/*
 * Saves and restores one side of a fitting as an XML element. To save, StoreObjectsToSerialize
 * copies a side's instrument, the audiograms, the audiogram mode, data log, live flag, captured
 * real-time data and comments into fields, and WriteXml then writes them in a fixed order. To
 * load, ReadXml clears those fields, checks that the Assembly attribute resolves to this type, and
 * passes each child element to ReadXmlElement. That method keeps the instrument only as a lazy
 * builder and the data log only as raw text. Both are built on the first call to
 * DeserializeInstrument, which the instrument, data log, validity and fitting-formula properties
 * and WriteXml trigger. Identity, firmware and CROS properties read the builder directly.
 */
using Zenrovio.Framework.Logging;
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using Zenrovio.Framework.Xml;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.Communications.CatalogOverride;
using Zenrovio.Inspire.Framework.Communications;
using static Zenrovio.Hia.Audiology.Instrument.AudiologyInstrumentBuilder;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;

using CatalogService = Zenrovio.Inspire.Framework.Communications.CatalogOverride.CatalogService;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Framework.MVC
{
    public class FittingStateSerializer : IXmlTextSerializable
    {
        /// <summary>
        /// Used with PostMessage to close the splash window when a circuit mismatch stops loading.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr FindWindow(string className, string windowName);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int PostMessage(IntPtr hWnd, int msg,
            IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// Message posted to the splash window to close it.
        /// </summary>
        public const int WM_CLOSE = 0x10;

        /// <summary>
        /// Every tag carries the pfsnetui prefix that WriteXml declares on the session element.
        /// ReadXmlElement switches on reader.Name, which includes the prefix, so a different prefix
        /// in a file leaves those elements unmatched and silently skipped.
        /// </summary>
        private const string TAGNAME_FITTING_SESSION_DATA = "pfsnetui:FittingSessionData";
        private const string TAGNAME_INSTRUMENT = "pfsnetui:Instrument";
        private const string TAGNAME_AUDIOGRAM = "pfsnetui:Audiogram";
        private const string TAGNAME_FITTINGFORMULA = "pfsnetui:FittingFormula";
        private const string TAGNAME_BINAURAL_FITTING = "pfsnetui:BinauralFitting";
        private const string TAGNAME_CUSTOMRECD = "pfsnetui:CustomRECD";
        private const string TAGNAME_CUSTOMRECDDATAPOINT = "pfsnetui:CustomRECDDataPoint";
        private const string TAGNAME_DATALOG = "pfsnetui:DataLog";
        private const string TAGNAME_CUSTOMRECD_COUPLERDATAPOINTVALUE = "pfsnetui:CouplerDataPointValue";
        private const string TAGNAME_CUSTOMRECD_REALEARDATAPOINTVALUE = "pfsnetui:RealEarDataPointValue";
        private const string TAGNAME_EXTRABYTES = "pfsnetui:ExtraBytes";
        /// <summary>
        /// Still matched on read so that its value is consumed. Nothing keeps the value.
        /// </summary>
        private const string TAGNAME_ACCEPTED_OPTIMIZED_TARGETS = "pfsnetui:AcceptedOptimizedTargets";
        private const string TAGNAME_AUDIOGRAM_MODE = "pfsnetui:AudiogramMode";
        private const string TAGNAME_PRIMARY_INSITU_AUDIOGRAM = "pfsnetui:PrimaryInSituAudiogram";
        private const string TAGNAME_WAS_SIDE_ORIGINALLY_LIVE = "pfsnetui:WasSideOriginallyLive";
        private const string TAGNAME_CAPTURED_REALTIME_DATA = "pfsnetui:CapturedRealTimeData";
        private const string TAGNAME_FITTING_COMMENTS = "pfsnetui:FittingComments";

        /// <summary>
        /// Set either by StoreObjectsToSerialize or by the lazy build. Once it is non-null,
        /// DeserializeInstrument returns at once.
        /// </summary>
        private IAudiologyInstrument _DeserializedInstrument;

        /// <summary>
        /// Set from the instrument's CDATA text on read. It stays after the build, so the identity,
        /// firmware and CROS getters keep reading from it.
        /// </summary>
        private AudiologyInstrumentBuilder.LazyAudiologyInstrumentBuilder _DeserializedLazyInstrumentBuilder;

        private Audiogram _DeserializedAudiogram;
        private Audiogram _DeserializedPrimaryInSituAudiogram;

        private bool _DeserializedBinauralFitting;

        private IDataLog _DeserializedDataLog;
        /// <summary>
        /// Raw data log XML kept from reading. It becomes an IDataLog only in
        /// DeserializeInstrument, after the build result is known, so that it can be attached to a
        /// valid instrument.
        /// </summary>
        private string _DataLogString;
        /// <summary>
        /// True after a store or a successful build, and false after an unsupported configuration.
        /// WriteXml uses it to tell an instrument that is expected but missing from one that could
        /// not be built.
        /// </summary>
        private bool _InstrumentIsValid;
        private bool _DeserializedWasSideOriginallyLive;
        /// <summary>
        /// RealEar is also the value after a reset and the fallback when parsing fails.
        /// </summary>
        private AudiogramMode _DeserializedAudiogramMode = AudiogramMode.RealEar;
        private RealTimeCaptureCollection _DeserializedCapturedRealTimeData;
        private string _DeserializedFittingComments;

        private const string XML_ERROR = "Error in XML during serialization / deserialization of your fitting";
        /// <summary>
        /// Used as the DataSet name when writing and as the element name searched for when reading,
        /// so both sides must use the same value.
        /// </summary>
        private const string SERIALIZED_AUDIOGRAM_DATASET_NAME = "FittingAudiogram";


        /// <summary>
        /// Attribute on the start element whose value ReadXml resolves to a type.
        /// </summary>
        private const string ASSEMBLY = "Assembly";
        public FittingStateSerializer()
        { }

        /// <summary>
        /// Fill in the internal data structures with what we want to serialize
        /// </summary>
        /// <param name="fittingStateToSerialize"></param>
        /// <param name="sideToSerialize"></param>
        public void StoreObjectsToSerialize(FittingModel fittingStateToSerialize, Side sideToSerialize)
        {
            // A context is chosen only for Left or Right with a valid context. Any other side, or
            // an invalid context, leaves ctx null and the method throws.
            SideContext ctx = null;
            if (sideToSerialize == Side.Right)
            {
                if (fittingStateToSerialize.RightContext != null && fittingStateToSerialize.RightContext.IsValidContext)
                {
                    ctx = fittingStateToSerialize.RightContext;
                }
            }
            else if (sideToSerialize == Side.Left)
            {
                if (fittingStateToSerialize.LeftContext != null && fittingStateToSerialize.LeftContext.IsValidContext)
                {
                    ctx = fittingStateToSerialize.LeftContext;
                }
            }

            if (ctx == null)
            {
                throw new Exception("");
            }

            this._DeserializedInstrument = ctx.Instrument;
            this._InstrumentIsValid = true;

            // Binaural is true only when both contexts exist and are valid.
            this._DeserializedBinauralFitting = fittingStateToSerialize.LeftContext != null && fittingStateToSerialize.LeftContext.IsValidContext &&
                                                 fittingStateToSerialize.RightContext != null && fittingStateToSerialize.RightContext.IsValidContext;

            // Both audiograms come from the shared data manager rather than the side context. Only
            // the audiogram mode is looked up per side.
            this._DeserializedAudiogram = fittingStateToSerialize.FittingDataManager.Audiogram;
            this._DeserializedPrimaryInSituAudiogram =
                fittingStateToSerialize.FittingDataManager.PrimaryInSituAudiogram.Audiogram;
            this._DeserializedAudiogramMode =
                fittingStateToSerialize.FittingDataManager.GetMainAudiogramMode(sideToSerialize);

            // Cleared first so that a side without data log support writes no DataLog element,
            // even if an earlier call stored one.
            this._DeserializedDataLog = null;

            if (fittingStateToSerialize.FittingDataManager.GetInstrument(sideToSerialize).DataLogSideManager.
                    IsDataLogSupported)
            {
                this._DeserializedDataLog =
                    fittingStateToSerialize.FittingDataManager.GetInstrument(sideToSerialize).DataLogSideManager.DataLog;
            }

            this._DeserializedWasSideOriginallyLive = ctx.WasSideOriginallyLive;
            this._DeserializedCapturedRealTimeData = fittingStateToSerialize.FittingDataManager.RealTimeCaptureManager.CompositeDataCollection;
            _DeserializedFittingComments = fittingStateToSerialize.FittingComments;
        }
        /// <summary>
        /// Take what we've stored in the receiving data structures and write
        /// them as XML in the correct order and tag names
        /// </summary>
        /// <param name="writer"></param>
        public void WriteXml(XmlWriter writer)
        {
            // copy receiving objects to local scope for easier handling
            // and write in correct order
            Boolean binaural = false;
            string instrumentCData = string.Empty;
            Audiogram audiogram = null;
            Audiogram primaryInSituAudiogram = null;
            AudiogramMode audiogramMode = AudiogramMode.EarLevel;
            IDataLog dataLog = null;

                
            bool wasSideOriginallyLive;
            RealTimeCaptureCollection capturedRealTimeData;
            string fittingComments;

            // After a read, the instrument exists only as a builder, so it is built here before
            // anything can be written.
            if (_DeserializedLazyInstrumentBuilder != null)
            {
                DeserializeInstrument();
            }

            // If no instrument is held, an unsupported configuration or an empty serializer writes
            // no element at all. Only a missing instrument that was marked valid throws.
            if (_DeserializedInstrument == null)
            {
                if (_InstrumentIsValid)
                {
                    throw new Exception("FittingStateSerializer has nothing to write -- Fringe Case?");
                }
                return;
            }

            // Casting to the V1 interfaces throws InvalidCastException if the instrument's MDAs do
            // not implement them.
            CommonFittingDataFunctions.LogInstrument("Saving", ((IFittingMdaV1)_DeserializedInstrument.FittingMDA).Side,
                                                          _DeserializedInstrument.Definition.AudiologyInstrumentConfig,
                                                          ((IAudiologyIdentityMdaV1)_DeserializedInstrument.IdentityMDA).SerialNumber,
                                                          _DeserializedInstrument.GetFirmwareVersion());
            binaural = _DeserializedBinauralFitting;
            if (_DeserializedInstrument != null)
            {
                instrumentCData = _DeserializedInstrument.Serialize();
            }

            audiogram = _DeserializedAudiogram;
            primaryInSituAudiogram = _DeserializedPrimaryInSituAudiogram;
            audiogramMode = _DeserializedAudiogramMode;
            dataLog = _DeserializedDataLog;

            wasSideOriginallyLive = _DeserializedWasSideOriginallyLive;
            capturedRealTimeData = _DeserializedCapturedRealTimeData;
            fittingComments = _DeserializedFittingComments;
            // start writing; this is InspireMIMOXFS
            writer.WriteStartElement(TAGNAME_FITTING_SESSION_DATA);
            // Declares the pfsnetui prefix that every child tag below relies on.
            writer.WriteAttributeString("version", "1.0");
            writer.WriteAttributeString("xmlns:pfsnetui", @"uri:zenrovio.com");

            writer.WriteStartElement(TAGNAME_INSTRUMENT);
            // Written as CDATA, and ReadXmlElement finds it again by moving forward to the first
            // CDATA node.
            writer.WriteCData(instrumentCData);
            writer.WriteEndElement();


            if (audiogram != null)
            {
                writer.WriteStartElement(TAGNAME_AUDIOGRAM);
                DataSet audiogramSerializedData = new DataSet(SERIALIZED_AUDIOGRAM_DATASET_NAME);
                // The DataSet is written with its schema so that the reader can load it with
                // ReadSchema. It is built by SerializeStateWithoutEstimatedThresholds.
                audiogram.SerializeStateWithoutEstimatedThresholds(audiogramSerializedData);
                StringWriter writerForSerializedAudiogram = new StringWriter(CultureInfo.InvariantCulture);
                XmlTextWriter xmlTextWriterForSerializedAudiogram = new XmlTextWriter(writerForSerializedAudiogram);
                audiogramSerializedData.WriteXml(xmlTextWriterForSerializedAudiogram, XmlWriteMode.WriteSchema);
                xmlTextWriterForSerializedAudiogram.Flush(); // to get rid of xml header doesn't seem to work...
                // WriteRaw inserts the DataSet XML as markup rather than escaped text. This lets
                // the reader walk into it and find the FittingAudiogram element.
                writer.WriteRaw(writerForSerializedAudiogram.ToString());
                writer.WriteEndElement();
            }

            if (primaryInSituAudiogram != null)
            {
                writer.WriteStartElement(TAGNAME_PRIMARY_INSITU_AUDIOGRAM);
                DataSet primaryInSituAudiogramSerializedData = new DataSet(SERIALIZED_AUDIOGRAM_DATASET_NAME);
                primaryInSituAudiogram.SerializeStateWithoutEstimatedThresholds(primaryInSituAudiogramSerializedData);
                StringWriter stringWriter = new StringWriter(CultureInfo.InvariantCulture);
                XmlTextWriter xmlWriter = new XmlTextWriter(stringWriter);
                primaryInSituAudiogramSerializedData.WriteXml(xmlWriter, XmlWriteMode.WriteSchema);
                xmlWriter.Flush(); // to get rid of xml header doesn't seem to work...
                writer.WriteRaw(stringWriter.ToString());
                writer.WriteEndElement();
            }
            writer.WriteStartElement(TAGNAME_AUDIOGRAM_MODE);
            // Written by enum name, for example <value>EarLevel</value>. Reading uses Enum.Parse
            // on that name, so a name that no longer parses loads as RealEar.
            writer.WriteElementString("value", Enum.GetName(typeof(AudiogramMode), audiogramMode));
            writer.WriteEndElement();

            writer.WriteStartElement(TAGNAME_BINAURAL_FITTING);
            // bool.ToString gives "True" or "False", and reading compares with "True" exactly. Any
            // other text loads as false.
            writer.WriteElementString("value", binaural.ToString());
            writer.WriteEndElement();
            if (dataLog != null)
            {
                writer.WriteStartElement(TAGNAME_DATALOG);
                XmlDocument dataLogXml = XmlTextSerializer.Serialize(dataLog as IXmlTextSerializable, Encoding.UTF8);
                // Stored as CDATA so that the log's own markup stays text inside this document.
                // The reader keeps the text and deserializes it later.
                writer.WriteCData(dataLogXml.OuterXml);
                writer.WriteEndElement();
            }

            writer.WriteStartElement(TAGNAME_WAS_SIDE_ORIGINALLY_LIVE);
            writer.WriteElementString("value", wasSideOriginallyLive.ToString());
            writer.WriteEndElement();

            writer.WriteStartElement(TAGNAME_FITTING_COMMENTS);
            // WriteElementString writes an empty element for a null value, so null comments read
            // back as an empty string.
            writer.WriteElementString("value", fittingComments);
            writer.WriteEndElement();

            // The captured-data element is written only when a collection is held.
            if (capturedRealTimeData != null)
            {
                writer.WriteStartElement(TAGNAME_CAPTURED_REALTIME_DATA);
                // The collection writes its own content inside this element. The reader advances
                // one node before passing the reader to it.
                capturedRealTimeData.WriteXml(writer);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Called with the reader on a start element and dispatched on its prefixed name. Unknown
        /// names are ignored. Each case leaves the reader at a different point, and ReadXml's loop
        /// continues from there. Any exception is logged and rethrown.
        /// </summary>
        public void ReadXmlElement(XmlReader reader)
        {
            try
            {
                switch (reader.Name)
                {
                    case TAGNAME_INSTRUMENT:
                        // Yeah, this is weak as hell, but OK for now since we know this will be the sequence
                        // around the read member
                        ReadThroughCDATA(reader);
                        // On a CDATA node, ReadString returns the node's text.
                        string s = reader.ReadString();
                        // Only wraps the text in a lazy builder. An unsupported configuration
                        // shows up later, when DeserializeInstrument builds it.
                        _DeserializedLazyInstrumentBuilder = DeserializeLazily(s, FirmwareDefinitionType.FromSerializationHeader);
                        break;
                    case TAGNAME_AUDIOGRAM:
                        ReadThroughElementWithName(reader, SERIALIZED_AUDIOGRAM_DATASET_NAME);
                        DataSet audiogramDataSet = new DataSet(SERIALIZED_AUDIOGRAM_DATASET_NAME);
                        // ReadOuterXml returns the whole DataSet element, including its schema, so
                        // ReadSchema can rebuild the tables.
                        StringReader stringReader = new StringReader(reader.ReadOuterXml());
                        audiogramDataSet.ReadXml(stringReader, XmlReadMode.ReadSchema);
                        _DeserializedAudiogram = Audiogram.DeserializeState(audiogramDataSet, null);
                        break;
                    case TAGNAME_PRIMARY_INSITU_AUDIOGRAM:
                        ReadThroughElementWithName(reader, SERIALIZED_AUDIOGRAM_DATASET_NAME);
                        DataSet inSituDataSet = new DataSet(SERIALIZED_AUDIOGRAM_DATASET_NAME);
                        StringReader inSituReader = new StringReader(reader.ReadOuterXml());
                        inSituDataSet.ReadXml(inSituReader, XmlReadMode.ReadSchema);
                        _DeserializedPrimaryInSituAudiogram = Audiogram.DeserializeState(inSituDataSet, null);
                        break;
                    case TAGNAME_BINAURAL_FITTING:
                        _DeserializedBinauralFitting = ReadSubValueElementString(reader, "value") == "True";
                        break;
                    case TAGNAME_DATALOG:
                        ReadThroughCDATA(reader);
                        _DataLogString = reader.ReadString();
                        break;
                    case TAGNAME_AUDIOGRAM_MODE:
                        // A failure inside this block, including a missing value element, sets
                        // RealEar without stopping the rest of the file. For example,
                        // <value>Foo</value> loads as RealEar.
                        try
                        {
                            _DeserializedAudiogramMode = (AudiogramMode)Enum.Parse(typeof(AudiogramMode), ReadSubValueElementString(reader, "value"));
                        }
                        catch (Exception)
                        {
                            _DeserializedAudiogramMode = AudiogramMode.RealEar;
                        }

                        break;
                    case TAGNAME_ACCEPTED_OPTIMIZED_TARGETS:
                        // this information gets tossed anyway!
                         ReadSubValueElementString(reader, "value");
                        break;
                    case TAGNAME_WAS_SIDE_ORIGINALLY_LIVE:
                        _DeserializedWasSideOriginallyLive = ReadSubValueElementString(reader, "value") == "True";
                        break;
                    case TAGNAME_FITTING_COMMENTS:
                        _DeserializedFittingComments = ReadSubValueElementString(reader, "value"); ;
                        break;
                    case TAGNAME_CAPTURED_REALTIME_DATA:
                        // Created before the read, so an element with nothing after its start
                        // still yields an empty collection rather than null.
                        _DeserializedCapturedRealTimeData = new RealTimeCaptureCollection();
                        if (reader.Read())
                        {
                            _DeserializedCapturedRealTimeData.ReadXml(reader);
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (Exception e)
            {
                BasicLogManager.GetLogger(typeof(FittingStateSerializer)).Error(
                        string.Format(CultureInfo.InvariantCulture,
                                          "Error in ReadElement during fitting deserialization. {0} {1}", e.Message,
                                          e.StackTrace));
                throw; // rethrow exception after logging it
            }
        }
        /// <summary>
        /// Get the value of the element but point the reader past the subelement
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="nodeName"></param>
        /// <returns></returns>
        private string ReadSubValueElementString(XmlReader reader, string nodeName)
        {
            // Moves forward node by node and stops at the first node with that name, whether it is
            // a start or an end node.
            while (reader.Name != nodeName)
            {
                reader.Read();
            }

            // Throws only when the node is neither a start element nor an element, since both
            // tests must fail.
            if (!reader.IsStartElement() && reader.NodeType != XmlNodeType.Element)
            {
                throw new SerializationException(string.Format(CultureInfo.InvariantCulture,
                    "Invalid node type, or not a start element during ReadSubValueElementString: IsStartElement-{0} NodeType-{1}",
                    reader.IsStartElement(), reader.NodeType));
            }

            // For <value>True</value> this returns "True", and for an empty element it returns an
            // empty string.
            string tempString = reader.ReadString();

            return tempString;
        }

        private void ReadThroughCDATA(XmlReader reader)
        {
            // Stops on the first CDATA node after the current position, even if that node lies
            // beyond the current element.
            while (reader.NodeType != XmlNodeType.CDATA)
            {
                reader.Read();
            }
        }

        /// <summary>
        /// Works like ReadSubValueElementString but leaves the reader on the element, so the caller
        /// can take it with ReadOuterXml.
        /// </summary>
        private void ReadThroughElementWithName(XmlReader reader, string nodeName)
        {
            while (reader.Name != nodeName)
            {
                reader.Read();
            }

            if (!reader.IsStartElement() && reader.NodeType != XmlNodeType.Element)
            {
                throw new SerializationException(string.Format(CultureInfo.InvariantCulture,
                    "Invalid node type, or not a start element during ReadSubValueElementString: IsStartElement-{0} NodeType-{1}",
                    reader.IsStartElement(), reader.NodeType));
            }
        }

        /// <summary>
        /// Read an IXMlTextSerializable out of the XmlReader. The Xml must start with
        /// an element that contains an attribute called Assembly. "Assembly" must contain
        /// the full name of the calling class plus assembly information
        /// </summary>
        /// <param name="reader"></param>
        public void ReadXml(XmlReader reader)
        {
            // Clears earlier results first, so values from a previous read do not carry over into
            // this one.
            ResetDeserializedData();
            string startElementName = reader.Name;

            if (!reader.MoveToAttribute(ASSEMBLY))
            {
                throw new SerializationException(XML_ERROR);
            }

            // parse out the member recreation information
            string assemblyName = reader.Value;

            // The resolved type must be exactly this class, so a subclass or a different type name
            // fails with XML_ERROR.
            if (GetType() != XmlTextSerializer.ResolveType(assemblyName, startElementName))
            {
                throw new SerializationException(XML_ERROR);
            }
            // Each node is visited in turn. Child elements of unhandled tags also reach
            // ReadXmlElement, where the default case ignores them. The loop ends at the start
            // element's closing tag or at EOF.
            while (!reader.EOF)
            {
                // for some reason this must be here to have the node types resolve correctly
                reader.Read();

                // get out if were at the end still
                if (reader.Name == startElementName && reader.NodeType == XmlNodeType.EndElement)
                {
                    // position the reader past the end element tag
                    reader.Read();
                    break;
                }

                // Only element nodes are passed on. Text, CDATA and end nodes left behind by a
                // case's own reads are skipped here.
                if (reader.NodeType == XmlNodeType.Element)
                {
                    try
                    {
                        ReadXmlElement(reader);
                    }
                    catch (UnrecognizedCircuitException)
                    {
                        // Kill the splashscreen if it exists
                        IntPtr ptrToSplash = FindWindow("InspireSplashScreen", null);
                        if (ptrToSplash != IntPtr.Zero)
                        {
                            PostMessage(ptrToSplash, WM_CLOSE, IntPtr.Zero, IntPtr.Zero); //Close splashscreen if in progress.
                        }
                        new CustomMessageBox(UITranslator.GetString(InspireStringKeys.FittingStateSerializer_CircuitVersionMismatchHeader), UITranslator.GetString(InspireStringKeys.FittingStateSerializer_CircuitVersionMismatchMessage)).Show();
                        throw;
                    }
                }

            }
        }

        public void CloneInstrument()
        {
            // Replaces the held instrument with its clone. This does not trigger the lazy build,
            // so after a read DeserializedInstrument must be accessed first, or the call fails on
            // a null instrument.
            _DeserializedInstrument = (IAudiologyInstrument)_DeserializedInstrument.Clone();
        }
        public IAudiologyInstrument DeserializedInstrument
        {
            get
            {
                // The first access builds the instrument. It throws
                // UnableToDeserializeFittingException when neither an instrument nor a builder is
                // held.
                DeserializeInstrument();
                return _DeserializedInstrument;
            }
        }

        /// <summary>
        /// Builds at most once while a build succeeds. After an unsupported configuration the
        /// instrument stays null, so each later call tries the build again and reparses the data
        /// log text.
        /// </summary>
        private void DeserializeInstrument()
        {
            if (_DeserializedInstrument != null)
            {
                // Presumably there's no reason to deserialize again, although -- is it even possible
                // for there to be a double deserialization?
                return;
            }

            if (_DeserializedLazyInstrumentBuilder == null)
            {
                throw new UnableToDeserializeFittingException();
            }
            try
            {
                _DeserializedInstrument = _DeserializedLazyInstrumentBuilder.BuildInstrument(true);
                // First throws InvalidOperationException when no catalog is flagged; only the
                // configuration exception below is caught.
                int cid = CatalogService.Default.CatalogList.First(c => c.IsInspireCatalogID).CatalogID;
                ProductSelectionManager.RegisterInstrumentBeingReadOrOpened(
                    _DeserializedInstrument.Definition.AudiologyInstrumentConfig, cid,
                    _DeserializedInstrument.GetFirmwareVersion());
                CommonFittingDataFunctions.LogInstrument("Reading", ((IFittingMdaV1)_DeserializedInstrument.FittingMDA).Side,
                                                  _DeserializedInstrument.Definition.AudiologyInstrumentConfig,
                                                  ((IAudiologyIdentityMdaV1)_DeserializedInstrument.IdentityMDA).SerialNumber,
                                                  _DeserializedInstrument.GetFirmwareVersion());
                _InstrumentIsValid = true;
            }
            catch (AudiologyInstrumentConfigurationNotSupportedException)
            {
                // Only this exception is caught. Any other build failure propagates to the caller.
                _InstrumentIsValid = false;
                // We don't always have a valid instrument to deserialize.
            }
            // The log is deserialized even for an invalid instrument but is attached only to a
            // valid one.
            if (_DataLogString != null)
            {
                // A null XmlResolver stops the reader from fetching external resources such as
                // DTDs.
                XmlReader dataLogReader = new XmlTextReader(new StringReader(_DataLogString)) { XmlResolver = null };
                _DeserializedDataLog = (IDataLog)XmlTextSerializer.Deserialize(dataLogReader);
                if (_InstrumentIsValid)
                {
                    // The attach call's return value replaces the held log.
                    _DeserializedDataLog = _DeserializedInstrument.AttachDataLogToInstrument(_DeserializedDataLog);
                }
            }
        }

        public IAudiologyIdentityMda DeserializedIdentityMDA
        {
            get
            {
               // Uses the builder first, so the identity is readable without building, even for a
               // configuration the build would reject.
               if (this._DeserializedLazyInstrumentBuilder != null)
               {
                  return this._DeserializedLazyInstrumentBuilder.IdentityMDA;
               }
               else if (this._DeserializedInstrument != null)
               {
                  return this._DeserializedInstrument.IdentityMDA;
               }
               else
               {
                  return null;
               }
            }
        }

        public CrosBiCrosDeviceType DeserializedCrosType
        {
            get
            {
                // If a builder is held but its MDA is not V6, the built instrument is not
                // consulted and HearingAidOnly is returned.
                if (this._DeserializedLazyInstrumentBuilder != null)
                {
                    IFittingMdaV6 instrumentFittingMda = this._DeserializedLazyInstrumentBuilder.FittingMDA as IFittingMdaV6;
                    if (instrumentFittingMda != null)
                    {
                        return instrumentFittingMda.CrosBiCrosDeviceType;
                    }
                }
                else if (this._DeserializedInstrument != null)
                {
                    IFittingMdaV6 instrumentFittingMda = this._DeserializedInstrument.FittingMDA as IFittingMdaV6;
                    if (instrumentFittingMda != null)
                    {
                        return instrumentFittingMda.CrosBiCrosDeviceType;
                    }
                }
                return CrosBiCrosDeviceType.HearingAidOnly;
            }
        }


        public AudiologyInstrumentConfig? DeserializedAudiologyInstrumentConfig
        {
            get
            {
                // Converts the identity to a configuration, and returns null when there is no
                // builder or instrument.
                if (this.DeserializedIdentityMDA != null)
                {
                    return ConvertAudiologyInstrumentIdentityToAudiologyInstrumentConfig(
                        this.DeserializedIdentityMDA);
                }
                else
                {
                    return (AudiologyInstrumentConfig?)null;
                }
            }
        }

        public IFirmwareConfiguration DeserializedFirmwareConfig
        {
            get
            {
                // Like the identity getter, this uses the builder first and does not force a
                // build.
                if (this._DeserializedLazyInstrumentBuilder != null)
                {
                    return this._DeserializedLazyInstrumentBuilder.FirmwareConfig;
                }
                else if (this._DeserializedInstrument != null)
                {
                    return this._DeserializedInstrument.FirmwareConfig;
                }
                else
                {
                    return null;
                }
            }
        }
        public Audiogram DeserializedAudiogram
        {
            get
            {
                return _DeserializedAudiogram;
            }
        }

        public Audiogram DeserializedPrimaryInSituAudiogram
        {
            get
            {
                return _DeserializedPrimaryInSituAudiogram;
            }
        }
        public FittingFormula DeserializedFittingFormula
        {
            get
            {
                // Forces the build and returns Undefined when the build failed. It throws when
                // nothing was read or stored.
                IAudiologyInstrument di = DeserializedInstrument;

                if (di != null)
                {
                    return ((IFittingMdaV1)di.FittingMDA).FittingFormula;
                }

                return FittingFormula.Undefined;
            }
        }

        public bool DeserializedBinauralFitting
        {
            get
            {
                return _DeserializedBinauralFitting;
            }
        }
        /// <summary>
        /// Clears every value held from an earlier read, so a file lacking an element leaves it
        /// empty.
        /// </summary>
        private void ResetDeserializedData()
        {
            _DeserializedBinauralFitting = false;
            _DeserializedDataLog = null;
            _DeserializedFittingComments = null;
            _DeserializedCapturedRealTimeData = null;
            _DeserializedAudiogram = null;
            _DeserializedPrimaryInSituAudiogram = null;
            // Matches the field's initial value and the parse fallback.
            _DeserializedAudiogramMode = AudiogramMode.RealEar;
            _DeserializedInstrument = null;
            _DeserializedWasSideOriginallyLive = false;
            _DataLogString = null;
            _DeserializedLazyInstrumentBuilder = null;
        }

        public IDataLog DeserializedDataLog
        {
            get
            {
                // Forces the build so that the stored log text becomes an IDataLog.
                DeserializeInstrument();
                return _DeserializedDataLog;
            }
        }

        public AudiogramMode DeserializedAudiogramMode
        {
            get
            {
                return _DeserializedAudiogramMode;
            }
        }
        public bool InstrumentIsValid
        {
            get
            {
                // Forces the build, so this is false after an unsupported configuration.
                DeserializeInstrument();
                return _InstrumentIsValid;
            }
        }

        public bool DeserializedWasSideOriginallyLive
        {
            get
            {
                return _DeserializedWasSideOriginallyLive;
            }
        }
        public RealTimeCaptureCollection DeserializedCapturedRealTimeData
        {
            get
            {
                return _DeserializedCapturedRealTimeData;
            }
        }
        public string DeserializedFittingComments
        {
            get 
            { 
                return _DeserializedFittingComments; 
            }
        }
    }
    /// <summary>
    /// Thrown when the instrument is requested but neither an instrument nor a builder is held.
    /// </summary>
    class UnableToDeserializeFittingException : Exception
    {
        public UnableToDeserializeFittingException()
            : base()
        {
        }
    }
}
