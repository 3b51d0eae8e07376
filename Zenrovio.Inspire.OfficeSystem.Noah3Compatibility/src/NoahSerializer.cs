/*
 * Turns an office-system item into an action payload and back. Serialize writes the token and info
 * as one ActionInfo XML document and writes the item as a second XML document compressed under the
 * name ITEM. It packs both into a BinaryData that PopulateActionProperties receives. Every public
 * Deserialize method funnels into the private Deserialize with a DeserializationType that says how
 * far to read, and the results land in the shared _token, _info and _item fields that those
 * methods return. An optional SerializationCacheContext lets repeated reads of the same action
 * reuse a token and info that were already parsed.
 */
#region
using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;

using Zenrovio.Framework.Xml;
using Zenrovio.Inspire.OfficeSystem;
#endregion

namespace Zenrovio.Inspire.OfficeSystem.Noah3Compatibility
{
    public partial class NoahSerializer : ISerializer
    {
        private const short NOAH3_FORMAT = 100;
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
        
        private const string ACTION_TYPE_ERROR =
            "This type of item is not supported, and cannot be saved.";

        /// <summary>
        /// Filled by the most recent Deserialize call. _item also carries the item given to the
        /// constructor or to Serialize, and when set it is the target handed to
        /// XmlTextSerializer.Deserialize.
        /// </summary>
        private OfficeSystemToken _token;
        private OfficeSystemInfo _info;
        private OfficeSystemItem _item;
        /// <summary>
        /// Raw UTF-8 text of the info XML and the expanded item XML, filled only by a Debug pass.
        /// </summary>
        private string _infoString = string.Empty;
        private string _itemString = string.Empty;
        /// <summary>
        /// May be null; every use is guarded by a null check or the null-conditional operator.
        /// </summary>
        private SerializationCacheContext _serializationCacheContext;

        /// <summary>Initializes a new instance of the <see cref="NoahSerializer" /> class.</summary>
        /// <param name="item">Item that will be serialized or deserialized into.</param>
        /// <param name="cacheContext">Optional cache of already deserialized tokens and infos.</param>
        public NoahSerializer(OfficeSystemItem item, SerializationCacheContext cacheContext = null)
        {
            _item = item;
            _serializationCacheContext = cacheContext;
        }

        #region ISerializer Members

        /// <summary>Serializes the specified item.</summary>
        /// <param name="item">The item.</param>
        public void Serialize(OfficeSystemItem item, IActionWrapper action)
        {
            MemoryStream mem = null;
            MemoryStream fileItemMem = null;
            MemoryStream infoMem = null;
            XmlTextWriter infoWriter = null;
            XmlTextWriter xmlWriter = null;
            var bData = new BinaryData();

            _item = item;

            try
            {
                mem = new MemoryStream();
                fileItemMem = new MemoryStream();
                infoMem = new MemoryStream();
                xmlWriter = new XmlTextWriter(mem, Encoding.UTF8);
                infoWriter = new XmlTextWriter(infoMem, Encoding.UTF8);

                // The info document is laid out as ActionInfo containing Token then Info; ReadXml
                // later finds the two children by these element names.
                infoWriter.WriteStartDocument();
                infoWriter.WriteStartElement(ACTION_INFO);

                infoWriter.WriteStartElement(TOKEN);
                XmlTextSerializer.Serialize((OfficeSystemToken)item.Token, infoWriter);
                infoWriter.WriteEndElement();

                infoWriter.WriteStartElement(INFO);
                XmlTextSerializer.Serialize(item.Info, infoWriter);
                infoWriter.WriteEndElement();

                infoWriter.WriteEndElement();
                infoWriter.WriteEndDocument();
                infoWriter.Flush();
                infoMem.Seek(0, SeekOrigin.Begin);

                xmlWriter.WriteStartDocument();
                XmlTextSerializer.Serialize(item, xmlWriter);
                xmlWriter.WriteEndDocument();
                xmlWriter.Flush();
                // Rewinds the stream so CompressStream reads the item XML from its start.
                mem.Seek(0, SeekOrigin.Begin);

                // Only the item part is compressed; the info XML stays plain in bData.Info, which
                // matches Deserialize expanding only bData.Item.
                fileItemMem = OfficeSystemLibrary.CompressStream(mem, ITEM, true);

                bData.Item = fileItemMem.ToArray();
                bData.Info = infoMem.ToArray();

                action.ActionGroup = item.ActionGroup;
                action.Description = item.FullDescription;

                PopulateActionProperties(action, item.Info, bData, item);
            }
            finally
            {
                if (infoWriter != null)
                {
                    infoWriter.Close();
                }

                if (xmlWriter != null)
                {
                    xmlWriter.Close();
                }

                if (infoMem != null)
                {
                    infoMem.Close();
                }

                if (fileItemMem != null)
                {
                    fileItemMem.Close();
                }

                if (mem != null)
                {
                    mem.Close();
                }
            }
        }

        /// <summary>Deserializes the token.</summary>
        /// <param name="action">Action that will be used to deserialize the object.</param>
        /// <returns>OfficeSystemToken</returns>
        public OfficeSystemToken DeserializeToken(IActionWrapper action)
        {
            // Returns null when the token cannot be read or the cache holds a null for this
            // action.
            Deserialize(action, DeserializationType.Token);
            return _token;
        }

        /// <summary>Deserializes the info.</summary>
        /// <param name="action">Action that will be used to deserialize the object.</param>
        /// <returns>OfficeSystemInfo</returns>
        public OfficeSystemInfo DeserializeInfo(IActionWrapper action)
        {
            Deserialize(action, DeserializationType.Info);
            return _info;
        }

        /// <summary>Deserializes the item.</summary>
        /// <param name="action">Action that will be used to deserialize the object.</param>
        /// <returns>OfficeSystemItem</returns>
        public OfficeSystemItem DeserializeItem(IActionWrapper action)
        {
            Deserialize(action, DeserializationType.Item);
            return _item;
        }

        /// <summary>Deserializes the item.</summary>
        /// <param name="action">Action that will be used to deserialize the object.</param>
        /// <param name="infoString">The info string.</param>
        /// <param name="itemString">The item string.</param>
        /// <param name="length">The length.</param>
        /// <returns>OfficeSystemItem</returns>
        public OfficeSystemItem DeserializeItem(IActionWrapper action, ref string infoString, ref string itemString, ref int length)
        {
            // length is the payload byte count, or -1 when the cache holds a null for this action.
            // Each string is overwritten only when the caller passed a non-null one, so passing
            // null skips it.
            length = Deserialize(action, DeserializationType.Debug);

            if (infoString != null)
            {
                infoString = _infoString;
            }

            if (itemString != null)
            {
                itemString = _itemString;
            }

            return _item;
        }

        #endregion // ISerializer Members

        #region Private Methods - Public

        /// <summary>
        /// Returns the payload length in bytes, or -1 when the cache holds a null token or info for
        /// this action. The type sets the stopping point: Token and Info stop after the info XML,
        /// Item also rebuilds _item, and Debug also keeps both XML texts. Failures inside the try
        /// are swallowed and still return the length, leaving the fields filled only as far as
        /// parsing got.
        /// </summary>
        private int Deserialize(IActionWrapper action, DeserializationType type)
        {
            int byteLength;
            byte[] privatePayload;

            MemoryStream mem = null;
            MemoryStream itemMem = null;
            MemoryStream expandedMemoryStream = null;
            MemoryStream memStreamBinaryData = null;
            XmlTextReader infoReader = null;
            XmlTextReader itemReader = null;
            var bFormatter = new BinaryFormatter();

            // Cleared so that results never carry over from an earlier action.
            _token = null;
            _info = null;

            // Get the token and info out of the serialization context if they are there
            IOfficeSystemToken dummyToken = null;
            // A cached entry counts as a hit even when it is null. A null means an earlier pass
            // for this action stored no token, so the method gives up without parsing.
            if (_serializationCacheContext?.TryGetTokenByActionId(action.OriginalActionId, out dummyToken) ?? false)
            {
                if (dummyToken == null)
                {
                    return -1;
                }
                else
                    _token = (OfficeSystemToken)dummyToken;

            }

            // DeserializationType is ordered Token, Info, Item, Debug, so this covers every mode
            // that needs the info.
            if (type >= DeserializationType.Info)
            {
                // A cached info stays in _info, and a non-null _info makes ReadXml skip the Info
                // element.
                if (_serializationCacheContext?.TryGetInfoByActionId(action.OriginalActionId, out _info) ?? false)
                {
                    if (_info == null)
                    {
                        return -1;
                    }
                }
            }

            Noah3DataTypeCode typeCode = action.DataTypeCode;

            switch (typeCode)
            {
                case Noah3DataTypeCode.HIFittingLeft:
                case Noah3DataTypeCode.HIFittingRight:
                    // Fitting actions carry their serialized data inside the public blob rather
                    // than in PrivateData.
                    privatePayload = InspireOfficeSystemRawDataProvider.BlobProvider.CrackOpenFittingBlobToGetPrivateData(action.PublicData);
                    break;
                default:
                    privatePayload = action.PrivateData;
                    break;
            }

            // A null payload throws here, before the try, so the exception reaches the caller and
            // nothing is cached.
            byteLength = privatePayload.Length;
            try
            {

                memStreamBinaryData = new MemoryStream(privatePayload, 0, privatePayload.Length);
                // The binder restricts what BinaryFormatter may create to BinaryData and maps
                // legacy type names onto it.
                bFormatter.Binder = new BinaryDataDeserializationBinder();
                var bData = (BinaryData)bFormatter.Deserialize(memStreamBinaryData);

                mem = new MemoryStream(bData.Info);

                infoReader = new XmlTextReader(mem);

                ReadXml(infoReader, type);

                // Token and Info modes return here without touching the item stream; the finally
                // block still caches what was read.
                if (type <= DeserializationType.Token || type == DeserializationType.Info)
                {
                    return byteLength;
                }

                itemMem = new MemoryStream(bData.Item);

                expandedMemoryStream = OfficeSystemLibrary.ExpandStream(itemMem, ITEM);

                itemReader = new XmlTextReader(expandedMemoryStream);

                // Without a target item, an existing item is looked up by the ID of the token just
                // parsed.
                if (_item == null)
                {
                    _item = OfficeSystemRoot.Instance.FindExistingItem(((OfficeSystemToken)_token).TokenID);
                }

                _item = (OfficeSystemItem)XmlTextSerializer.Deserialize(_item, itemReader);

                // Attaches the parsed or cached info and applies the action's user initials, dates
                // and group. The item is then marked as fetched and not dirty.
                _item.SetInfo(_info);
                _item.SetUserInitials(action.UserInitials);
                _item.SetCreateDate(action.CreateDate);
                _item.SetLastModifiedDate(action.LastModifiedDate);
                _item.SetActionGroup(action.ActionGroup);
                _item.SetNeedsFetch(false);
                _item.SetDirty(false);

                if (type == DeserializationType.Item)
                {
                    return byteLength;
                }

                // Debug mode only: keeps the expanded item XML and the raw info XML as text for
                // inspection.
                _itemString = Encoding.UTF8.GetString(expandedMemoryStream.ToArray());
                _infoString = Encoding.UTF8.GetString(bData.Info);

                return byteLength;
            }
            catch (Exception)
            {
                // Any parse or cast failure ends here, and the return value still reports the
                // payload size.
                return byteLength;
            }
            finally
            {
                // Caches results even when they are null, so a failed action answers -1 on later
                // lookups instead of being parsed again. The info is cached only in modes that
                // tried to read it.
                if (_serializationCacheContext != null)
                {
                    _serializationCacheContext.CacheActionToken(action.OriginalActionId, (IOfficeSystemToken)_token);
                    if (type >= DeserializationType.Info)
                    {
                        _serializationCacheContext.CacheActionInfo(action.OriginalActionId, _info);

                    }
                }
                if (infoReader != null)
                {
                    infoReader.Close();
                }

                if (itemReader != null)
                {
                    itemReader.Close();
                }

                if (memStreamBinaryData != null)
                {
                    memStreamBinaryData.Close();
                }

                if (expandedMemoryStream != null)
                {
                    expandedMemoryStream.Close();
                }

                if (itemMem != null)
                {
                    itemMem.Close();
                }

                if (mem != null)
                {
                    mem.Close();
                }
            }
        }

        // eliminates the reader from being used after the method has been exited,
        // which should cause the object closing to be more predictable.
        private void ReadXml(XmlReader reader, DeserializationType type)
        {
            // Scans elements in document order. Info and Token are parsed only when not already
            // known from the cache or an earlier element, and each is linked to the other
            // whichever comes first. Token mode stops once a token exists and Info mode once both
            // exist; Item and Debug read to the end.
            while (!reader.EOF)
            {
                reader.Read();

                if (reader.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                if (reader.Name == INFO && _info == null)
                {
                    // In Token mode the Info element is passed over without parsing.
                    if (type != DeserializationType.Token)
                    {
                        // Moves past the Info start tag before handing the reader to
                        // XmlTextSerializer.
                        reader.Read();
                        _info = (OfficeSystemInfo)XmlTextSerializer.Deserialize(reader);
                        _info.Token = _token;
                    }

                    continue;
                }

                if (reader.Name == TOKEN && _token == null)
                {
                    reader.Read();
                    _token = (OfficeSystemToken)XmlTextSerializer.Deserialize(reader);

                    if (_info != null)
                    {
                        _info.Token = _token;
                    }
                }
                // With a cached token in Token mode, this returns at the first element,
                // ActionInfo, so nothing is parsed.
                if (type == DeserializationType.Token && _token != null)
                {
                    return;
                }
                if (type == DeserializationType.Info && _info != null && _token != null)
                {
                    return;
                }
            }
        }
        #endregion // Private Methods - Public

        /// <summary>
        /// Resolves types for the BinaryFormatter in Deserialize. Assembly names are cut at the
        /// first comma, dropping version, culture and key, so "Zenrovio.OfficeSystem.Noah3,
        /// Version=..." becomes "Zenrovio.OfficeSystem.Noah3". Four legacy type names map to
        /// BinaryData. Any other name must resolve to BinaryData itself, or a
        /// SerializationException stops deserialization.
        /// </summary>
        private sealed class BinaryDataDeserializationBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Get rid of the version and exact cultural thingy.
                var colonIndex = assemblyName.IndexOf(',');
                if (colonIndex != -1)
                {
                    assemblyName = assemblyName.Substring(0, colonIndex);
                }
                if (assemblyName == "Zenrovio.OfficeSystem.Noah3Compatibility")
                {
                    if (typeName == "Zenrovio.OfficeSystemIntegration.Noah3Compatibility.BinaryData")
                    {
                        return typeof(BinaryData);
                    }
                    // This is needed because for some reason, the same class is referenced by
                    // 2 different names in 2 different projects.  Sometimes when you serialize
                    // a class multiple times with the same assembly, it can flip flop between two
                    // different representations.
                    if (typeName == "Zenrovio.OfficeSystemIntegration.Noah3Compatibility.SerializationWrapper+BinaryData")
                    {
                        return typeof(BinaryData);
                    }
                }
                else  if (assemblyName == "Zenrovio.OfficeSystem.Noah3")
                {
                    if (typeName == "Zenrovio.OfficeSystemIntegration.Noah3.BinaryData")
                    {
                        return typeof(BinaryData);
                    }
                    if (typeName == "Zenrovio.OfficeSystemIntegration.Noah3.Compatibility.SerializationWrapper+BinaryData")
                    {
                        return typeof(BinaryData);
                    }

                }

                // Type.GetType returns null for a name it cannot find, and that null also fails
                // the check below.
                var boundType = Type.GetType(string.Format(CultureInfo.InvariantCulture, "{0}, {1}", typeName, assemblyName));
                if (boundType != typeof(BinaryData))
                {
                    throw new SerializationException("Unexpected type in serialized action data.");
                }

                return boundType;
            }
        }
    }
}
