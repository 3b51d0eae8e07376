/*
 * Keeps one measured capture: a shared X axis, a list of Y curve sets (an average curve plus
 * optional minimum and maximum curves), colour, label, visibility, highlight and input levels, and
 * raises change and mouse events that a display can follow. AddYDataPoints and the XDataPoints
 * setter check that new curves match the length of the X axis and of the first curve. A capture is
 * saved in one of two ways: ISerializable through GetObjectData and the private SerializationInfo
 * constructor, or XML through WriteXml and ReadXml. ReadXml walks the reader node by node and
 * sends value elements to ReadXmlElement, point arrays to ReadXmlElementContent and closing tags
 * to ReadEndXmlElement, which turns the arrays gathered in _DeserializedYPoints into a curve set
 * at each YPoints end tag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

using Zenrovio.Framework;
using Zenrovio.Framework.Xml;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime
{
    /// <summary>
    /// Holds data belonging to a point in time, used to represent information 
    /// useful in device optimization, including frequency and amplitude response data.
    /// </summary>
    [Serializable()]
    public class RealTimeCaptureData : ISerializable, IXmlTextSerializable
    {
        #region Data Members

        /// <summary>
        /// Handler signatures for the label, visibility and colour events; each args object is
        /// built from the new value by the matching property setter.
        /// </summary>
        public delegate void CaptureLabelChangedEventHandler(object sender, CaptureLabelChangedEventArgs e);

        public delegate void CaptureVisibilityChangedEventHandler(object sender, CaptureVisibilityChangedEventArgs e);

        public delegate void CurveColorChangedEventHandler(object sender, CurveColorChangedEventArgs e);

        /// <summary>
        /// Gathers the arrays read inside one YPoints element, keyed by the non-suffixed Y tag
        /// names; it is created or emptied at the YPoints start tag, and emptied and set to null at
        /// its end tag.
        /// </summary>
        private Dictionary<String, double[]> _DeserializedYPoints;

        /// <summary>
        /// Subscriber stores for the public events below; these fields start null, are passed by
        /// ref to the static Add and Remove helpers, and are checked for null before raising.
        /// </summary>
        private WeakMulticastDelegate<CaptureVisibilityChangedEventHandler> _CaptureVisibilityChanged;

        private WeakMulticastDelegate<EventHandler<CaptureHighlightedChangedEventArgs>> _CaptureHighlightedChanged;

        private WeakMulticastDelegate<CaptureLabelChangedEventHandler> _CaptureLabelChanged;

        private WeakMulticastDelegate<EventHandler> _MouseDownEvent;

        private WeakMulticastDelegate<EventHandler> _MouseHoverEvent;

        private WeakMulticastDelegate<EventHandler> _MouseEnterEvent;

        private WeakMulticastDelegate<EventHandler> _MouseLeaveEvent;

        private WeakMulticastDelegate<CurveColorChangedEventHandler> _CurveColorChanged;

        /// <summary>
        /// Curve sets in insertion order; the entry at index 0 sets the reference length for
        /// AddYDataPoints and for the XDataPoints setter.
        /// </summary>
        private List<RealTimeCaptureYDataPoints> _YDataPointsList;
        private RealTimeDataType _CurrentRealTimeDataType;
        private Guid _ID;
        private DateTime _TimeStamp;
        private Color _CurveColor;
        /// <summary>
        /// Null until set through XDataPoints or deserialization; while it is null, AddYDataPoints
        /// skips the X length check.
        /// </summary>
        private Double[] _XDataPoints;
        private Double _AverageInputLevelInDbSpl;
        /// <summary>
        /// Neither GetObjectData nor WriteXml writes this value, so a deserialized capture holds
        /// zero here.
        /// </summary>
        private Double _StatisticalAverageInputLevelInDbSpl;
        private String _Label;
        private Boolean _Visible;
        private Boolean _Highlighted;
        private CaptureType _CaptureType;

        #endregion Data Members

        #region Construction / Destruction

        /// <summary>
        /// This private constructor is used for serialization and deserialization.
        /// </summary>
        private RealTimeCaptureData()
        {
        }

        /// <summary>
        /// Constructor for RealTimeCaptureData class.
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="timeStamp"></param>
        /// <param name="curveColor"></param>
        /// <param name="realTimeDataType"></param>
        public RealTimeCaptureData(Guid ID, DateTime timeStamp, Color curveColor, RealTimeDataType realTimeDataType, CaptureType captureType)
        {
            _ID = ID;
            _TimeStamp = timeStamp;
            _CurveColor = curveColor;
            // New captures start hidden; the constructor sets the field directly, so no visibility
            // event is raised.
            _Visible = false;
            _CurrentRealTimeDataType = realTimeDataType;
            _CaptureType = captureType;
            // The X axis and label stay null, and XDataPoints can still take any length because no
            // curve set has been added yet.
            _YDataPointsList = new List<RealTimeCaptureYDataPoints>();
            _AverageInputLevelInDbSpl = 0;
        }

        /// <summary>
        /// Constructor that is to be used only for de-serielization.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="c"></param>
        private RealTimeCaptureData(SerializationInfo info, StreamingContext c)
        {
            // These placeholders give non-null objects whose GetType() supplies the expected type
            // to GetValue below; the stored values then replace them.
            _YDataPointsList = new List<RealTimeCaptureYDataPoints>();
            _XDataPoints = new double[0];

            // Each key read here must match a key written by GetObjectData; a missing key makes
            // SerializationInfo throw SerializationException.
            _ID = (Guid)info.GetValue(TAGNAME_ID, _ID.GetType());
            _TimeStamp = info.GetDateTime(TAGNAME_TIMESTAMP);

            _YDataPointsList = (List<RealTimeCaptureYDataPoints>)info.GetValue(TAGNAME_YPOINTS, _YDataPointsList.GetType());
            _XDataPoints = (Double[])info.GetValue(TAGNAME_XPOINTS, _XDataPoints.GetType());
            _CurveColor = (Color)info.GetValue(TAGNAME_COLOR, _CurveColor.GetType());
            _Label = info.GetString(TAGNAME_LABEL);
            _Visible = info.GetBoolean(TAGNAME_VISIBLE);
            _CurrentRealTimeDataType = (RealTimeDataType)info.GetValue(TAGNAME_DATATYPE, typeof(RealTimeDataType));
            _CaptureType = (CaptureType)info.GetValue(TAGNAME_CAPTURETYPE, typeof(CaptureType));
            _AverageInputLevelInDbSpl = info.GetDouble(TAGNAME_AVERAGEINPUTLEVELINDBSPL);
        }
        #endregion Construction / Destruction

        /// <summary>
        /// Writes the capture into the serialization info.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes the same ten keys that the SerializationInfo constructor reads; Highlighted
            // and the statistical input level are not among them.
            info.AddValue(TAGNAME_ID, _ID, _ID.GetType());
            info.AddValue(TAGNAME_TIMESTAMP, _TimeStamp);
            info.AddValue(TAGNAME_YPOINTS, _YDataPointsList, _YDataPointsList.GetType());
            // The array's type is taken from the field's value, so the X axis has to be set before
            // binary serialization.
            info.AddValue(TAGNAME_XPOINTS, _XDataPoints, _XDataPoints.GetType());
            info.AddValue(TAGNAME_COLOR, _CurveColor, _CurveColor.GetType());
            info.AddValue(TAGNAME_LABEL, _Label);
            info.AddValue(TAGNAME_VISIBLE, _Visible);
            info.AddValue(TAGNAME_DATATYPE, _CurrentRealTimeDataType);
            info.AddValue(TAGNAME_CAPTURETYPE, _CaptureType);
            info.AddValue(TAGNAME_AVERAGEINPUTLEVELINDBSPL, _AverageInputLevelInDbSpl);
        }

        /// <summary>
        /// Subscriptions go through WeakMulticastDelegate's static Add and Remove on the backing
        /// field named in the WeakEvent attribute; the events below follow the same pattern.
        /// </summary>
        [WeakEvent("_CaptureVisibilityChanged")]
        public event CaptureVisibilityChangedEventHandler CaptureVisibilityChanged
        {
            add { WeakMulticastDelegate<CaptureVisibilityChangedEventHandler>.Add(ref _CaptureVisibilityChanged, value); }
            remove { WeakMulticastDelegate<CaptureVisibilityChangedEventHandler>.Remove(ref _CaptureVisibilityChanged, value); }
        }

        [WeakEvent("_CaptureHighlightedChanged")]
        public event EventHandler<CaptureHighlightedChangedEventArgs> CaptureHighlightedChanged
        {
            add { WeakMulticastDelegate<EventHandler<CaptureHighlightedChangedEventArgs>>.Add(ref _CaptureHighlightedChanged, value); }
            remove { WeakMulticastDelegate<EventHandler<CaptureHighlightedChangedEventArgs>>.Remove(ref _CaptureHighlightedChanged, value); }
        }

        [WeakEvent("_CaptureLabelChanged")]
        public event CaptureLabelChangedEventHandler CaptureLabelChanged
        {
            add { WeakMulticastDelegate<CaptureLabelChangedEventHandler>.Add(ref _CaptureLabelChanged, value); }
            remove { WeakMulticastDelegate<CaptureLabelChangedEventHandler>.Remove(ref _CaptureLabelChanged, value); }
        }

        [WeakEvent("_MouseDownEvent")]
        public event EventHandler MouseDownEvent
        { 
            add { WeakMulticastDelegate<EventHandler>.Add(ref _MouseDownEvent, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _MouseDownEvent, value); }
        }

        [WeakEvent("_MouseHoverEvent")]
        public event EventHandler MouseHoverEvent
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _MouseHoverEvent, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _MouseHoverEvent, value); }
        }
        
        [WeakEvent("_MouseEnterEvent")]
        public event EventHandler MouseEnterEvent
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _MouseEnterEvent, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _MouseEnterEvent, value); }
        }
        
        [WeakEvent("_MouseLeaveEvent")]
        public event EventHandler MouseLeaveEvent
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _MouseLeaveEvent, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _MouseLeaveEvent, value); }
        }

        [WeakEvent("_CurveColorChanged")]
        public event CurveColorChangedEventHandler CurveColorChanged
        {
            add { WeakMulticastDelegate<CurveColorChangedEventHandler>.Add(ref _CurveColorChanged, value); }
            remove { WeakMulticastDelegate<CurveColorChangedEventHandler>.Remove(ref _CurveColorChanged, value); }
        }

        public void OnMouseDown()
        {
            // Forwards a mouse press on this curve to subscribers, with this capture as sender;
            // while the field is null nothing happens. The hover, enter and leave methods work the
            // same way.
            _MouseDownEvent?.Invoke.Invoke(this, EventArgs.Empty);
        }

        public void OnMouseHover()
        {
            _MouseHoverEvent?.Invoke.Invoke(this, EventArgs.Empty);
        }

        public void OnMouseEnter()
        {
            _MouseEnterEvent?.Invoke.Invoke(this, EventArgs.Empty);
        }

        public void OnMouseLeave()
        {
            _MouseLeaveEvent?.Invoke.Invoke(this, EventArgs.Empty);
        }

        public void AddYDataPoints(RealTimeCaptureYDataPoints YDataPoints)
        {
            // A null set, or one without average points, is ignored rather than rejected.
            if (YDataPoints == null || YDataPoints.YAveragePoints == null)
            {
                return;
            }

            // The new average curve must match the X axis length when an axis is set; for example,
            // with 128 X values a 127-point curve throws ArgumentException and leaves the list
            // unchanged.
            if(_XDataPoints != null && YDataPoints.YAveragePoints != null && _XDataPoints.Length != YDataPoints.YAveragePoints.Length)
            {
                throw new ArgumentException("Count of data points not equal to existing X data points count", "YDataPoints");
            }

            // The curve must also match the first stored curve, so with no X axis the first curve
            // added fixes the length for the rest. Minimum and maximum arrays are not compared.
            if (_YDataPointsList.Any() && _YDataPointsList[0] != null && _YDataPointsList[0].YAveragePoints != null
                && _YDataPointsList[0].YAveragePoints.Length != YDataPoints.YAveragePoints.Length)
            {
                throw new ArgumentException("Count of data points not equal to existing Y data points count", "YDataPoints");
            }

            _YDataPointsList.Add(YDataPoints);
        }

        public RealTimeCaptureYDataPoints GetYDataPoints(Int32 index)
        {
            // Only the upper bound is checked here; a negative index reaches the list indexer,
            // which throws ArgumentOutOfRangeException itself.
            if (index >= _YDataPointsList.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "must be < " + _YDataPointsList.Count.ToString(CultureInfo.InvariantCulture));
            }

            return _YDataPointsList[index];
        }

        #region Xml Serialization

        /// <summary>
        /// Constructor which inflates the RealTimeCaptureData from xml (4.0 version which stores points in a more efficient way)
        /// </summary>
        /// <param name="reader"></param>
        internal RealTimeCaptureData(XmlReader reader)
        {
            //Defaults
            _YDataPointsList = new List<RealTimeCaptureYDataPoints>();

            // ReadXml needs the reader on the CaptureData start tag and leaves it just past the
            // matching end tag; the list must exist first because ReadEndXmlElement adds to it.
            ReadXml(reader); //thankfully handled  by helpers below.. 
        }

        /// <summary>
        /// Deserializes a RealTimeCaptureData point from XML.
        /// </summary>
        /// <param name="reader"></param>
        public void ReadXml(XmlReader reader)
        {
            // We should be on the start tag....
            if (reader.Name != TAGNAME_CAPTURE_DATA)
            {
                // The caller must position the reader on the CaptureData start element before
                // calling.
                throw new SerializationException("This object cannot be deserialized from the XML provided.");
            }

            // readNext is set after ReadInnerXml has already moved the reader past an element's
            // end tag onto the next node, so the Read at the top of the loop is skipped and that
            // node is not lost.
            Boolean readNext = false;
            while (!reader.EOF)
            {
                if (!readNext)
                {
                    reader.Read();
                }

                readNext = false;

                // Exit checks...
                if (reader.Name == TAGNAME_CAPTURE_DATA && reader.NodeType == XmlNodeType.EndElement)
                {
                    // We've reached the end of the node we care about, so bail...
                    reader.Read(); // Move us on from the end element event
                    return;
                }

                // End tags arrive here only when nothing consumed them: the YPoints and YPointList
                // end tags, and any end tag that directly follows a point array.
                if (reader.NodeType == XmlNodeType.EndElement)
                {
                    ReadEndXmlElement(reader.Name);
                }
                else if (reader.NodeType == XmlNodeType.Element) // Element - Do the actual parsing here...
                {
                    // Read regular xml element
                    if (ReadXmlElement(reader))
                    {
                        // Value elements were read with ReadString, which stops on their end tag,
                        // so the next Read steps past it. YPoints is matched but not consumed, so
                        // the next Read enters its children. Tags matching neither helper, such as
                        // CaptureData and YPointList, are passed over by the next Read.
                        continue;
                    }

                    // Read points element
                    if (ReadXmlElementContent(reader))
                    {
                        // For example, after the last YMaximumPoints_4_0 element the reader sits
                        // on the YPoints end tag; if the Read were not skipped, that tag would be
                        // passed over and the curve set never added.
                        readNext = true;
                    }
                }
            }

            // Drops a partly filled buffer when the input ends before the closing CaptureData tag.
            if (_DeserializedYPoints != null)
            {
                _DeserializedYPoints.Clear();
                _DeserializedYPoints = null;
            }
        }

        public void WriteXml(XmlWriter writer)
        {
            // Writes one CaptureData element whose children ReadXmlElement and
            // ReadXmlElementContent read back; numbers, dates and booleans use the invariant
            // culture and enums are written by name, so parsing does not depend on the machine's
            // locale.
            writer.WriteStartElement(TAGNAME_CAPTURE_DATA);

            WriteElement(writer, TAGNAME_ID, _ID.ToString());
            // The invariant general date format keeps whole seconds, so fractions of a second and
            // the DateTime kind do not survive a round trip.
            WriteElement(writer, TAGNAME_TIMESTAMP, _TimeStamp.ToString(CultureInfo.InvariantCulture));
            // 4.x had an unnecessary conversion from win32 to argb (although that process was reversible). Since we don't care about backward 
            // compatability with 4.x to be able to read and display the captures, we can compromise here to maintain compatablity between 5.x and 6.x
            WriteElement(writer, TAGNAME_COLOR, ColorTranslator.ToWin32(_CurveColor).ToString(CultureInfo.InvariantCulture)); 
            WriteElement(writer, TAGNAME_LABEL, _Label);
            WriteElement(writer, TAGNAME_VISIBLE, _Visible.ToString(CultureInfo.InvariantCulture));
            // Enums are stored by member name and read back with case-sensitive Enum.Parse, so
            // renaming a member makes saved captures unreadable.
            WriteElement(writer, TAGNAME_DATATYPE, _CurrentRealTimeDataType.ToString());
            WriteElement(writer, TAGNAME_CAPTURETYPE, _CaptureType.ToString());
            WriteElement(writer, TAGNAME_AVERAGEINPUTLEVELINDBSPL, _AverageInputLevelInDbSpl.ToString(CultureInfo.InvariantCulture));

            // X points are written only when set, so a capture without an X axis reads back with
            // it null.
            if (_XDataPoints != null)
            {
                WritePointsAsElement_4_0(writer, TAGNAME_XPOINTS_4_0, _XDataPoints);
            }

            // YPointList is written even when empty; each curve set becomes one YPoints element
            // holding the average curve and whichever of minimum and maximum are non-null.
            writer.WriteStartElement(TAGNAME_YPOINTLIST);
            foreach (RealTimeCaptureYDataPoints points in _YDataPointsList)
            {
                writer.WriteStartElement(TAGNAME_YPOINTS);

                WritePointsAsElement_4_0(writer, TAGNAME_YAVERAGEPOINTS_4_0, points.YAveragePoints);

                if (points.YMinimumPoints != null)
                {
                    WritePointsAsElement_4_0(writer, TAGNAME_YMINIMUMPOINTS_4_0, points.YMinimumPoints);
                }

                if (points.YMaximumPoints != null)
                {
                    WritePointsAsElement_4_0(writer, TAGNAME_YMAXIMUMPOINTS_4_0, points.YMaximumPoints);
                }

                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a text-only child element; WriteValue escapes the text, unlike the raw point text
        /// written elsewhere.
        /// </summary>
        private void WriteElement(XmlWriter writer, String name, String value)
        {
            writer.WriteStartElement(name);
            writer.WriteValue(value);
            writer.WriteEndElement();
        }

        [Obsolete("This is the old way of writing points.  It is too verbose; don't use it")]
        private void WritePointsAsElement(XmlWriter writer, String name, Double[] points)
        {
            writer.WriteStartElement(name);

            // XmlSerializer writes the array into a separate string writer with no XML
            // declaration, and that markup is inserted raw into the named element, where
            // ReadPoints later parses it from ReadInnerXml.
            XmlSerializer serializer = new XmlSerializer(typeof(double[]));
            StringWriter innerWriter = new StringWriter(CultureInfo.InvariantCulture);
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            XmlWriter xmlWriter = XmlWriter.Create(innerWriter, settings);

            serializer.Serialize(xmlWriter, points);

            writer.WriteRaw(innerWriter.ToString());

            xmlWriter.Close();
            innerWriter.Close();

            writer.WriteEndElement();
        }

        private Double[] ReadPoints(String pointsAsXml)
        {
            // Parses the XmlSerializer form of a double array found inside the non-suffixed
            // XPoints and Y curve tags; the as cast yields null instead of throwing when the
            // result is not a double array.
            XmlSerializer serializer = new XmlSerializer(typeof(Double[]));
            StringReader reader = new StringReader(pointsAsXml);
            
            Double[] readPoints = serializer.Deserialize(reader) as Double[];
            return readPoints;
        }

        private void WritePointsAsElement_4_0(XmlWriter writer, String name, Double[] points)
        {
            writer.WriteStartElement(name);

            // Joins the values with commas, each rounded to at most one decimal by the 0.# format;
            // for example 125.0, 250.26 and -3.04 are written as 125,250.3,-3, so finer precision
            // is lost on save.
            StringBuilder pointsText = new StringBuilder();
            Boolean firstPoint = true;
            foreach (Double point in points)
            {
                if (!firstPoint)
                {
                    pointsText.Append(",");
                }

                pointsText.Append(point.ToString("0.#", CultureInfo.InvariantCulture));
                firstPoint = false;
            }

            // The number text holds no markup characters, so it is written raw without escaping.
            writer.WriteRaw(pointsText.ToString());
            writer.WriteEndElement();
        }

        private Double[] ReadPoints_4_0(String pointsAsXml)
        {
            // The text must hold at least one number: an empty element splits into one empty
            // token, and Double.Parse throws FormatException on it, as it does on any token that
            // is not an invariant-culture number.
            String[] splitPoints = pointsAsXml.Split(',');
            List<Double> readPoints = new List<double>();
            foreach (String point in splitPoints)
            {
                readPoints.Add(Double.Parse(point, CultureInfo.InvariantCulture));
            }

            return readPoints.ToArray();
        }

        #region Xml Read Helper

        /// <summary>
        /// Handles elements whose content is one text value and reads it with ReadString; it
        /// returns false for anything else so ReadXml can try the point tags next.
        /// </summary>
        private Boolean ReadXmlElement(XmlReader reader)
        {
            switch (reader.Name)
            {
                case TAGNAME_ID:
                    // new Guid accepts the default form written by Guid.ToString and throws
                    // FormatException on malformed text.
                    _ID = new Guid(reader.ReadString());
                    return true;

                case TAGNAME_TIMESTAMP:
                    _TimeStamp = Convert.ToDateTime(reader.ReadString(), CultureInfo.InvariantCulture);
                    return true;

                case TAGNAME_COLOR:
                    // FromWin32 rebuilds the colour from an integer holding only red, green and
                    // blue; for example, pure red is stored as 255 and comes back fully opaque, so
                    // the original alpha is not kept.
                    _CurveColor = ColorTranslator.FromWin32(Convert.ToInt32(reader.ReadString(), CultureInfo.InvariantCulture));
                    return true;

                case TAGNAME_LABEL:
                    _Label = reader.ReadString();
                    return true;

                case TAGNAME_VISIBLE:
                    // Convert.ToBoolean matches True and False case-insensitively, which is the
                    // form Boolean.ToString writes.
                    _Visible = Convert.ToBoolean(reader.ReadString(), CultureInfo.InvariantCulture);
                    return true;

                case TAGNAME_DATATYPE:
                    _CurrentRealTimeDataType = (RealTimeDataType)Enum.Parse(typeof(RealTimeDataType), reader.ReadString());
                    return true;

                case TAGNAME_CAPTURETYPE:
                    _CaptureType = (CaptureType)Enum.Parse(typeof(CaptureType), reader.ReadString());
                    return true;

                case TAGNAME_AVERAGEINPUTLEVELINDBSPL:
                    _AverageInputLevelInDbSpl = Convert.ToDouble(reader.ReadString(), CultureInfo.InvariantCulture);
                    return true;

                // A YPoints start creates or empties the buffer without consuming the element, so
                // the following Reads visit the arrays inside it.
                case TAGNAME_YPOINTS:
                    if (_DeserializedYPoints == null)
                    {
                        _DeserializedYPoints = new Dictionary<string, double[]>();
                    }

                    _DeserializedYPoints.Clear();

                    return true;
            }

            return false;
        }

        /// <summary>
        /// Reads an element holding a points array with ReadInnerXml, which consumes the whole
        /// element and leaves the reader on the next node; returning true tells ReadXml to skip its
        /// next Read.
        /// </summary>
        private Boolean ReadXmlElementContent(XmlReader reader)
        {
            switch (reader.Name)
            {
                case TAGNAME_XPOINTS:
                    _XDataPoints = ReadPoints(reader.ReadInnerXml());
                    return true;

                case TAGNAME_YAVERAGEPOINTS:
                    // Y arrays must sit inside a YPoints element, because the buffer is non-null
                    // only between its start and end tags. Dictionary.Add also throws
                    // ArgumentException if the same curve appears twice in one YPoints.
                    _DeserializedYPoints.Add(TAGNAME_YAVERAGEPOINTS, ReadPoints(reader.ReadInnerXml()));
                    return true;

                case TAGNAME_YMINIMUMPOINTS:
                    _DeserializedYPoints.Add(TAGNAME_YMINIMUMPOINTS, ReadPoints(reader.ReadInnerXml()));
                    return true;

                case TAGNAME_YMAXIMUMPOINTS:
                    _DeserializedYPoints.Add(TAGNAME_YMAXIMUMPOINTS, ReadPoints(reader.ReadInnerXml()));
                    return true;

                case TAGNAME_XPOINTS_4_0:
                    _XDataPoints = ReadPoints_4_0(reader.ReadInnerXml());
                    return true;

                // The _4_0 tags store under the same keys as the XmlSerializer tags, so
                // ReadEndXmlElement treats both forms alike.
                case TAGNAME_YAVERAGEPOINTS_4_0:
                    _DeserializedYPoints.Add(TAGNAME_YAVERAGEPOINTS, ReadPoints_4_0(reader.ReadInnerXml()));
                    return true;

                case TAGNAME_YMINIMUMPOINTS_4_0:
                    _DeserializedYPoints.Add(TAGNAME_YMINIMUMPOINTS, ReadPoints_4_0(reader.ReadInnerXml()));
                    return true;

                case TAGNAME_YMAXIMUMPOINTS_4_0:
                    _DeserializedYPoints.Add(TAGNAME_YMAXIMUMPOINTS, ReadPoints_4_0(reader.ReadInnerXml()));
                    return true;
            }

            return false;
        }

        private void ReadEndXmlElement(String elementName)
        {
            // Only the YPoints end tag is acted on; the null check ignores an end tag that has no
            // matching start.
            if (elementName == TAGNAME_YPOINTS && _DeserializedYPoints != null)
            {
                // A single entry is taken to be the average curve; if that entry is a minimum or
                // maximum curve, the lookup throws KeyNotFoundException.
                if (_DeserializedYPoints.Count == 1)
                {
                    // Just Average Curves present - worry-free
                    RealTimeCaptureYDataPoints points = new RealTimeCaptureYDataPoints(_DeserializedYPoints[TAGNAME_YAVERAGEPOINTS]);
                    // Sets built here go straight into the list without the length checks in
                    // AddYDataPoints.
                    _YDataPointsList.Add(points);
                }
                else if (_DeserializedYPoints.Count == 3)
                {
                    // Average, Min, and Max Curves present - worry-free
                    RealTimeCaptureYDataPoints points = new RealTimeCaptureYDataPoints(_DeserializedYPoints[TAGNAME_YAVERAGEPOINTS], _DeserializedYPoints[TAGNAME_YMINIMUMPOINTS], _DeserializedYPoints[TAGNAME_YMAXIMUMPOINTS]);
                    _YDataPointsList.Add(points);
                }

                // Any other count, such as zero or two arrays, adds no curve set; in each case the
                // buffer is released so the next YPoints start creates a new one.
                _DeserializedYPoints.Clear();
                _DeserializedYPoints = null;
            }
        }

        /// <summary>
        /// Returns the buffered array for a key, or null when that curve was not read; the buffer
        /// must be non-null when this is called.
        /// </summary>
        private Double[] GetDeserializedYPoints(String type)
        {
            if (!_DeserializedYPoints.ContainsKey(type))
            {
                return null;
            }

            return _DeserializedYPoints[type];
        }

        #endregion Xml Read Helper

        #region TAGS

        /// <summary>
        /// Element names shared by WriteXml and the read helpers, several of which also serve as
        /// SerializationInfo keys; changing a value stops data written under the previous name from
        /// being read.
        /// </summary>
        private const String TAGNAME_CAPTURE_DATA = "CaptureData";
        private const String TAGNAME_ID = "ID";
        private const String TAGNAME_TIMESTAMP = "TimeStamp";
        private const String TAGNAME_COLOR = "Color";
        private const String TAGNAME_LABEL = "Label";
        private const String TAGNAME_VISIBLE = "Visible";
        private const String TAGNAME_DATATYPE = "CurrentRealTimeDataType";
        private const String TAGNAME_CAPTURETYPE = "CaptureType";
        private const String TAGNAME_AVERAGEINPUTLEVELINDBSPL = "AverageInputLevelInDbSpl";

        /// <summary>
        /// XPoints and the three Y curve tags below hold XmlSerializer markup and are still read
        /// from XML, while WriteXml writes the comma-separated _4_0 tags; YPoints itself only wraps
        /// one curve set.
        /// </summary>
        private const String TAGNAME_XPOINTS = "XPoints";

        private const String TAGNAME_YPOINTLIST = "YPointList";
        private const String TAGNAME_YPOINTS = "YPoints";
        private const String TAGNAME_YAVERAGEPOINTS = "YAveragePoints";
        private const String TAGNAME_YMINIMUMPOINTS = "YMinimumPoints";
        private const String TAGNAME_YMAXIMUMPOINTS = "YMaximumPoints";

        private const String TAGNAME_XPOINTS_4_0 = "XPoints_4_0";
        private const String TAGNAME_YAVERAGEPOINTS_4_0 = "YAveragePoints_4_0";
        private const String TAGNAME_YMINIMUMPOINTS_4_0 = "YMinimumPoints_4_0";
        private const String TAGNAME_YMAXIMUMPOINTS_4_0 = "YMaximumPoints_4_0";

        #endregion TAGS

        #endregion Xml Serialization

        #region Properties

        #region CurrentRealTimeDataType

        /// <summary>
        /// CurrentRealTimeDataType property.
        /// </summary>
        public RealTimeDataType CurrentRealTimeDataType
        {
            get
            {
                return _CurrentRealTimeDataType;
            }
        }

        #endregion CurrentRealTimeDataType

        #region ID

        /// <summary>
        /// ID property.
        /// </summary>
        public Guid ID
        {
            get
            {
                return _ID;
            }
        }

        #endregion ID

        #region TimeStamp

        /// <summary>
        /// TimeStamp property.
        /// </summary>
        public System.DateTime TimeStamp
        {
            get
            {
                return _TimeStamp;
            }
        }

        #endregion TimeStamp

        #region CurveColor

        /// <summary>
        /// CurveColor property.
        /// </summary>
        public Color CurveColor
        {
            get
            {
                return _CurveColor;
            }
            set
            {
                // The event fires only on an actual change and after the field is updated, so
                // handlers that read CurveColor see the new value; Label, Visible and Highlighted
                // follow the same pattern.
                if (_CurveColor != value)
                {
                    _CurveColor = value;

                    if (_CurveColorChanged != null)
                    {
                        _CurveColorChanged.Invoke(this, new CurveColorChangedEventArgs(_CurveColor));
                    }
                }
            }
        }

        #endregion CurveColor

        #region XDataPoints

        /// <summary>
        /// XDataPoints property.
        /// </summary>
        public double[] XDataPoints
        {
            get
            {
                return _XDataPoints;
            }
            set
            {
                // A new X axis must match the first curve set's average length, for example 64
                // points when the curves hold 64; with no curves yet, any length is accepted and
                // becomes the length AddYDataPoints checks.
                if (_YDataPointsList.Count > 0 && (_YDataPointsList[0].YAveragePoints.Length != value.Length))
                {
                    throw new ArgumentException("Count of data points not equal to existing Y data points count", "XDataPoints");
                }

                _XDataPoints = value;
            }
        }

        #endregion XDataPoints

        #region YDataPoints

        public int YDataPointCount
        {
            get
            {
                return _YDataPointsList.Count;
            }
        }

        #endregion YDataPoints

        #region AverageInputLevelInDbSpl

        /// <summary>
        /// AverageInputLevelInDbSpl property.
        /// </summary>
        public double AverageInputLevelInDbSpl
        {
            get
            {
                return _AverageInputLevelInDbSpl;
            }
            internal set
            {
                _AverageInputLevelInDbSpl = value;
            }
        }

        #endregion AverageInputLevelInDbSpl

        /// <summary>
        /// StatisticalAverageInputLevelInDbSpl property.
        /// </summary>
        public double StatisticalAverageInputLevelInDbSpl
        {
            get
            {
                return _StatisticalAverageInputLevelInDbSpl;
            }
            internal set
            {
                _StatisticalAverageInputLevelInDbSpl = value;
            }
        }

        #region Label

        /// <summary>
        /// Label property.
        /// </summary>
        public String Label
        {
            get
            {
                return _Label;
            }
            set
            {
                // String inequality is ordinal, so a change of case alone raises the event, and
                // going from null to empty counts as a change.
                if (_Label != value)
                {
                    _Label = value;

                    if (_CaptureLabelChanged != null)
                    {
                        _CaptureLabelChanged.Invoke(this, new CaptureLabelChangedEventArgs(_Label));
                    }
                }
            }
        }

        #endregion Label

        #region Visible

        public Boolean Visible
        {
            get 
            {
                return _Visible;
            }
            set
            {
                if (_Visible != value)
                {
                    _Visible = value;

                    if (_CaptureVisibilityChanged != null)
                    {
                        _CaptureVisibilityChanged.Invoke(this, new CaptureVisibilityChangedEventArgs(_Visible));
                    }
                }
            }
        }

        #endregion Visible

        #region Highlighted

        public Boolean Highlighted
        {
            get
            {
                return _Highlighted;
            }
            set
            {
                // Highlighted is kept only in memory; neither serializer writes it, so a reloaded
                // capture starts unhighlighted.
                if (_Highlighted != value)
                {
                    _Highlighted = value;

                    if (_CaptureHighlightedChanged != null)
                    {
                        _CaptureHighlightedChanged.Invoke(this, new CaptureHighlightedChangedEventArgs(_Highlighted));
                    }
                }
            }
        }

        #endregion Highlighted

        #region CaptureType

        /// <summary>
        /// CurrentCaptureType property.
        /// </summary>
        public CaptureType CaptureType
        {
            get
            {
                return _CaptureType;
            }
        }

        #endregion CaptureType

        #endregion Properties
    }
}
