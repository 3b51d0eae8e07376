/*
 * Holds a warranty length as a WarrantyDuration that starts at OneYear. A dirty flag is set when
 * Duration changes and cleared by ResetIsDirty or at the end of ReadXml. WriteXml writes only an
 * inner Duration element with a Value attribute. The surrounding element, named after the type's
 * full name, is written by the caller, and ReadXml requires the reader to be positioned on it.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Framework.Xml;
using System;
using System.Runtime.Serialization;
using System.Xml;

namespace Zenrovio.Hia.Fitting.ProductSelection
{
  public sealed class Warranty : IXmlTextSerializable
  {
    #region Private Fields

    private WarrantyDuration m_duration;
    private bool m_dirty;
    const string VALUE = "Value";
    const string DURATION = "Duration";

    #endregion

    #region Constructors

    public Warranty()
    {
      Initialize();
    }

    #endregion

    #region Private Methods

    private void Initialize()
    {
      m_duration = WarrantyDuration.OneYear;
      m_dirty = false;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// The length of the duration of the warranty.
    /// </summary>
    public WarrantyDuration Duration
    {
      get { return m_duration; }
      set
      {
        // Assigning the current value leaves the dirty flag untouched.
        if (value == m_duration)
          return;

        m_duration = value;
        m_dirty = true;
      }
    }

    public bool IsDirty
    {
      get { return m_dirty; }
    }

    public void ResetIsDirty()
    {
      m_dirty = false;
    }

    #endregion

    #region IXmlTextSerializable Members

    public void ReadXml(XmlReader reader)
    {
      var typeName = GetType().FullName;

      if (reader.Name != typeName)
        throw new SerializationException("An error has occurred deserializing a Warranty object.");

      // Resetting first means that a missing Duration element yields OneYear rather than the
      // previous value.
      Initialize();

      while (!reader.EOF)
      {
        reader.Read();

        // Don't read past the end of the object's node
        if (reader.Name == typeName && reader.NodeType == XmlNodeType.EndElement)
        {
          // Moves past the closing tag so the caller continues with the next sibling node.
          reader.Read();
          break;
        }

        if (reader.NodeType == XmlNodeType.Element)
          ReadXmlElement(reader);
      }

      ResetIsDirty();
    }

    public void WriteXml(XmlWriter writer)
    {
      writer.WriteStartElement(DURATION);
      writer.WriteAttributeString(VALUE, m_duration.ToString());
      writer.WriteEndElement();
    }

    public bool ReadXmlElement(XmlReader reader)
    {
      if (reader.Name == DURATION)
      {
        // Move to the value attribute tag
        reader.MoveToAttribute(VALUE);
        // The parse is case-sensitive: FiveYears sets the duration, while fiveyears makes
        // Enum.Parse throw.
        Duration = (WarrantyDuration)Enum.Parse(typeof(WarrantyDuration), reader.Value, false);
        return true;
      }
      else
      {
        return false;
      }
    }

    #endregion
  }

}
