using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Xml;

namespace Zenrovio.Hia.Fitting.ProductSelection
{
    /// <summary>
    /// One side of a repair. A repair selects no instrument, so the side holds no selection; it
    /// only takes part in the save/load and state-change protocol of ISelectionSide.
    /// </summary>
    public partial class RepairSelectionSide
    {
        private const string TAG_SERIALIZATIONVERSION = "SerializationVersion";
        private const string TAG_VALUE = "Value";

        private int m_requestCountToChangeState;
        private bool m_attemptedDeserializationSuccessful;

        public bool HasSelection
        {
            get { return false; }
        }

        public bool AttemptedDeserializationSuccessful
        {
            get { return m_attemptedDeserializationSuccessful; }
        }

        public bool RaiseStateChangedEvent { get; set; } = true;

        /// <summary>
        /// Only the outermost request raises StateChanging; every true return must be paired with
        /// one DoneChangingState call.
        /// </summary>
        public bool OkayToChangeState()
        {
            if (m_requestCountToChangeState == 0)
            {
                CancelEventArgs e = new CancelEventArgs();
                StateChanging?.Invoke(this, e);
                if (e.Cancel)
                    return false;
            }
            m_requestCountToChangeState++;
            return true;
        }

        public void DoneChangingState()
        {
            m_requestCountToChangeState--;
            if (m_requestCountToChangeState == 0 && RaiseStateChangedEvent)
                StateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Nothing is selected on a repair side, so there is nothing to clear.
        /// </summary>
        public void ClearSelection()
        {
        }

        public void Dispose()
        {
            StateChanging = null;
            StateChanged = null;
        }

        public void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(TAG_SERIALIZATIONVERSION);
            writer.WriteAttributeString(TAG_VALUE, "1");
            writer.WriteEndElement();
        }

        /// <summary>
        /// The reader must be on an element named with this type's full name; it reads up to the
        /// matching end element and steps past it.
        /// </summary>
        public void ReadXml(XmlReader reader)
        {
            string typeFullName = this.GetType().FullName;
            if (reader.Name != typeFullName)
                throw new SerializationException("This object cannot be deserialized from the XML provided.");
            while (!reader.EOF)
            {
                reader.Read();
                if (reader.Name == typeFullName && reader.NodeType == XmlNodeType.EndElement)
                {
                    reader.Read();
                    break;
                }
            }
            m_attemptedDeserializationSuccessful = true;
        }
    }
}
