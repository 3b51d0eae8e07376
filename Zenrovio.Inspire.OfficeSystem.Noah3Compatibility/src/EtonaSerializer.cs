using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Framework.Xml;
using Zenrovio.Shared.OrderSchema;

namespace Zenrovio.Inspire.OfficeSystem.Noah3Compatibility
{
    /// <summary>
    /// A serializer to handle serializing an action that represents one of the new
    /// items in the Office System.  This allows us to leverage the new Xml Serializer
    /// and will not be used to serialize Audogram, Cole Poll, UCL DataLog, or Communication Objects.
    /// The serializer also handles deserializing items and tokens tha that are new to the system.
    /// </summary>
    internal class EtonaSerializer : ISerializer
    {
        /// <summary>These constants represent strings used to make the code more readable.</summary>
        private const String TYPE = "Type";
        /// <summary>
        /// These element names are the contract between Serialize and ReadXml. Serialize writes
        /// Token, Info, Item and OrderSchema in that order inside ActionInfo, and ReadXml switches
        /// on the same names.
        /// </summary>
        private const String TOKEN = "Token";
        private const String ITEM = "Item";
        private const String ASSEMBLY = "Assembly";
        private const String INFO = "Info";
        private const String ACTION_INFO = "ActionInfo";
        private const String TOKEN_ID = "TokenID";
        private const String ORDER_SCHEMA = "OrderSchema"; 
        private const String TYPE_CODE = "TypeCode";

        /// <summary>Message to use when there is an issue deserializing an object from a string.</summary>
        private const String DESERIALIZE_ERROR = "An error has occurred Deserializing an IXmlTextSerializable object.";

        /// <summary>Message to use when the Xml passed can't be deserialized into an object.</summary>
        private const String XML_ERROR = "The object cannot be deserialized from the Xml provided.";

        /// <summary>Message to use when the action type is not supported in this system.</summary>
        private const String ACTION_TYPE_ERROR = "This type of item is not supported, and cannot be saved.";

        /// <summary>The following constants are used during serialization to implement the header tags.</summary>
        private const String XMLNS = "xmlns";
        /// <summary>
        /// This is the default namespace of the written document and also the target namespace of
        /// the schema used to validate it. The two must stay equal or every element fails
        /// validation.
        /// </summary>
        private const String ZENROVIO_ORDER_SCHEMA = "http://Zenrovio.Shared.OrderSchema";
        /// <summary>
        /// This is appended directly to AppSettings.ConfigPath, so the leading backslash assumes
        /// ConfigPath has no trailing separator.
        /// </summary>
        private const String PRIVATE_DATA_XSD = "\\PrivateData.xsd";

        /// <summary>This constant represents the OrderItem element.</summary>
        private const String ORDER_ITEM = "OrderItem";

        /// <summary>This constant represents the OrderHeader element.</summary>
        private const String ORDER_HEADER = "OrderHeader";

        /// <summary>Represents the token that was deserialized from the action.</summary>
        private OfficeSystemToken _token = null;

        /// <summary>Represents the info that was deserialized from the action.</summary>
        private OfficeSystemInfo _info = null;

        /// <summary>Represents the item that was deserialized from the action.</summary>
        private OfficeSystemItem _item = null;

        /// <summary>This member holds the info string when deserializing items.</summary>
        private String _infoString = String.Empty;

        /// <summary>This member holds the item string when deserializing items.</summary>
        private String _itemString = String.Empty;

        /// <summary>
        /// This constructor creates a instance of the serializer class.
        /// </summary>
        /// <param name="item">The item that needs to be serialized.</param>
        public EtonaSerializer( OfficeSystemItem item )
        {
            // The item kept here is filled in place by DeserializeItem. When it is null, the item
            // is looked up by token ID while reading.
            _item = item;
        }

        #region Serialization
        /// <summary>Serializes the specified item into the action passed.</summary>
        /// <param name="item">OfficeSystemItem The item that needs to be serialized.</param>
        /// <param name="action">IActionWrapper The action wrapper that holds and/or references the raw data provider.</param>
        public void Serialize( OfficeSystemItem item, IActionWrapper action )
        {  
            // Declare the variables.
            MemoryStream stream = null;
            XmlTextWriter writer = null;

            // Serialize replaces whatever item the constructor or an earlier call stored.
            _item = item;

            try
            {
                // Create the stream to build the Xml document in.
                stream = new MemoryStream();
                writer = new XmlTextWriter( stream, Encoding.UTF8 );
                writer.WriteStartDocument();
                writer.WriteStartElement(ACTION_INFO);
                writer.WriteStartAttribute("Version");
                writer.WriteString(new VersionNumberProvider().PFSVersionDisplay);
                writer.WriteEndAttribute();
                // This declares a default namespace, so the unprefixed Token, Info, Item and
                // OrderSchema elements all fall in the order schema namespace.
                writer.WriteAttributeString(XMLNS, ZENROVIO_ORDER_SCHEMA);
                writer.WriteStartElement(TOKEN);
                
                // Store the token off.
                XmlTextSerializer.Serialize( (OfficeSystemToken)item.Token, writer );
                writer.WriteEndElement();
                writer.WriteStartElement(INFO);

                // Store the info off.
                XmlTextSerializer.Serialize( item.Info, writer );
                writer.WriteEndElement();
                writer.WriteStartElement(ITEM);

                // Store the serialized item
                writer.WriteCData(GetItemData(item));
                writer.WriteEndElement();
                writer.WriteStartElement(ORDER_SCHEMA);

                // Store the Order eTONA element
                WriteOrderSchema(item, action, writer);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteEndDocument();
                // Flush before rewinding. Otherwise buffered output is missing from the stream the
                // validator reads.
                writer.Flush();
                // Without rewinding, the validating reader would start at the end and see an empty
                // document.
                stream.Seek(0, SeekOrigin.Begin);

                // validate the XML before adding it to the action

                XmlReader validateXmlReader = null;
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                try
                {
                    String configPath = AppSettings.ConfigPath;
                    // Closing the validating reader must not close the stream, because the same
                    // stream is copied into PrivateData below.
                    readerSettings.CloseInput = false;
                    readerSettings.Schemas.Add(ZENROVIO_ORDER_SCHEMA,configPath + PRIVATE_DATA_XSD);
                    readerSettings.ValidationType = ValidationType.Schema;
                    // Any xsi:schemaLocation hints in the document are also loaded, in addition to
                    // the schema added above.
                    readerSettings.ValidationFlags = XmlSchemaValidationFlags.ProcessSchemaLocation;
                    // With a handler attached, validation errors are reported to it instead of
                    // being thrown. A document that fails the schema is logged and still stored.
                    readerSettings.ValidationEventHandler += new ValidationEventHandler(settings_ValidationEventHandler);
                    validateXmlReader = XmlReader.Create(stream, readerSettings);
                    BasicLogManager.GetLogger(GetType()).Info("eTONA Schema validation started for item " + item.Token.ToString());
                    while (validateXmlReader.Read());
                    BasicLogManager.GetLogger(GetType()).Info("eTONA Schema validation completed for item " + item.Token.ToString());
                }
                finally
                {   
                    if( validateXmlReader != null)
                    {
                        validateXmlReader.Close();
                    }
                }
                //done validating

                // Put the information into the private data element.
                action.Description = item.FullDescription;
                action.ActionGroup = item.ActionGroup;
                action.PrivateData = stream.ToArray();

                //first, add the publicdata info for ETONA
                //It is handled differently for Order vs. Order Item
                XmlDocument publicData = null;
                // Only orders and order items get public data. For other item types PublicData is
                // left unchanged.
                if (item is IOfficeSystemElectronicOrder)
                {
                    publicData = OfficeSystemRoot.Instance.OrderSchemaBuilder.GetPublicData((IOfficeSystemElectronicOrder)item);
                }
                else if (item is IOfficeSystemElectronicOrderItem)
                {
                    publicData = OfficeSystemRoot.Instance.OrderSchemaBuilder.GetPublicData((IOfficeSystemElectronicOrderItem)item);
                }

                if (publicData != null)
                {
                    // InnerXml carries no XML declaration. The bytes are plain UTF-8 of the
                    // element content.
                    action.PublicData = System.Text.Encoding.UTF8.GetBytes(publicData.InnerXml);
                }
            }
            finally
            {
                // Make sure the stream is closed.
                if (writer != null) writer.Close();
                if (stream != null) stream.Close();
            }
        }
        /// <summary>This method validates the eTONA serialized data.</summary>
        private void settings_ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            // Errors and warnings differ only in log level. Neither stops the save.
            if (e.Severity == XmlSeverityType.Error)
            {
                BasicLogManager.GetLogger(GetType()).Error("eTONA Schema validation error: " + e.Message);
            }
            else
            {
                BasicLogManager.GetLogger(GetType()).Warn("eTONA Schema validation warning: " + e.Message);
            }
        }

        /// <summary>Compresses the content of the item into a Base64 string.</summary>
        /// <param name="item">The item to serialize.</param>
        private String GetItemData( IXmlTextSerializable item )
        {
            MemoryStream orginalItemStream = null;
            MemoryStream temp = null;
            XmlTextWriter itemWriter = null;
            try
            {
                // The item is written as its own standalone XML document, separate from the
                // ActionInfo document it is embedded in.
                orginalItemStream = new MemoryStream();
                itemWriter = new XmlTextWriter(orginalItemStream, Encoding.UTF8);
                itemWriter.WriteStartDocument();
                // Write the item out.
                XmlTextSerializer.Serialize(item, itemWriter);
                itemWriter.WriteEndDocument();
                // Flush before compressing, so every written byte is in the stream handed to
                // CompressStream.
                itemWriter.Flush();
                temp = OfficeSystemLibrary.CompressStream(orginalItemStream, ITEM, true);
                // Base64 grows the data by a third, rounded up to whole 4-character groups. For
                // example, 100 compressed bytes become 136 characters.
                return Convert.ToBase64String(temp.ToArray());
            }
            finally
            {
                if (itemWriter != null)
                {
                    itemWriter.Close();
                }
                if (orginalItemStream != null)
                {
                    orginalItemStream.Close();
                }
                if (temp != null)
                {
                    temp.Close();
                }
            }
        }

        /// <summary>
        /// This method serializes an OrderHeader into the stream passed.
        /// </summary>
        /// <param name="item">OrderHeader The OrderHeader instance to be serialized.</param>
        /// <param name="action">IActionWrapper The action wrapper to use to determine if there are files.</param>
        /// <param name="writer">The XmlWriter to serialize the item with.</param>
        private void WriteOrderSchema(OfficeSystemItem item, IActionWrapper action, XmlTextWriter writer)
        {
            //Create a reference to the Order Schema
            object orderSchema = null;

            if (item is IOfficeSystemElectronicOrder)
            {                
                IOfficeSystemElectronicOrder order = (IOfficeSystemElectronicOrder)item;

                // The Specified flags make XmlSerializer emit the optional eTonaOrderID element.
                // Leaving one false drops the value from the output.
                order.Header.eTonaDatabaseID = order.DatabaseID;
                order.Header.eTonaOrderID = order.TransactionID;
                order.Header.eTonaOrderIDSpecified = true;

                //Get a list of the file attachments, which are stored in the order object

                List<OfficeSystemFileAttachment> attachments = order.GetFileAttachments();
                // With no attachments, RelatedFileInformation is cleared so no earlier
                // file information is kept.
                order.Header.RelatedFileInformation = null;
                if( attachments != null && attachments.Count > 0)
                {
                    order.Header.RelatedFileInformation = new OrderHeaderFileInformation[attachments.Count];
                    for (int x = 0; x < attachments.Count; x++)
                    {
                        OfficeSystemFileAttachment attachment = attachments[x];
                        OrderHeaderFileInformation fileInfo = new OrderHeaderFileInformation();
                        // Only audiometer snapshots map to AudiometricData. Every other attachment
                        // type is sent as Miscellaneous.
                        if (attachment.AttachmentType == AttachmentType.AudiometerSnapshot)
                        {
                            fileInfo.AttachmentType = OrderHeaderFileInformationAttachmentType.AudiometricData;
                        }
                        else
                        {
                            fileInfo.AttachmentType = OrderHeaderFileInformationAttachmentType.Miscellaneous;
                        }
                        // The attachment description becomes OriginalName and the stored file name
                        // becomes the identifier.
                        fileInfo.OriginalName = attachment.Description;
                        fileInfo.FileIdentifier = attachment.FileName;
                        order.Header.RelatedFileInformation[x] = fileInfo;
                    }
                }
                orderSchema = order.Header;
            }
            if (item is OfficeSystemElectronicOrderItem)
            {
                IOfficeSystemElectronicOrderItem orderItem = (IOfficeSystemElectronicOrderItem)item;

                //Get the parent/associated Instrument order item
                IOfficeSystemElectronicOrderItem sibling = orderItem.Sibling;

                // The order item always carries its own transaction item ID, so it can be matched
                // to its stored record when read back.
                orderItem.OrderItem.eTonaOrderItemID = orderItem.TransactionItemID;
                orderItem.OrderItem.eTonaOrderItemIDSpecified = true;

                orderSchema = orderItem.OrderItem;
                if (sibling != null)
                {
                    // This links the item to its sibling by the sibling's transaction item ID,
                    // which must already be assigned when this item is saved.
                    orderItem.OrderItem.HASelection.RelatedeTonaOrderItemID = sibling.TransactionItemID;
                    orderItem.OrderItem.HASelection.RelatedeTonaOrderItemIDSpecified = true;
                }
                else
                {
                    //Workflow agent uses the option of -1 to signifiy a stand alone hearing aid order
                    orderItem.OrderItem.HASelection.RelatedeTonaOrderItemID = -1;
                    orderItem.OrderItem.HASelection.RelatedeTonaOrderItemIDSpecified = false;
                }
            }
            if (orderSchema != null)
            {
                // The serializer is built from the runtime type, so the root element is
                // OrderHeader or OrderItem. ReadXml recognizes the payload by exactly those names.
                XmlSerializer s = new XmlSerializer(orderSchema.GetType());
                s.Serialize(writer, orderSchema);
            }
        }
        #endregion


        #region Deserialization
        /// <summary>Deserializes the token from the action specified.</summary>
        /// <param name="action">IActionWrapper The action wrapper that holds and/or references the raw data provider.</param>
        /// <returns>OfficeSystemToken The token.</returns>
        public OfficeSystemToken DeserializeToken( IActionWrapper action )
        {
            // All deserialize calls share the instance fields. A value read by an earlier call
            // stays in place if the current call does not reach that element.
            Deserialize( action, DeserializationType.Token );
            return _token;
        }

        /// <summary>Deserializes the info from the action specified.</summary>
        /// <param name="action">IActionWrapper The action wrapper that holds and/or references the raw data provider.</param>
        /// <returns>OfficeSystemInfo The info.</returns>
        public OfficeSystemInfo DeserializeInfo( IActionWrapper action )
        {
            Deserialize( action, DeserializationType.Info );
            return _info;
        }

        /// <summary>Deserializes the item from the action specified.</summary>
        /// <param name="action">IActionWrapper The action wrapper that holds and/or references the raw data provider.</param>
        /// <returns>OfficeSystemItem The item.</returns>
        public OfficeSystemItem DeserializeItem( IActionWrapper action )
        {
            Deserialize( action, DeserializationType.Item );
            return _item;
        }

        /// <summary>Deserializes the item from the action specified.</summary>
        /// <param name="action">IActionWrapper The action wrapper that holds and/or references the raw data provider.</param>
        /// <param name="infoString">String The info string that was deserialized.</param>
        /// <param name="itemString">String The item string that was deserialized.</param>
        /// <param name="length">Int32 The length of the data.</param>
        /// <returns>OfficeSystemItem The item.</returns>
        public OfficeSystemItem DeserializeItem( IActionWrapper action, ref String infoString, ref String itemString,
                                                 ref Int32 length )
        {
            // Debug reads the whole document and also captures the raw strings.
            length = Deserialize( action, DeserializationType.Debug );
            // The ref strings are only filled when the caller passes a non-null value, such as
            // String.Empty. Passing null opts out.
            if( infoString != null )
                infoString = _infoString;
            if( itemString != null )
                itemString = _itemString;
            return _item;
        }

        /// <summary>Deserializes the specified information from the action provided.</summary>
        /// <param name="action">IActionWrapper The action wrapper that holds and/or references the raw data provider.</param>
        /// <param name="type">DeserializationType The type of deserialization being requested.</param>
        private int Deserialize( IActionWrapper action, DeserializationType type )
        {
            // Claim the private data, make sure it exists.
            byte[] xml = action.PrivateData;
            int length = 0;
            // Without private data, nothing is read and 0 is returned. The item returned is
            // whatever _item already held.
            if( xml == null ) return 0;
            length = xml.Length;

            // Declare the variables.
            MemoryStream stream = null;
            XmlTextReader reader = null;


            try
            {

                // Create a stream to deserialize.
                stream = new MemoryStream( xml, 0, xml.Length );
                reader = new XmlTextReader( stream );
                // With no resolver, external DTDs and entities in stored data are never fetched.
                reader.XmlResolver = null;

                // Read the Xml.
                ReadXml( reader, type );

                // Short circuit if only info or token requested.
                if( type == DeserializationType.Token || type == DeserializationType.Info )
                    return length;
                // Update the item with its info, initials, and dates.
                _item.SetInfo( _info );
                _item.SetUserInitials( action.UserInitials );
                _item.SetCreateDate( action.CreateDate );
                _item.SetActionGroup(action.ActionGroup);
                _item.SetLastModifiedDate( action.LastModifiedDate );
                _item.SetNeedsFetch( false );

                // Check for extra info.
                if( action is ITransactionWrapper )
                {
                    // Grab the wrapper and its info.
                    ITransactionWrapper wrap = (ITransactionWrapper)action;
                    int orderId = wrap.TransactionID;
                    ElectronicOrderState state = (ElectronicOrderState)wrap.OrderState;
                    ( (OfficeSystemElectronicOrder)_item ).SetTransactionID( orderId );
                    ( (OfficeSystemElectronicOrder)_item ).SetOrderState( state );
                }
                // The same rule applies here: a transaction item wrapper must hold an
                // OfficeSystemElectronicOrderItem.
                if( action is ITransactionItemWrapper )
                {
                    // Grab the wrapper and its info.
                    ITransactionItemWrapper wrap = (ITransactionItemWrapper)action;
                    int orderId = wrap.TransactionID;
                    int orderItemId = wrap.TransactionItemID;
                    ( (OfficeSystemElectronicOrderItem)_item ).SetTransactionID( orderId );
                    ( (OfficeSystemElectronicOrderItem)_item ).SetTransactionItemID( orderItemId );
                }
                // We no longer need to save the item.
                _item.SetDirty( false );

                // Short circuit, we are done.
                if( type == DeserializationType.Item ) 
                    return length;
                // Grab the Xml strings.
                _infoString = Encoding.UTF8.GetString( stream.ToArray() );

                return length;
            }
            finally
            {
                // Close the readers.
                if (reader != null) reader.Close();
                if (stream != null) stream.Close();
            }
        }

        /// <summary>
        /// This method reads the Xml from the reader specified.
        /// </summary>
        /// <param name="reader">XmlReader The reader to read the xml from.</param>
        /// <param name="type">DeserializationType The type of deserialization being requested.</param>
        private void ReadXml( XmlReader reader, DeserializationType type )
        {
            // Read through all the Xml.
            while( !reader.EOF )
            {
                // Read first, then inspect the node. The loop ends once the reader reports EOF.
                reader.Read();

                // If this is a start element. Determine what its doing.
                if(reader.NodeType == XmlNodeType.Element)
                {
                    switch(reader.Name)
                    {
                        case INFO:
                            {
                                // Token is written before Info and must be read first, because the
                                // info is linked to _token and an Info request checks it.
                                if( type != DeserializationType.Token )
                                {
                                    // This moves from the wrapper element onto the serialized
                                    // object that XmlTextSerializer expects to start at.
                                    reader.Read();
                                    _info = (OfficeSystemInfo)XmlTextSerializer.Deserialize( reader );
                                    _info.Token = _token;
                                    // An Info request stops at the first Info whose token is not
                                    // empty. Otherwise reading continues through the rest of the
                                    // document.
                                    if( ( type == DeserializationType.Info) && _token.IsEmpty == false )
                                        return;
                                }
                                break;
                            }
                        case TOKEN:
                            {
                                reader.Read();
                                _token = (OfficeSystemToken)XmlTextSerializer.Deserialize( reader );
                                if( type == DeserializationType.Token ) return;
                                break;
                            }
                        case ITEM:
                            {
                                // This moves onto the CDATA node, whose Value is the Base64 text.
                                reader.Read();
                                // Declare Base64 decoding variables.
                                MemoryStream inputStream = null;
                                MemoryStream GzipStream = null;
                                XmlTextReader itemReader = null;
                                try
                                {
                                    inputStream = new MemoryStream(Convert.FromBase64String(reader.Value));
                                    GzipStream = OfficeSystemLibrary.ExpandStream(inputStream, ITEM);

                                    itemReader = new XmlTextReader(GzipStream);
                                    itemReader.XmlResolver = null;

                                    // An existing instance is reused, so deserialization updates
                                    // the object other code already holds.
                                    if(_item == null)
                                    {
                                        _item = OfficeSystemRoot.Instance.FindExistingItem(_token.TokenID);
                                    }
                                    itemReader.Read();
                                    _item = (OfficeSystemItem)XmlTextSerializer.Deserialize(_item, itemReader);
                                    if( type == DeserializationType.Debug )
                                        _itemString = Encoding.UTF8.GetString( GzipStream.ToArray() );
                                }
                                finally
                                {
                                    // Close the streams.
                                    if (itemReader != null) itemReader.Close();
                                    if (GzipStream != null) GzipStream.Close();
                                    if (inputStream != null) inputStream.Close();
                                }

                                break;
                            }
                        case ORDER_SCHEMA:
                        {
                            // The writer emits no indentation, so the next node is the child
                            // element itself. Whitespace here would match neither branch, and the
                            // payload would be skipped.
                            reader.Read();
                            if (reader.Name == ORDER_HEADER)
                            {
                                XmlSerializer serializerHeader = new XmlSerializer(typeof(Zenrovio.Shared.OrderSchema.OrderHeader));
                                // XmlSerializer consumes the whole element and leaves the reader
                                // after it for the outer loop.
                                Zenrovio.Shared.OrderSchema.OrderHeader orderHeader = (Zenrovio.Shared.OrderSchema.OrderHeader)serializerHeader.Deserialize(reader);
                                // A header read for an item that is not an order is parsed and
                                // dropped.
                                if (_item is OfficeSystemElectronicOrder)
                                {
                                    ((OfficeSystemElectronicOrder)_item).SetOrderHeader(orderHeader);
                                }                                   
                            }
                            else if (reader.Name == ORDER_ITEM)
                            {
                                XmlSerializer serializerItem = new XmlSerializer(typeof(Zenrovio.Shared.OrderSchema.OrderItem));
                                Zenrovio.Shared.OrderSchema.OrderItem orderItem = (Zenrovio.Shared.OrderSchema.OrderItem)serializerItem.Deserialize(reader);
                                if(_item is OfficeSystemElectronicOrderItem)
                                {
                                    ((OfficeSystemElectronicOrderItem)_item).SetOrderItem(orderItem);
                                }
                            }
                            break;
                        }
                    }
                }
            }
        }
        #endregion

    }
}
