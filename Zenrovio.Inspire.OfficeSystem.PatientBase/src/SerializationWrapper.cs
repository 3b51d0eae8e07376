using System;
using System.IO;
using System.Xml;

using Zenrovio.Framework;
using Zenrovio.Framework.Xml;


namespace Zenrovio.Inspire.OfficeSystem.PatientBase
{

    /// <summary>
    /// this class is used for serializing and deserializing OfficeSystemTokens and OfficeSystemInfos
    /// </summary>
    public class SerializationWrapper
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SerializationWrapper"/> class.
        /// </summary>
        public SerializationWrapper()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializationWrapper"/> class.
        /// </summary>
        /// <param name="item">The item.</param>
        public SerializationWrapper(OfficeSystemItem item)
        {
            _item = item;
        }

        #region Serialization


        /// <summary>
        /// serializes the officesystemitem to the filename
        /// </summary>
        /// <param name="item">item to serialize</param>
        /// <param name="filename">name of file</param>
        public void Serialize(OfficeSystemItem item, string filename)
        {
            XmlTextWriter writer = null;

            // The item is kept in _item so a later DeserializeItem call on this instance reuses it
            // instead of looking one up.
            _item = item;

            try 
            {
                // An existing file is overwritten. Any exception skips the rest of the writes, and
                // the finally block still closes the writer.
                writer = new XmlTextWriter(filename, System.Text.Encoding.UTF8);

                writer.WriteStartDocument();

                // The layout is ActionInfo containing Token, Info and Item in that order. ReadXml
                // relies on Token coming before Info and Item, because both use _token.
                writer.WriteStartElement(ACTION_INFO);

                writer.WriteStartElement(TOKEN);

                // The double cast through object is needed because the static token type does not
                // convert to IXmlTextSerializable directly; a token that does not implement it
                // throws InvalidCastException.
                XmlTextSerializer.Serialize((IXmlTextSerializable)(object)item.Token, writer);

                writer.WriteEndElement();

                writer.WriteStartElement(INFO);

                XmlTextSerializer.Serialize((IXmlTextSerializable)item.Info, writer);

                writer.WriteEndElement();

                writer.WriteStartElement(ITEM);

                XmlTextSerializer.Serialize((IXmlTextSerializable)item, writer);

                writer.WriteEndElement();

                writer.WriteEndElement();

                writer.WriteEndDocument();

                writer.Flush();
            }
            finally 
            {
                if (writer != null)
                    writer.Close();
            }
        }

        #endregion

        #region Deserialization

        /// <summary>
        /// deserializes the officesystemtoken from the filename
        /// </summary>
        /// <param name="filename">name of fiel</param>
        /// <returns>officesystemtoken</returns>
        public OfficeSystemToken DeserializeToken(string filename)
        {
            Deserialize(filename, DeserializationType.Token);
            return _token;
        }

        /// <summary>
        /// deserializes the office system info from the filename
        /// </summary>
        /// <param name="filename">name of file</param>
        /// <returns>officesysteminfo</returns>
        public OfficeSystemInfo DeserializeInfo(string filename)
        {
            Deserialize(filename, DeserializationType.Info);
            return _info;
        }

        /// <summary>
        /// deserializes the office system item from the filename
        /// </summary>
        /// <param name="filename">name of file</param>
        /// <returns>officesystemitem</returns>
        public OfficeSystemItem DeserializeItem(string filename)
        {
            Deserialize(filename, DeserializationType.Item);
            return _item;
        }

        /// <summary>
        /// Deserializes the item.
        /// </summary>
        /// <param name="filename">The filename.</param>
        /// <param name="infoString">The info string.</param>
        /// <param name="itemString">The item string.</param>
        /// <param name="length">The length.</param>
        public OfficeSystemItem DeserializeItem(string filename, ref string infoString, ref string itemString, ref int length)
        {
            // The file is parsed twice. The first pass fills _item, and the Debug pass captures
            // the raw XML of the first element.
            Deserialize(filename, DeserializationType.Item);
            Deserialize(filename, DeserializationType.Debug);

            // A ref argument passed as null opts out; any non-null value is replaced with the full
            // outer XML. Both strings receive the same text.
            if (infoString != null)
                infoString = _infoString;

            if (itemString != null)
                itemString = _itemString;

            FileStream stream = null;
            try
            {
                // The file is opened a third time only to get its byte length. The cast to int
                // would overflow for files over 2 GB.
                stream = new FileStream(filename, FileMode.Open, FileAccess.Read);
                length = (int)stream.Length;
                return _item;
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }

        }

        #endregion

        #region Deserialization (private)

        /// <summary>
        /// deserializes the xml file
        /// </summary>
        /// <param name="filename">name of xml file</param>
        /// <param name="type">tye of file to deserialize</param>
        private void Deserialize(string filename, DeserializationType type)
        {

            XmlTextReader reader = null;

            try
            {
                reader = new XmlTextReader(filename);
                // Setting XmlResolver to null stops the reader from fetching external entities or
                // DTDs named in the file.
                reader.XmlResolver = null;

                ReadXml(reader, type);
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }

        }

        /// <summary>
        /// iterates though the xml reader to find the needed types
        /// </summary>
        /// <param name="reader">xml reader</param>
        /// <param name="type">type to search for</param>
        private void ReadXml(XmlReader reader, DeserializationType type)
        {
            // Read is called before each check, so the first node examined is the first node in
            // the file. The loop stops at the first element that matches the requested type.
            while (!reader.EOF)
            {
                reader.Read();


                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (type == DeserializationType.Debug)
                    {
                        // The first element reached is the ActionInfo root, so this captures the
                        // whole document apart from the declaration.
                        _infoString = reader.ReadOuterXml();
                        _itemString = _infoString;
                        return;
                    }
                    if (reader.Name == TOKEN)
                    {
                        // This steps past the wrapper start tag so the serializer begins at the
                        // wrapped object's own element.
                        reader.Read();
                        _token = (OfficeSystemToken)(object)XmlTextSerializer.Deserialize(reader);

                        if (type == DeserializationType.Token)
                            return;
                    }
                    else if (reader.Name == INFO)
                    {
                        reader.Read();
                        _info = (OfficeSystemInfo)(object)XmlTextSerializer.Deserialize(reader);

                        // Info gets the token read earlier in the same pass. If no Token element
                        // came first, _token is null or left over from an earlier call.
                        _info.Token = _token;

                        if (type == DeserializationType.Info)
                            return;
                    }
                    else if (reader.Name == ITEM)
                    {
                        reader.Read();

                        // With no item supplied, an existing item is looked up by token ID, which
                        // requires that the Token element has already been read.
                        if (_item == null)
                            _item = PatientBaseRoot.Instance.FindExistingItem(_token.TokenID);

                        _item = (OfficeSystemItem)(object)XmlTextSerializer.Deserialize((IXmlTextSerializable)_item, reader);
                        // There is no return after Item, so reading continues to EOF for every
                        // type except an early Token or Info match.
                        _item.SetInfo(_info);
                    }

                }

            }

        }

        #endregion

        #region private instance variables

        private OfficeSystemToken _token;
        private OfficeSystemInfo _info;
        private OfficeSystemItem _item;

        /// <summary>
        /// Both strings stay empty until a Debug pass runs.
        /// </summary>
        private string _infoString = string.Empty;
        private string _itemString = string.Empty;

        #endregion

        #region private constants

        private const string TYPE = "Type";
        private const string TOKEN = "Token";
        private const string ITEM = "Item";
        private const string ASSEMBLY = "Assembly";
        private const string INFO = "Info";
        private const string ACTION_INFO = "ActionInfo";
        private const string TOKEN_ID = "TokenID";
        private const string TYPE_CODE = "TypeCode";
        private const string DESERIALIZE_ERROR = "An error has occurred Deserializing an IXmlTextSerializable object.";
        private const string XML_ERROR = "The object cannot be deserialized from the Xml provided.";
        private const string ACTION_TYPE_ERROR = "This type of item is not supported, and cannot be saved.";

        #endregion

    }
}
