using System.ComponentModel;
using System.Drawing.Design;
using System.Text;
using System.Xml;
using Zenrovio.Framework;
using Zenrovio.Framework.Xml;

namespace Zenrovio.Inspire.OfficeSystem
{
    /// <summary>
    /// This class represents a selection product.  A selection product is any product that
    /// is used for billing, or which is selectable from Spreadsheet.
    /// </summary>
    public abstract class OfficeSystemSelection : OfficeSystemItem, IOfficeSystemSelection
    {
        #region Constants
        private const string WARRANTY = "Warranty";
        private const string PART_NUMBER = "PartNumber";
        private const string VALUE = "Value";

        private const string ELECTRONIC_TOKEN = "ElectronicToken";
        #endregion

        #region Vars
        private string _partNumber;
        private IXmlTextSerializable _warranty;
        private OfficeSystemToken _electronicToken;
        private OfficeSystemElectronicOrderItem _electronicItem;
        #endregion

        /// <summary>
        /// Initializes the object with an informational packet.
        /// </summary>
        /// <param name="info">The information packet passed in.</param>
        public OfficeSystemSelection( OfficeSystemInfo info ) : base( info )
        {
        }

        /// <summary>
        /// Initializes the object to default state.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // Every new selection starts with a quantity of 1 and an empty part number, not null.
            Quantity = 1;
            _partNumber = string.Empty;
        }

        #region Operations
        /// <summary>
        /// Gets the name of the product that this action represents.
        /// </summary>
        /// <value>The name of the product that this action represents.</value>
        [ReadOnly( true ), Category( "Data" ), Description( "The name of the product that this action represents." )]
        public string ProductName
        {
            get { return Info.ProductName; }
            set
            {
                // The comparison is taken before assignment so that the item is marked dirty only
                // on a real change; setting the same value leaves the dirty state untouched.
                bool dirtyCheck = OfficeSystemItem.DirtyCheck( Info.ProductName, value );
                Info.ProductName = value;
                if( dirtyCheck == true )
                {
                    this.SetDirty( true );
                }
            }
        }

        /// <summary>
        /// Gets the family of the product that this action represents.
        /// </summary>
        /// <value>The family of the product that this action represents.</value>
        [ReadOnly( true ), Category( "Data" ), Description( "The family of the product that this action represents." )]
        public int ProductFamily
        {
            get { return Info.ProductFamily; }
            set
            {
                bool dirtyCheck = OfficeSystemItem.DirtyCheck( Info.ProductFamily, value );
                Info.ProductFamily = value;
                if( dirtyCheck == true )
                {
                    this.SetDirty( true );
                }
            }
        }

        /// <summary>
        /// Gets the number of these items to order.
        /// </summary>
        /// <value>The number of these items to to order.</value>
        [ReadOnly( true ), Category( "Data" ), Description( "The number of these items to order." )]
        public int Quantity
        {
            get { return Info.Quantity; }
            set
            {
                bool dirtyCheck = OfficeSystemItem.DirtyCheck( Info.Quantity, value );
                Info.Quantity = value;
                if( dirtyCheck == true )
                {
                    this.SetDirty( true );
                }
            }
        }

        /// <summary>
        /// Gets a descriptive string that contains the name of the product this selection represents.
        /// </summary>
        /// <value>A descriptive string that contains the name of the product this selection represents.</value>
        public override string Description
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                sb.Append( this.ProductName );
                return sb.ToString();
            }
        }       

        /// <summary>
        /// Gets indicates whether the selection is a stock item or not.
        /// </summary>
        /// <value>Indicates whether the selection is a stock item or not.</value>
        [ReadOnly( true ), Category( "Data" ), Description( "Indicates whether the selection is a stock item or not." )]
        public bool StockItem
        {
            get { return Info.StockItem; }
            set
            {
                bool dirtyCheck = OfficeSystemItem.DirtyCheck( Info.StockItem, value );
                Info.StockItem = value;
                if( dirtyCheck == true )
                {
                    this.SetDirty( true );
                }
            }
        }

        /// <summary>
        /// Gets indicates the part number if the item is stock.
        /// </summary>
        /// <value>Indicates the part number if the item is stock.</value>
        [ReadOnly( true ), Category( "Data" ), Description( "Indicates the part number if the item is stock." )]
        public string PartNumber
        {
            get { return _partNumber; }
            set
            {
                bool dirtyCheck = OfficeSystemItem.DirtyCheck( _partNumber, value );
                _partNumber = value;
                if( dirtyCheck == true )
                {
                    this.SetDirty( true );
                }
            }
        }

        /// <summary>
        /// Accesses an audiology warranty object.
        /// </summary>
        /// <value>An audiology warranty object.</value>
        [ReadOnly( true ), Category( "Data" ), Description( "An audiology warranty object." )]
        public IXmlTextSerializable Warranty
        {
            get { return _warranty; }
            set
            {
                bool dirtyCheck = OfficeSystemItem.DirtyCheck(_warranty, value);
                _warranty = value;
                if (dirtyCheck == true)
                {
                    this.SetDirty(true);
                }
            }
        }

        /// <summary>
        /// The token for the electronically sent item
        /// associated with this item.
        /// </summary>
        [ReadOnly(true), Category("Relationships"), Description("The Token for the electronically sent item.")]
        public IOfficeSystemToken ElectronicToken
        {
            get { return _electronicToken; }
        }

        /// <summary>
        /// The electronically sent item associated
        /// with this item.
        /// </summary>
        [ReadOnly(true), Category("Relationships"), Description("The electronically sent item.")]
        public IOfficeSystemElectronicOrderItem ElectronicItem
        {
            get
            {
                // The electronic item is created lazily from its token and cached until
                // SetElectronicItem replaces it.
                if (ElectronicToken == null)
                    return null;

                if (_electronicItem == null)
                    _electronicItem = (OfficeSystemElectronicOrderItem)OfficeSystemLibrary.Instance.CreateItem(_electronicToken);

                return _electronicItem;
            }
        }

        /// <summary>
        /// Sets the electornic item that is associated with this product.
        /// </summary>
        /// <param name="item">The electronic item to set, or null to clear.</param>
        /// <remarks>This object is marked as dirty so that when parents
        /// are saved it will be picked up.</remarks>
        public void SetElectronicItem(OfficeSystemElectronicOrderItem item)
        {
            // The token is kept in step with the item: null clears both, and otherwise the token
            // is taken from the item.
            bool dirty = DirtyCheck(item, _electronicItem);

            _electronicItem = item;
            if (item == null)
                _electronicToken = null;
            else
                _electronicToken = (OfficeSystemToken) item.Token;

            if (dirty == true)
            {
                this.SetDirty(true);
            }
        }
        
        /// <summary>
        /// Sets all the fields in the item to new empty values.
        /// </summary>
        public override void SetToNew()
        {
            BeginEventTransaction();
            try
            {
                base.SetToNew();
                SetElectronicItem(null);
            }
            finally
            {
                EndEventTransaction( true );
            }
        }

        /// <summary>
        /// Allows members to independently set the IsNew state without calling SetToNew.  
        /// </summary>
        /// <param name="isNew">The new IsNew state.</param>
        public override void SetNew(bool isNew)
        {
            base.SetNew(isNew);

            // When electronic ordering is on, an item re-marked as new drops its link to an
            // electronic item that was already sent (one that is not new), so the link is not
            // carried over to the copy.
            if (isNew && OfficeSystemRoot.Instance.ElectronicOrderingEnabled && ElectronicItem != null && !ElectronicItem.IsNew)
            {
                SetElectronicItem(null);
            }
        }

        /// <summary>
        /// Writes the current object data to an XML stream.
        /// </summary>
        /// <param name="writer">Two way communication stream to XML data.</param>
        public override void WriteXml( XmlWriter writer )
        {
            base.WriteXml( writer );

            // Serialize any extension settings
            if ( PartNumber != string.Empty)
            {
                writer.WriteStartElement( PART_NUMBER );
                writer.WriteAttributeString( VALUE, PartNumber );
                writer.WriteEndElement();
            }

            if ( _warranty != null )
            {
                // See if the Warranty exists, if so write the start element...
                writer.WriteStartElement( WARRANTY );
                XmlTextSerializer.Serialize( _warranty, writer );
                writer.WriteEndElement();
            }

            if (_electronicToken != null)
            {
                writer.WriteStartElement(ELECTRONIC_TOKEN);
                XmlTextSerializer.Serialize(_electronicToken, writer);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Populates the object data from the XML file provided through the XmlReader.
        /// </summary>
        /// <param name="reader">The XmlReader to read data from.</param>
        /// <returns>TRUE is the object read the current XML element, FALSE if not</returns>
        /// <remarks>
        /// The reader is positioned on the element that may need to be processed.
        /// </remarks>
        public override bool ReadXmlElement( XmlReader reader )
        {
            // Deserialize any extension settings
            if ( reader.Name == PART_NUMBER )
            {
                // This assumes the Value attribute is present; if it is absent, MoveToAttribute
                // leaves the reader where it was and reader.Value is read from that position.
                reader.MoveToAttribute( VALUE );
                PartNumber = reader.Value;

                return true;
            }
            else if ( reader.Name == WARRANTY )
            {
                // Move the cursor to the next element. This will be the element to process
                reader.Read();    
                // Assigning the field directly bypasses the Warranty setter, so loading does not
                // mark the item dirty.
                _warranty = XmlTextSerializer.Deserialize( reader );
                 
               return true;
            }
            else if (reader.Name == ELECTRONIC_TOKEN)
            {
                reader.Read();
                // This branch returns true, so the base class is not offered the same element.
                _electronicToken = (OfficeSystemToken) XmlTextSerializer.Deserialize(reader);

                return true;
            }

            return base.ReadXmlElement( reader );
        }
        #endregion

    }
}
