/*
 * Converts an Office System item to and from the binary payload of an action. Serialize writes the
 * item's token and info as one XML document and the item as a second, compressed XML document,
 * packs both into a BinaryData object, and passes that to PopulateActionProperties. The public
 * Deserialize methods all call one private Deserialize. It reads BinaryData back through a binder
 * that admits only that type, parses the token and info with ReadXml, and, unless only the token
 * or info was asked for, expands the item XML and reads it into an existing item object. Results
 * pass through the fields _token, _info, _item and the debug strings, so values from one call stay
 * on the instance for the next.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Xml;
using Gaes.GaesHub.IGaesService;
using IGaesService = Gaes.GaesHub.IGaesService;

using Zenrovio.Framework.Logging;
using Zenrovio.Framework.Xml;
using InspireOfficeSystemRawDataProvider;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// Serialization and deserialization of Office System items into WELTELIX actions.
    /// </summary>
    public partial class WeltelixSerializer : ISerializer
    {
        #region Constants
        private const short WELTELIX_FORMAT = 100;

        /// <summary>
        /// Element and stream names. ReadXml finds the token and info by comparing element names
        /// with TOKEN and INFO, and the item blob is compressed and expanded under ITEM, so
        /// renaming these makes previously saved actions unreadable.
        /// </summary>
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

        /// <summary>
        /// These hold the outcome of the most recent Deserialize call. _item is also the object
        /// that item XML is read into, so it is reused and not recreated.
        /// </summary>
        private OfficeSystemToken _token;
        private OfficeSystemInfo _info;
        private OfficeSystemItem _item;
        private string _infoString = string.Empty;
        private string _itemString = string.Empty;

        public WeltelixSerializer()
            : this(null)
        {
        }

        /// <summary>
        /// An item given here becomes the object Deserialize fills, which skips the lookup by token
        /// ID.
        /// </summary>
        public WeltelixSerializer(OfficeSystemItem item)
        {
            _item = item;
        }

        #region Serialize Functions

        /// <summary>
        /// Serializes the item in Xml.
        /// </summary>
        /// <param name="item">Item to serialize.</param>
        /// <param name="action">Action to Populate.</param>
        public void Serialize(OfficeSystemItem item, IActionWrapper action)
        {
            // Declared outside the try so the finally block can close whichever of them were
            // created before an exception.
            MemoryStream itemStream = null;
            MemoryStream wrappedItemStream = null;
            MemoryStream infoStream = null;
            XmlTextWriter infoXml = null;
            XmlTextWriter itemXml = null;

            // Remembered so that a later DeserializeItem on this instance reads into the same
            // object.
            _item = item;

            try
            {
                itemStream = new MemoryStream();
                infoStream = new MemoryStream();
                wrappedItemStream = new MemoryStream();

                itemXml = new XmlTextWriter(itemStream, System.Text.Encoding.UTF8);
                infoXml = new XmlTextWriter(infoStream, System.Text.Encoding.UTF8);

                // ActionInfo
                infoXml.WriteStartDocument();
                // Produces ActionInfo containing Token followed by Info. This order matters:
                // ReadXml assigns the current _token to the info when it reaches Info, so the
                // token has to be read first.
                infoXml.WriteStartElement(ACTION_INFO);

                infoXml.WriteStartElement(TOKEN);
                // The cast throws InvalidCastException if the item's token is not an
                // OfficeSystemToken. There is no catch, so the exception reaches the caller after
                // the finally block closes the streams.
                XmlTextSerializer.Serialize((OfficeSystemToken)item.Token, infoXml);
                infoXml.WriteEndElement();

                infoXml.WriteStartElement(INFO);
                XmlTextSerializer.Serialize(item.Info, infoXml);
                infoXml.WriteEndElement();

                infoXml.WriteEndElement();
                infoXml.WriteEndDocument();
                infoXml.Flush();

                infoStream.Seek(0, SeekOrigin.Begin);

                // Item
                itemXml.WriteStartDocument();
                XmlTextSerializer.Serialize(item, itemXml);
                itemXml.WriteEndDocument();
                itemXml.Flush();
                // Rewound so that CompressStream reads the item XML from its first byte and not
                // from the end the writer left.
                itemStream.Seek(0, SeekOrigin.Begin);

                // Deserialize reverses this with ExpandStream and the same ITEM name.
                wrappedItemStream = OfficeSystemLibrary.CompressStream(itemStream, ITEM, true);

                // Create BinaryData
                BinaryData data = new BinaryData();
                // Item holds the compressed item XML. Info holds the token and info XML
                // uncompressed.
                data.Item = wrappedItemStream.ToArray();
                data.Info = infoStream.ToArray();

                // Then PopulateActionProperties
                action.ActionGroup = item.ActionGroup;
                action.Description = item.FullDescription;

                PopulateActionProperties(action, item.Info, data, item);


            }
            finally
            {
                if (itemXml != null)
                    itemXml.Close();
                if (infoXml != null)
                    infoXml.Close();
                if (infoStream != null)
                    infoStream.Close();
                if (wrappedItemStream != null)
                    wrappedItemStream.Close();
                if (itemStream != null)
                    itemStream.Close();
            }

        }

        #endregion

        #region Deserialize Functions


        /// <summary>
        /// Deserializes the token.
        /// </summary>
        public OfficeSystemToken DeserializeToken(IActionWrapper action)
        {
            // Stops after ReadXml, so the item blob is never expanded. It returns null if the
            // payload could not be read, because the catch clears _token.
            Deserialize(action, DeserializationType.Token);

            return _token;
        }

        /// <summary>
        /// Deserializes the DeserializeInfo.
        /// </summary>
        public OfficeSystemInfo DeserializeInfo(IActionWrapper action)
        {
            // After a failure only _token is cleared, so this can return info left by an earlier
            // call, or null if there was none.
            Deserialize(action, DeserializationType.Info);
            return _info;
        }

        /// <summary>
        /// Deserializes the item.
        /// </summary>
        public OfficeSystemItem DeserializeItem(IActionWrapper action)
        {
            Deserialize(action, DeserializationType.Item);
            return _item;
        }

        /// <summary>
        /// Deserializes the item for Debug purposes.  This function populates two string objects which represent the readable
        /// Xml from a packed and compressed IXmlTextSerializable object. 
        /// </summary>
        public OfficeSystemItem DeserializeItem(IActionWrapper action, ref string infoString, 
                                     ref string itemString, ref int length)
        {
            // length is the byte count of the raw blob. The ref strings are overwritten only when
            // the caller passes a non-null value such as string.Empty. If the read fails, they
            // keep their earlier contents, which start out empty.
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

        /// <summary>
        /// Performs the deserialization of the IAction, and populates the proper variables.
        /// </summary>
        private int Deserialize(IActionWrapper action, DeserializationType type)
        {
            int length;

            MemoryStream itemStream = null;
            MemoryStream wrappedItemStream = null;
            MemoryStream binaryStream = null;
            MemoryStream memoryStream = null;

            XmlTextReader itemTextReader = null;
            XmlTextReader infoTextReader = null;

            BinaryFormatter formatter = new BinaryFormatter();
            BinaryData data;

            byte[] B;

            // For these two codes the payload is embedded in PublicData and has to be extracted.
            // All other actions carry it directly in PrivateData.
            if (action.DataTypeCode == ActionCode.VWEBXML3D_ACTIONCODE || action.DataTypeCode == ActionCode.VWEBXML4D_ACTIONCODE)
            {
                B = InspireOfficeSystemRawDataProvider.BlobProvider.CrackOpenFittingBlobToGetPrivateData(action.PublicData);
            }
            else
            {
                B = action.PrivateData;
            }

            // Computed before the try so the length is returned even when deserialization fails. A
            // null blob throws here, outside the catch.
            length = B.Length;

            try
            {
                memoryStream = new MemoryStream(B, 0, B.Length);
                formatter.Binder = new BinaryDataDeserializationBinder();
                data = (BinaryData)formatter.Deserialize(memoryStream);

                binaryStream = new MemoryStream(data.Info);
                infoTextReader = new XmlTextReader(binaryStream);
                // With no resolver, external resources referenced by the XML are not fetched.
                infoTextReader.XmlResolver = null;
                ReadXml(infoTextReader, type);

                // Token and Info requests end here and skip decompressing the item.
                if (type == DeserializationType.Token || type == DeserializationType.Info)
                    return length;

                wrappedItemStream = new MemoryStream(data.Item);
                itemStream = OfficeSystemLibrary.ExpandStream(wrappedItemStream, ITEM);

                itemTextReader = new XmlTextReader(itemStream);
                itemTextReader.XmlResolver = null;

                // Looks up the existing item by the token ID just read. If no token was read,
                // _token is null here, and the resulting exception goes to the catch below.
                if (_item == null)
                    _item = OfficeSystemRoot.Instance.FindExistingItem(_token.TokenID);


                // We could be deserializing this object more than once.  Which we want to avoid.
                // Because of this, we don't create an object, but rather take an existing object,
                // and then deserialize into that object.

                _item = (OfficeSystemItem)XmlTextSerializer.Deserialize(_item, itemTextReader);

                // Attaches the info and the action's dates and group to the item. It then clears
                // NeedsFetch and Dirty, so a freshly loaded item is not seen as needing a fetch or
                // holding unsaved edits.
                _item.SetInfo(_info);

                _item.SetCreateDate(action.CreationDate);
                _item.SetLastModifiedDate(action.LastModifiedDate);
                _item.SetActionGroup(action.ActionGroup);

                // This is a hack, we are accessing the Protected Set NeedsFetch, from outside the framework.  In reality this should not have to
                // be done, since deserializing should handle setting this.  However we cannot modify the existing OfficeSystemItem's to call
                // SetLastFetched in the proper places.
                _item.SetNeedsFetch(false);

                _item.SetDirty(false);

                if (type == DeserializationType.Item)
                    return length;

                // Debug requests only. ToArray returns the whole expanded XML regardless of where
                // the reader stopped.
                _itemString = Encoding.UTF8.GetString(itemStream.ToArray());
                _infoString = Encoding.UTF8.GetString(data.Info);

                return length;
            }
            catch
            {
                // Every exception inside the try is logged and swallowed. _token is nulled so
                // DeserializeToken signals failure, while _info and _item keep whatever they held,
                // and the blob length is still returned.
                BasicLogManager.GetLogger(GetType()).Error("Caught deserialization error to prevent bug 113776");
                _token = null;
                return length;
            }
            finally
            {
                if (itemTextReader != null)
                    itemTextReader.Close();
                if (infoTextReader != null)
                    infoTextReader.Close();
                if (memoryStream != null)
                    memoryStream.Close();
                if (wrappedItemStream != null)
                    wrappedItemStream.Close();
                if (binaryStream != null)
                    binaryStream.Close();
            }
        }

        /// <summary>
        /// Reads the info object.
        /// </summary>
        private void ReadXml(XmlReader reader, DeserializationType type)
        {
            // Walks every node to the end. The Token element is always deserialized. Info is
            // skipped for Token requests, so _info keeps its earlier value in that case.
            while (!reader.EOF)
            {
                reader.Read();

                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == INFO)
                    {
                        if (type != DeserializationType.Token)
                        {
                            // Steps from the wrapper element onto its child, which
                            // XmlTextSerializer reads as the object.
                            reader.Read();
                            _info = (OfficeSystemInfo)XmlTextSerializer.Deserialize(reader);
                            _info.Token = _token;
                        }

                    }
                    else if (reader.Name == TOKEN)
                    {
                        reader.Read();
                        _token = (OfficeSystemToken)XmlTextSerializer.Deserialize(reader);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Restricts BinaryFormatter to BinaryData. Type names from the two listed assemblies are
        /// redirected to the local BinaryData. Any other name is resolved normally and rejected
        /// unless it is exactly BinaryData.
        /// </summary>
        private sealed class BinaryDataDeserializationBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                int indexOfFirstComma = assemblyName.IndexOf(',');
                if (indexOfFirstComma != -1)
                {
                    assemblyName = assemblyName.Substring(0, indexOfFirstComma);
                }

                if (assemblyName == "Zenrovio.OfficeSystem.Noah3Compatibility")
                {
                    if (typeName == "Zenrovio.OfficeSystemIntegration.Noah3Compatibility.BinaryData" ||
                        typeName == "Zenrovio.OfficeSystemIntegration.Noah3Compatibility.SerializationWrapper+BinaryData")
                    {
                        return typeof(BinaryData);
                    }
                }
                else if (assemblyName == "Zenrovio.OfficeSystem.Noah3")
                {
                    if (typeName == "Zenrovio.OfficeSystemIntegration.Noah3.BinaryData" ||
                        typeName == "Zenrovio.OfficeSystemIntegration.Noah3.Compatibility.SerializationWrapper+BinaryData")
                    {
                        return typeof(BinaryData);
                    }
                }

                // Type.GetType returns null for a name it cannot find. Null is not BinaryData, so
                // unknown types also end in the SerializationException.
                Type resolvedType = Type.GetType(string.Format(CultureInfo.InvariantCulture, "{0}, {1}", typeName, assemblyName));
                if (resolvedType != typeof(BinaryData))
                {
                    throw new SerializationException("Unexpected type in serialized data.");
                }

                return resolvedType;
            }

        }
    }
}
