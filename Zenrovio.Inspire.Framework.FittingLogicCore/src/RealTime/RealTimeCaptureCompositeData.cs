/*
 * Presents a right-ear and a left-ear capture as one object, where either side may be missing but
 * not both. Construction checks that two sides agree on ID, timestamp, label, visibility and
 * highlight, then subscribes to both sides' events. Setters write the same value to every side
 * present, and getters read the right side when it exists, otherwise the left. Changes reported by
 * a side are passed on to this object's own weak events only while the sides agree again. Mouse
 * events are re-raised tagged with the side they came from. The pair can be saved through
 * ISerializable or through a CompositeData XML element, and both load paths end in the same
 * validation and subscription step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using System.Xml;
using Zenrovio.Framework;
using Zenrovio.Framework.Xml;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore.Extensions;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.RealTime
{
    [Serializable]
    public class RealTimeCaptureCompositeData : ISerializable, IXmlTextSerializable, INotifyPropertyChanged
    {
        #region Member Variables
        /// <summary>
        /// Either field may be null. After any constructor that calls
        /// CompleteConstructionWithMemberData succeeds, at least one is set. RemoveSide can clear
        /// one of them later.
        /// </summary>
        RealTimeCaptureData _RightData;
        RealTimeCaptureData _LeftData;

        #region Events

        /// <summary>
        /// Backing stores for the custom events below. Each stays null until its first handler is
        /// added, which is why every raise checks for null first.
        /// </summary>
        private WeakMulticastDelegate<CaptureVisibilityChangedEventHandler> _CaptureVisibilityChanged;

        private WeakMulticastDelegate<CaptureLabelChangedEventHandler> _CaptureLabelChanged;

        private WeakMulticastDelegate<EventHandler<CurveColorChangedEventArgs>> _CurveColorChanged;

        private WeakMulticastDelegate<GraphicMouseEventHandler> _MouseDownEvent;

        private WeakMulticastDelegate<GraphicMouseEventHandler> _MouseHoverEvent;

        #endregion
        #endregion

        #region Constructors
        private RealTimeCaptureCompositeData()
        {}

        /// <summary>
        /// Both sides are optional, but passing two nulls makes CompleteConstructionWithMemberData
        /// throw ArgumentException.
        /// </summary>
        public RealTimeCaptureCompositeData(RealTimeCaptureData rightData, RealTimeCaptureData leftData)
        {
            _RightData = rightData;
            _LeftData = leftData;

            CompleteConstructionWithMemberData();
        }

        /// <summary>
        /// Reads the keys written by GetObjectData. GetObjectData always writes both keys, even for
        /// a missing side, so GetValue finds them and yields null for a side that was absent.
        /// </summary>
        private RealTimeCaptureCompositeData(SerializationInfo info, StreamingContext c)
        {
            _RightData = (RealTimeCaptureData)info.GetValue("rightData", typeof(RealTimeCaptureData));
            _LeftData = (RealTimeCaptureData)info.GetValue("leftData", typeof(RealTimeCaptureData));

            CompleteConstructionWithMemberData();
        }

        /// <summary>
        /// ReadXml fills the side fields first, because the validation and subscription that follow
        /// read them.
        /// </summary>
        internal RealTimeCaptureCompositeData(XmlReader reader)
        {
            ReadXml(reader);

            CompleteConstructionWithMemberData();
        }

        /// <summary>
        /// This method should be called after _RightData and _LeftData is set. It cannot be called more than once.
        /// </summary>
        private void CompleteConstructionWithMemberData()
        {
            // Exact comparisons: a binaural pair whose labels differ, even in case, is rejected,
            // and so is one whose timestamps differ by a single tick.
            if ( (_RightData == null) && (_LeftData == null))
            {
                throw new ArgumentException("At least one RealTimeCaptureData object is required");
            }

            if (_RightData != null && _LeftData != null)
            {
                if (_RightData.ID != _LeftData.ID)
                {
                   throw new ArgumentException("The ID from both RealTimeCaptureData objects must match");
                }

                if (_RightData.TimeStamp != _LeftData.TimeStamp)
                {
                    throw new ArgumentException("The TimeStamp from both RealTimeCaptureData objects must match");
                }

                if (_RightData.Label != _LeftData.Label)
                {
                    throw new ArgumentException("The label from both RealTimeCaptureData objects must match");
                }

                if (_RightData.Visible != _LeftData.Visible)
                {
                    throw new ArgumentException("The visibility from both RealTimeCaptureData objects must match");
                }

                if (_RightData.Highlighted != _LeftData.Highlighted)
                {
                    throw new ArgumentException("The highlighted value from both RealTimeCaptureData objects must match");
                }
            }

            // Both sides share the label, visibility, colour and highlight handlers, but each side
            // gets its own mouse handlers, so the re-raised mouse event can say which side it came
            // from.
            if (_RightData != null)
            {
                _RightData.CaptureLabelChanged += new RealTimeCaptureData.CaptureLabelChangedEventHandler(RealTimeCaptureData_CaptureLabelChanged);
                _RightData.CaptureVisibilityChanged += new RealTimeCaptureData.CaptureVisibilityChangedEventHandler(RealTimeCaptureData_CaptureVisibilityChanged);
                _RightData.CurveColorChanged += new RealTimeCaptureData.CurveColorChangedEventHandler(RealTimeCaptureData_CurveColorChanged);
                _RightData.MouseDownEvent += new EventHandler(RealTimeCaptureData_RightMouseDownEvent);
                _RightData.MouseHoverEvent += new EventHandler(RealTimeCaptureData_RightMouseHoverEvent);
                _RightData.CaptureHighlightedChanged += new EventHandler<CaptureHighlightedChangedEventArgs>(RealTimeCaptureData_CaptureHighlightedChanged);
            }

            if (_LeftData != null)
            {
                _LeftData.CaptureLabelChanged += new RealTimeCaptureData.CaptureLabelChangedEventHandler(RealTimeCaptureData_CaptureLabelChanged);
                _LeftData.CaptureVisibilityChanged += new RealTimeCaptureData.CaptureVisibilityChangedEventHandler(RealTimeCaptureData_CaptureVisibilityChanged);
                _LeftData.CurveColorChanged += new RealTimeCaptureData.CurveColorChangedEventHandler(RealTimeCaptureData_CurveColorChanged);
                _LeftData.MouseDownEvent += new EventHandler(RealTimeCaptureData_LeftMouseDownEvent);
                _LeftData.MouseHoverEvent += new EventHandler(RealTimeCaptureData_LeftMouseHoverEvent);
                _LeftData.CaptureHighlightedChanged += new EventHandler<CaptureHighlightedChangedEventArgs>(RealTimeCaptureData_CaptureHighlightedChanged);
            }
        }
        #endregion Constructors

        #region Public Events
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// With no subscribers the delegate is null, so the check avoids a NullReferenceException.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public delegate void CaptureLabelChangedEventHandler(System.Object sender, CaptureLabelChangedEventArgs e);

        /// <summary>
        /// The add and remove accessors pass the backing field by ref, so WeakMulticastDelegate's
        /// Add and Remove can create or replace the stored field.
        /// </summary>
        [WeakEvent("_CaptureLabelChanged")]
        public event CaptureLabelChangedEventHandler CaptureLabelChanged
        {
            add
            {
                WeakMulticastDelegate<CaptureLabelChangedEventHandler>.Add(ref _CaptureLabelChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<CaptureLabelChangedEventHandler>.Remove(ref _CaptureLabelChanged, value);
            }
        }

        public delegate void CaptureVisibilityChangedEventHandler(object sender, CaptureVisibilityChangedEventArgs e);

        [WeakEvent("_CaptureVisibilityChanged")]
        public event CaptureVisibilityChangedEventHandler CaptureVisibilityChanged
        {
            add
            {
                WeakMulticastDelegate<CaptureVisibilityChangedEventHandler>.Add(ref _CaptureVisibilityChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<CaptureVisibilityChangedEventHandler>.Remove(ref _CaptureVisibilityChanged, value);
            }
        }

        [WeakEvent("_CurveColorChanged")]
        public event EventHandler<CurveColorChangedEventArgs> CurveColorChanged
        {
            add
            {
                WeakMulticastDelegate<EventHandler<CurveColorChangedEventArgs>>.Add(ref _CurveColorChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler<CurveColorChangedEventArgs>>.Remove(ref _CurveColorChanged, value);
            }
        }

        #region Mouse Events
        public delegate void GraphicMouseEventHandler(object sender, GraphicMouseEventArgs e);

        [WeakEvent("_MouseDownEvent")]
        public event GraphicMouseEventHandler MouseDownEvent
        {
            add
            {
                WeakMulticastDelegate<GraphicMouseEventHandler>.Add(ref _MouseDownEvent, value);
            }
            remove
            {
                WeakMulticastDelegate<GraphicMouseEventHandler>.Remove(ref _MouseDownEvent, value);
            }
        }

        [WeakEvent("_MouseHoverEvent")]
        public event GraphicMouseEventHandler MouseHoverEvent
        {
            add
            {
                WeakMulticastDelegate<GraphicMouseEventHandler>.Add(ref _MouseHoverEvent, value);
            }
            remove
            {
                WeakMulticastDelegate<GraphicMouseEventHandler>.Remove(ref _MouseHoverEvent, value);
            }
        }

        /// <summary>
        /// This is not pretty, but it prevents the addition of having a event listener for all of this object's children.
        /// </summary>
        public void FireMouseHoverEvent(object sender, GraphicMouseEventArgs args)
        {
            // Raises hover with the caller's own sender and arguments. Unlike the side handlers
            // below, it does not substitute this object or a side.
            if (_MouseHoverEvent != null)
            {
                _MouseHoverEvent.Invoke(sender, args);
            }
        }
        #endregion Mouse Events
        #endregion Public Events

        #region Private Methods
        /// <summary>
        /// The change is only passed on once both sides agree. Suppose the sides raise this event
        /// as their Label is set. The Label setter writes right first, and at that moment left
        /// still differs, so nothing is raised. Left is written next, the sides match, and
        /// subscribers hear one event.
        /// </summary>
        private void RealTimeCaptureData_CaptureLabelChanged(object sender, CaptureLabelChangedEventArgs e)
        {
            if (DoLabelsMatch())
            {
                if (_CaptureLabelChanged != null)
                {
                    _CaptureLabelChanged.Invoke(this, e);
                }
            }
        }

        /// <summary>
        /// Uses the same agreement rule as the label handler, so setting CurveVisible on a binaural
        /// pair yields one forwarded change, not two.
        /// </summary>
        private void RealTimeCaptureData_CaptureVisibilityChanged(object sender, CaptureVisibilityChangedEventArgs e)
        {
            if (DoVisibitiesMatch())
            {
                if (_CaptureVisibilityChanged != null)
                {
                    _CaptureVisibilityChanged.Invoke(this, e);
                }
            }
        }

        /// <summary>
        /// Only forwarded while both sides' CurveColor values are equal, or when just one side
        /// exists.
        /// </summary>
        private void RealTimeCaptureData_CurveColorChanged(object sender, CurveColorChangedEventArgs e)
        {
            if (DoCurveColorsMatch())
            {
                if (_CurveColorChanged != null)
                {
                    _CurveColorChanged.Invoke(this, e);
                }
            }
        }

        /// <summary>
        /// The side's own event carries plain EventArgs. This handler re-raises it with this
        /// composite as sender and the side fixed by which handler was subscribed.
        /// </summary>
        void RealTimeCaptureData_LeftMouseHoverEvent(object sender, EventArgs e)
        {
            if (_MouseHoverEvent != null)
            {
                _MouseHoverEvent.Invoke(this, new GraphicMouseEventArgs(Side.Left));
            }
        }

        void RealTimeCaptureData_RightMouseHoverEvent(object sender, EventArgs e)
        {
            if (_MouseHoverEvent != null)
            {
                _MouseHoverEvent.Invoke(this, new GraphicMouseEventArgs(Side.Right));
            }
        }

        void RealTimeCaptureData_LeftMouseDownEvent(object sender, EventArgs e)
        {
            if (_MouseDownEvent != null)
            {
                _MouseDownEvent.Invoke(this, new GraphicMouseEventArgs(Side.Left));
            }
        }

        void RealTimeCaptureData_RightMouseDownEvent(object sender, EventArgs e)
        {
            if (_MouseDownEvent != null)
            {
                _MouseDownEvent.Invoke(this, new GraphicMouseEventArgs(Side.Right));
            }
        }
        #endregion Private Methods

        #region Public Properties

        /// <summary>
        /// The ID and TimeStamp getters read whichever side GetDataToAccess picks. Construction
        /// made the two sides equal on these, so the choice does not change the value.
        /// </summary>
        public Guid ID
        {
            get
            {
                return GetDataToAccess().ID;
            }
        }

        public DateTime TimeStamp
        {
            get
            {
                return GetDataToAccess().TimeStamp;
            }
        }

        /// <summary>
        /// Writes the colour to each side present, then raises PropertyChanged once after all sides
        /// hold the new value.
        /// </summary>
        public Color CurveColor
        {
            set
            {
                if( _RightData != null)
                {
                    _RightData.CurveColor = value;
                }
                if( _LeftData != null)
                {
                    _LeftData.CurveColor = value;
                }
                OnPropertyChanged("CurveColor");
            }
            
            get
            {
                return GetDataToAccess().CurveColor;
            }
        }

        /// <summary>
        /// Reading prefers the right side. Writing sets every side present and then raises
        /// PropertyChanged("Label").
        /// </summary>
        public String Label
        {
            get
            {
                return GetDataToAccess().Label;
            }

            set
            {                
                if( _RightData != null)
                {
                    _RightData.Label = value;
                }
                if( _LeftData != null)
                {
                    _LeftData.Label = value;
                }
                OnPropertyChanged("Label");
            }
        }

        /// <summary>
        /// This field will be used as the default name when performing a report. It includes side information as well as
        /// information about the data type of the data being used.
        /// </summary>
        public String ReportLabel
        {
            get
            {
                // For example, Label "Capture 1" gives "Capture 1 - " followed by the mapped text
                // for the data type of the side GetDataToAccess picks.
                return this.Label + " - " + EnumToCatStringMapper.GetCatString(this.GetDataToAccess().CurrentRealTimeDataType);
            }
        }

        /// <summary>
        /// The value is pushed to each side, and PropertyChanged("CurveVisible") is raised after
        /// both are set.
        /// </summary>
        public Boolean CurveVisible
        {
            set
            {
                if (_RightData != null)
                {
                    _RightData.Visible = value;
                }
                if (_LeftData != null)
                {
                    _LeftData.Visible = value;
                }
                OnPropertyChanged("CurveVisible");
            }

            get
            {
                return GetDataToAccess().Visible;
            }
        }

        /// <summary>
        /// The setter writes each side but raises no PropertyChanged here. Side-to-side syncing is
        /// done by RealTimeCaptureData_CaptureHighlightedChanged.
        /// </summary>
        public Boolean CurveHighlighted
        {
            set
            {
                if (_RightData != null)
                {
                    _RightData.Highlighted = value;
                }

                if( _LeftData != null)
                {
                    _LeftData.Highlighted = value;
                }
            }

            get
            {
                return GetDataToAccess().Highlighted;
            }
        }

        public CaptureType CaptureType
        {
            get
            {
                return GetDataToAccess().CaptureType;
            }
        }

        /// <summary>
        /// Both sides set gives Binaural, only right gives Right, only left gives Left. None is
        /// returned only when neither side is set.
        /// </summary>
        public Side CaptureSide
        {
            get
            {
                Side side = Side.None;
                if (_RightData != null)
                {
                    if (_LeftData != null)
                    {
                        side = Side.Binaural;
                    }
                    else
                    {
                        side = Side.Right;
                    }
                }
                else if (_LeftData != null)
                {
                    side = Side.Left;
                }

                return side;
            }
        }

        public RealTimeCaptureData RightData
        {
            get
            {
                return _RightData;
            }
        }

        public RealTimeCaptureData LeftData
        {
            get
            {
                return _LeftData;
            }
        }

        /// <summary>
        /// Will return the instance of a RealTimeCaptureData containing the side requested. If a capture that is being consumed represents both sides then either sides member data will be returned
        /// </summary>
        /// <param name="side">Side of real time captured needed.</param>
        /// <returns>A RealTimeCaptureData containing the side that was requeste</returns>
        public RealTimeCaptureData GetRealTimeCaptureData(Side side)
        {
            // Only Right or Left select a side. Any other value, including Binaural, gives null.
            if (side == Side.Right)
            {
                return this.RightData;
            }
            else if (side == Side.Left)
            {
                return this.LeftData;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// This method will remove side information from a Binaural capture. If a capture is represented by only a left or right side an InvalidOperationException will be thrown.
        /// </summary>
        internal void RemoveSide(Side side)
        {
            // Requires both sides to be set, so afterwards exactly one side remains.
            if (this.CaptureSide != Side.Binaural)
            {
                throw new System.InvalidOperationException("Remove is only allowed for a binaural capture");
            }

            // Any value other than Right, such as Left, None or Binaural, falls through to
            // removing the left side.
            if (side == Side.Right)
            {
                // The handlers are detached before the field is cleared, so the removed side no
                // longer drives this composite's events.
                RightData.CaptureLabelChanged -= new RealTimeCaptureData.CaptureLabelChangedEventHandler(RealTimeCaptureData_CaptureLabelChanged);
                RightData.CaptureVisibilityChanged -= new RealTimeCaptureData.CaptureVisibilityChangedEventHandler(RealTimeCaptureData_CaptureVisibilityChanged);
                RightData.CurveColorChanged -= new RealTimeCaptureData.CurveColorChangedEventHandler(RealTimeCaptureData_CurveColorChanged);
                RightData.MouseDownEvent -= new EventHandler(RealTimeCaptureData_RightMouseDownEvent);
                RightData.MouseHoverEvent -= new EventHandler(RealTimeCaptureData_RightMouseHoverEvent);
                RightData.CaptureHighlightedChanged -= new EventHandler<CaptureHighlightedChangedEventArgs>(RealTimeCaptureData_CaptureHighlightedChanged);

                _RightData = null;
            }
            else
            {
                LeftData.CaptureLabelChanged -= new RealTimeCaptureData.CaptureLabelChangedEventHandler(RealTimeCaptureData_CaptureLabelChanged);
                LeftData.CaptureVisibilityChanged -= new RealTimeCaptureData.CaptureVisibilityChangedEventHandler(RealTimeCaptureData_CaptureVisibilityChanged);
                LeftData.CurveColorChanged -= new RealTimeCaptureData.CurveColorChangedEventHandler(RealTimeCaptureData_CurveColorChanged);
                LeftData.MouseDownEvent -= new EventHandler(RealTimeCaptureData_LeftMouseDownEvent);
                LeftData.MouseHoverEvent -= new EventHandler(RealTimeCaptureData_LeftMouseHoverEvent);
                LeftData.CaptureHighlightedChanged -= new EventHandler<CaptureHighlightedChangedEventArgs>(RealTimeCaptureData_CaptureHighlightedChanged);

                _LeftData = null;
            }
        }

        /// <summary>
        /// Copies the side's new highlight state to every side that differs. A side already holding
        /// the value is not written, so if the write raises this event again, the re-entry finds
        /// both sides equal and stops.
        /// </summary>
        private void RealTimeCaptureData_CaptureHighlightedChanged(object sender, CaptureHighlightedChangedEventArgs e)
        {
            if (_RightData != null)
            {
                if (_RightData.Highlighted != e.Highlighted)
                {
                    _RightData.Highlighted = e.Highlighted;
                }
            }
            if (_LeftData != null)
            {
                if (_LeftData.Highlighted != e.Highlighted)
                {
                    _LeftData.Highlighted = e.Highlighted;
                }
            }
        }

        #endregion Public Properties

        #region Private Methods
        /// <summary>
        /// The Do…Match helpers return true when only one side exists, so single-sided captures
        /// always pass their changes on.
        /// </summary>
        private bool DoLabelsMatch()
        {
            bool match = true;
            if (_RightData != null && _LeftData != null)
            {
                if (_RightData.Label != _LeftData.Label)
                {
                    match = false;
                }
            }

            return match;
        }

        private bool DoVisibitiesMatch()
        {
            bool match = true;
            if (_RightData != null && _LeftData != null)
            {
                if (_RightData.Visible != _LeftData.Visible)
                {
                    match = false;
                }
            }

            return match;
        }

        private bool DoCurveColorsMatch()
        {
            bool match = true;
            if (_RightData != null && _LeftData != null)
            {
                if (_RightData.CurveColor != _LeftData.CurveColor)
                {
                    match = false;
                }
            }

            return match;
        }

        private bool DoHighlightedsMatch()
        {
            bool match = true;
            if (_RightData != null && _LeftData != null)
            {
                if (_RightData.Highlighted != _LeftData.Highlighted)
                {
                    match = false;
                }
            }

            return match;
        }

        /// <summary>
        /// Right takes precedence, and left is used only when right is null. Callers reading
        /// through this rely on at least one side being set.
        /// </summary>
        private RealTimeCaptureData GetDataToAccess()
        {
            RealTimeCaptureData dataToAccess;

            if (_RightData != null)
            {
                dataToAccess = _RightData;
            }
            else
            {
                dataToAccess = _LeftData;
            }

            return dataToAccess;
        }
        #endregion Private Methods

        #region ISerializable members
        /// <summary>
        /// Each side is stored under its runtime type. A missing side is still written, as null, so
        /// the deserializing constructor's GetValue calls always find their key.
        /// </summary>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext       context)
        {
            if (_RightData != null)
            {
                info.AddValue("rightData", _RightData, _RightData.GetType());
            }
            else
            {
                info.AddValue("rightData", null);
            }

            if (_LeftData != null)
            {
                info.AddValue("leftData", _LeftData, _LeftData.GetType());
            }
            else
            {
                info.AddValue("leftData", null);
            }
        }
        #endregion /ISerializable members

        #region IXmlTextSerializable members

        private const string TAGNAME_COMPOSITE_DATA = "CompositeData";
        private const string TAGNAME_RIGHT_DATA = "RightData";
        private const string TAGNAME_LEFT_DATA = "LeftData";

        /// <summary>
        /// Produces a CompositeData element holding an optional RightData and an optional LeftData
        /// child, each wrapping that side's own XML. Right is written before left.
        /// </summary>
        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(RealTimeCaptureCompositeData.TAGNAME_COMPOSITE_DATA);

            if (_RightData != null)
            {
                writer.WriteStartElement(RealTimeCaptureCompositeData.TAGNAME_RIGHT_DATA);
                _RightData.WriteXml(writer);
                writer.WriteEndElement();
            }

            if (_LeftData != null)
            {
                writer.WriteStartElement(RealTimeCaptureCompositeData.TAGNAME_LEFT_DATA);
                _LeftData.WriteXml(writer);
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// The reader must already be on the CompositeData element, or a SerializationException is
        /// thrown. When it returns normally, the reader has moved past the CompositeData end tag.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            if (reader.Name != RealTimeCaptureCompositeData.TAGNAME_COMPOSITE_DATA)
            {
                throw new SerializationException("This object cannot be deserialized from the XML provided.");
            }

            // Elements other than RightData or LeftData are passed over node by node. If the input
            // ends before the end tag, the loop stops without an error.
            while (!reader.EOF)
            {
                reader.Read();

                if (reader.Name == RealTimeCaptureCompositeData.TAGNAME_COMPOSITE_DATA)
                {
                    // Reads one node past the end tag, so the caller's reader sits on whatever
                    // follows this element.
                    if (reader.NodeType == System.Xml.XmlNodeType.EndElement)
                    {
                        reader.Read();
                        return;
                    }
                }

                if (reader.NodeType == XmlNodeType.Element)
                {
                    ReadXmlElement(reader);
                }
            }
        }

        /// <summary>
        /// Steps from the RightData or LeftData start tag onto its first inner node, then lets
        /// RealTimeCaptureData read from there. ReadXml does not use the returned flag. If both
        /// tags appear, the later one of a given name replaces the earlier.
        /// </summary>
        private bool ReadXmlElement(XmlReader reader)
        {
            if (reader.Name == RealTimeCaptureCompositeData.TAGNAME_LEFT_DATA)
            {                
                if (reader.Read())
                {
                    _LeftData = new RealTimeCaptureData(reader);
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if (reader.Name == RealTimeCaptureCompositeData.TAGNAME_RIGHT_DATA)
            {                
                if (reader.Read())
                {
                    _RightData = new RealTimeCaptureData(reader);
                    return true;
                }
                else
                {
                    return false;
                }
            }

            return false;
        }
        #endregion /IXmlTextSerializable members
    }
}
