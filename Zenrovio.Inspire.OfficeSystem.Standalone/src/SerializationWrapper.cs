/*
 * Writes an office system item to an XML file as an ActionInfo element holding Token, Info and
 * Item sections in that order, and reads those sections back. Each read opens the file from the
 * top and stops once the requested section has been parsed. Every section is kept in a field that
 * later sections depend on: Info takes the token read before it, and Item is looked up by that
 * token when no target item was given. Because these fields persist between calls, one wrapper can
 * fill a preset item or reuse a token from an earlier read.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Zenrovio.Framework.Xml;

namespace Zenrovio.Inspire.OfficeSystem.Standalone
{
    /// <summary>
    /// Token, Info and Item name the section after which reading stops; Debug captures raw XML
    /// instead of parsing.
    /// </summary>
    public enum DeserializationType { Token, Info, Item, Debug }


    public class SerializationWrapper
    {
        #region Variables
        private OfficeSystemToken _token;
        private OfficeSystemInfo _info;
        private OfficeSystemItem _item;
        private string _infoString = String.Empty;
        private string _itemString = String.Empty;
        const string TYPE = "Type";
        const string TOKEN = "Token";
        const string ITEM = "Item";
        const string ASSEMBLY = "Assembly";
        const string INFO = "Info";
        const string ACTION_INFO = "ActionInfo";
        const string TOKEN_ID = "TokenID";
        const string TYPE_CODE = "TypeCode";
        const string DESERIALIZE_ERROR = "An error has occurred Deserializing an IXmlTextSerializable object.";
        const string XML_ERROR = "The object cannot be deserialized from the Xml provided.";
        const string ACTION_TYPE_ERROR = "This type of item is not supported, and cannot be saved.";
        #endregion

        #region Constructor
        public SerializationWrapper() { }   // used for deserialization

        /// <summary>
        /// Presetting the item makes DeserializeItem fill this object instead of looking one up
        /// through SARoot.
        /// </summary>
        public SerializationWrapper( OfficeSystemItem item)
        {
            _item = item;
        }
        #endregion

        #region Methods

        /// <summary>
        /// The section order written here matters, because ReadXml needs the token before it reads
        /// Info and Item. The call also replaces the wrapper's stored item.
        /// </summary>
        public void Serialize(OfficeSystemItem item, String filename)
        {
            XmlTextWriter xtw = null;
            _item = item;

            try
            {              
                // XmlTextWriter creates the file at filename, overwriting any existing file.
                xtw = new XmlTextWriter(filename, Encoding.UTF8 );
                xtw.WriteStartDocument();
                xtw.WriteStartElement(ACTION_INFO);

                xtw.WriteStartElement( TOKEN);
                XmlTextSerializer.Serialize( (OfficeSystemToken)item.Token, xtw);
                xtw.WriteEndElement();

                xtw.WriteStartElement(INFO);
                XmlTextSerializer.Serialize( item.Info, xtw);
                xtw.WriteEndElement();

                xtw.WriteStartElement( ITEM);
                XmlTextSerializer.Serialize( item, xtw);
                xtw.WriteEndElement();

                xtw.WriteEndElement();

                xtw.WriteEndDocument();
                xtw.Flush();
            }
            finally
            {
                if (xtw != null)
                    xtw.Close();
            }

        }

        public OfficeSystemToken DeserializeToken(String filename)
        {
            Deserialize(filename, DeserializationType.Token);
            return _token;
        }

        public OfficeSystemInfo DeserializeInfo(String filename)
        {
            Deserialize(filename, DeserializationType.Info);
            return _info;
        }

        public OfficeSystemItem DeserializeItem(String filename)
        {
            Deserialize(filename, DeserializationType.Item);
            return _item;
        }

        /// <summary>
        /// Reads the file three times: once to parse the item, once to capture raw XML, and once to
        /// get its size in bytes for length. The info and item strings are filled only when the
        /// caller passes non-null values, and both receive the same XML.
        /// </summary>
        public OfficeSystemItem DeserializeItem(String filename, ref String infoString, ref String itemString, ref int length)
        {
            FileStream fs = null;
            Deserialize(filename, DeserializationType.Item);
            Deserialize(filename, DeserializationType.Debug);
            if( infoString != null)
            {
                infoString = _infoString ;
            }
            if( itemString != null)
            {
                itemString = _itemString;
            }
            try
            {
                // The file is opened only to read its byte length.
                fs = new FileStream( filename, FileMode.Open, FileAccess.Read);
                length = (int)fs.Length;
                return _item;
            }
            finally
            {
                if( fs != null)
                    fs.Close();
            }
        }

        private void Deserialize(String filename, DeserializationType type)
        {
            XmlTextReader xtr = null;
            try
            {
                xtr = new XmlTextReader( filename);
                // Turns off resolving of external resources, such as DTDs, that the file refers
                // to.
                xtr.XmlResolver = null;
                ReadXml(xtr, type);
            }
            finally
            {
                if (xtr != null)
                    xtr.Close();
            }
        }

        /// <summary>
        /// Each Read moves forward one node. Elements that match no section, such as ActionInfo,
        /// are passed over, and their children are then examined in turn.
        /// </summary>
        private void ReadXml(XmlReader reader, DeserializationType type)
        {
            while (!reader.EOF)
            {
                reader.Read();

                // look for start tags
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (type == DeserializationType.Debug)
                    {
                        // The first element reached is the root ActionInfo, so both strings
                        // receive the whole document's outer XML.
                        _infoString = reader.ReadOuterXml();
                        _itemString = _infoString;
                        return;

                    }
                    else if( reader.Name == TOKEN)
                    {
                        // Steps past the Token start tag so the serializer begins at the element
                        // inside it.
                        reader.Read();

                        _token = (OfficeSystemToken)XmlTextSerializer.Deserialize(reader);

                        if (type == DeserializationType.Token)
                            return;

                    }
                    else if (reader.Name == INFO)
                    {
                        reader.Read();

                        _info = (OfficeSystemInfo)XmlTextSerializer.Deserialize(reader);
                        // Relies on the Token section having been read earlier in the same pass.
                        // Otherwise the info gets a token left from an earlier call, or null.
                        _info.Token = _token;
                        if (type == DeserializationType.Info)
                            return;

                    }
                    else if (reader.Name == ITEM)
                    {
                        // MUST read so item tag is skipped
                        reader.Read();
                        if( _item == null)
                        {
                            // With no preset item, the item is fetched from the root by token. A
                            // file with no Token section therefore throws NullReferenceException
                            // here, unless an earlier call stored a token.
                            _item = SARoot.Instance.FindExistingItem(_token.TokenID);
                        }
                        // The serializer fills the existing object, and then the info read just
                        // before it is attached. No type stops here, so reading continues to the
                        // end of the file.
                        _item = (OfficeSystemItem)XmlTextSerializer.Deserialize(_item, reader);
                        _item.SetInfo(_info);
                    }
                }
            }
        }

        #endregion
    }
}
