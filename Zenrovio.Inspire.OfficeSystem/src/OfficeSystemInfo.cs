using System;
using System.ComponentModel;
using System.Xml;

namespace Zenrovio.Inspire.OfficeSystem
{
	#region class OfficeSystemInfo

	/// <summary>
	/// This class is used by all of the domain classes to store information about the current record.
	/// </summary>
	[ReadOnly( true )]
	public sealed class OfficeSystemInfo : Zenrovio.Framework.Xml.IXmlTextSerializable, ISerializationCacheable
	{

		#region xml definitions
		//Element names
		private const string ASSEMBLY = "Assembly";
		private const string TOKEN = "Token";
		private const string SPECIFIC_TYPE = "SpecificType";
		private const string XML_ERROR = "The object cannot be deserialized from the XML provided.";
		private const string DESCRIPTION = "Description";
		private const string CUSTOM_DESCRIPTION = "CustomDescription";
		private const string PRODUCT_NAME = "ProductName";
		private const string QUANTITY = "Quantity";
		private const string SIDE = "Side";
		private const string SIBLING = "Sibling";
		private const string PARENT = "Parent";
		private const string STOCK_ITEM = "StockItem";
		private const string VALUE = "Value";
		private const string PRODUCT_FAMILY = "ProductFamily";
		#endregion

		#region local fields
		private OfficeSystemToken _token;
		private string _description;
		private string _customDescription;
		private string _productName;
		private int _quantity;
		private bool _stockItem;
		private OfficeSystemSide _side;
		private OfficeSystemItem _sibling;
		private OfficeSystemToken _siblingToken;
		private OfficeSystemBaseItem _parent;
		private OfficeSystemToken _parentToken;
		private OfficeSystemType _specificType;
		private int _productFamily = -1;
		#endregion


		/// <summary>
		/// This constructor is for deserialization only. Token stays unset until ReadXml fills it;
		/// other fields take their Initialize defaults.
		/// </summary>
		private OfficeSystemInfo() { Initialize(); }

		/// <summary>
		/// Simple constructor
		/// </summary>
		/// <param name="specificType"></param>
		public OfficeSystemInfo( OfficeSystemType specificType )
		{
			Initialize();

			//Add token
			this._token = OfficeSystemToken.NewToken;

			this._specificType = specificType;
		}

		/// <summary>
		/// Constructor with specified token
		/// </summary>
		/// <param name="token"></param>
		/// <param name="specificType"></param>
		public OfficeSystemInfo( OfficeSystemToken token, OfficeSystemType specificType )
		{
			// The token must not be null, because IsNew, CreateDate, SessionDate and ToString all
			// read through it.
			if( token == null )
			{
				throw new ArgumentNullException( TOKEN );
			}

			Initialize();

			//Add token
			this._token = token;

			this._specificType = specificType;
		}

		/// <summary>
		/// These defaults are the "absent" values WriteXml checks. If one is changed, the matching
		/// check in WriteXml must change too.
		/// </summary>
		private void Initialize()
		{
			_description = string.Empty;
			_customDescription = null;
			_productName = string.Empty;
			_quantity = 0;
			_sibling = null;
			_side = OfficeSystemSide.Unknown;
			_parent = null;
			_stockItem = false;
			_productFamily = -1;
		}

		/// <summary>
		/// Information about the object.
		/// </summary>
		public OfficeSystemToken Token
		{
			get
			{
				return _token;
			}
			set
			{
				if( value == null )
				{
					throw new ArgumentNullException( VALUE );
				}
				_token = value;
			}
		}

		/// <summary>
		/// Deal with token
		/// </summary>
		public bool IsNew
		{
			get
			{
				return Token.IsNew;
			}
			set
			{
				Token.SetIsNew( value );
			}
		}

		/// <summary>
		/// Provide create date if not defined
		/// </summary>
		public System.DateTime CreateDate
		{
			get
			{
				return Token.CreateDate;
			}
			set
			{
				Token.SetCreateDate( value );
			}
		}

		/// <summary>
		/// Provide session date if not defined
		/// </summary>
		public System.DateTime SessionDate
		{
			get
			{
				return Token.SessionDate;
			}
			set
			{
				Token.SetSessionDate( value );
			}
		}

		/// <summary>
		/// Each OfficeSystemItem object may have a specific intended use.
		/// </summary>
		public OfficeSystemType SpecificType
		{
			get
			{
				return _specificType;
			}
			set
			{
				_specificType = value;
			}
		}

		/// <summary>
		/// Each OfficeSystemItem object may have a description.
		/// </summary>
		public string Description
		{
			get
			{
				return _description;
			}
			set
			{
				_description = value;
			}
		}

		/// <summary>
		/// Each OfficeSystemItem object may have a user-defined description.
		/// </summary>
		public string CustomDescription
		{
			get
			{
				return _customDescription;
			}
			set
			{
				_customDescription = value;
			}
		}

		/// <summary>
		/// ProductFamily integer used for Select page
		/// </summary>
		public int ProductFamily
		{
			get
			{
				return _productFamily;
			}
			set
			{
				_productFamily = value;
			}
		}

		/// <summary>
		/// Each OfficeSystemItem object may have an associated product.
		/// </summary>
		public string ProductName
		{
			get
			{
				return _productName;
			}
			set
			{
				_productName = value;
			}
		}

		/// <summary>
		/// Each OfficeSystemItem object may have a quantity value.
		/// </summary>
		public int Quantity
		{
			get
			{
				return _quantity;
			}
			set
			{
				_quantity = value;
			}
		}

		/// <summary>
		/// Each OfficeSystemItem object may be associated with a side.
		/// </summary>
		public OfficeSystemSide Side
		{
			get
			{
				return _side;
			}
			set
			{
				_side = value;
			}
		}

		/// <summary>
		/// Get the item that is on the opposite side.
		/// </summary>
		public OfficeSystemItem Sibling
		{
			get
			{
				// The sibling is loaded lazily from the token only while no item is cached. Once a
				// sibling is found, it stays cached until Sibling is set again.
				if( _sibling == null && _siblingToken != null )
				{
					// if we dont have a sibling item, try loading the sibling token via the library
					_sibling = OfficeSystemLibrary.Instance.CreateItem( _siblingToken );

					if( _sibling == null )
					{
						// we didn't get anything so try walking the clients item list to try and locate the sibling object using the sibling token as a compare filter
						FindSibling();
					}
					else
					{
						// we loaded our sibling but we dont have a match on our sibling's sibling token so try doing a walk again to see if we can locate a different one
						if( !this.Token.Equals( _sibling.Info._siblingToken ) && this.Side == OfficeSystemSide.Unknown )
						{
							FindSibling();
						}
					}
				}
				return _sibling;
			}
			set
			{
				// The token is kept in step with the item, so clearing the sibling also clears the
				// stored link.
				_sibling = value;

				if( _sibling == null )
				{
					_siblingToken = null;
				}
				else
				{
					_siblingToken = _sibling.Token as OfficeSystemToken;
				}
			}
		}

		/// <summary>
		/// Use the sibling token to match a sibling item held onto the current clients associated items collection
		/// </summary>
		private void FindSibling()
		{
			// loop over the associated items on the current session client
			foreach( OfficeSystemItem item in OfficeSystemRoot.Instance.CurrentClient.AssociatedItems )
			{
				// check if the sibling token is a match for the item
				if( this.Token.Equals( item.Info._siblingToken ) )
				{
					// get the item by creating it via the library
					OfficeSystemItem localItem = OfficeSystemRoot.Instance.CreateItem( item.Token ) as OfficeSystemItem;

					// if by some edge item we still dont have the item then break early so we dont set the value to null
					if( localItem == null )
					{
						break;
					}

					// set our sibling item based on whats been found matched
					this.Sibling = localItem;

					return;
				}
			}
		}

		/// <summary>
		/// The parent object.
		/// </summary>
		public OfficeSystemBaseItem Parent
		{
			get
			{
				if( _parent == null && _parentToken != null )
				{
					_parent = OfficeSystemLibrary.Instance.CreateItem( _parentToken );
				}
				return _parent;
			}
			set
			{
				_parent = value;
				// Only OfficeSystemItem parents keep a token. Any other parent type clears the
				// token, so that parent is not restored after a reload.
				if( _parent is OfficeSystemItem )
				{
					_parentToken = ( (OfficeSystemItem)_parent ).Token as OfficeSystemToken;
				}
				else
				{
					_parentToken = null;
				}
			}
		}
		/// <summary>
		/// Get\Set parent token
		/// </summary>
		public OfficeSystemToken ParentToken
		{
			get
			{
				return _parentToken;
			}
			set
			{
				_parentToken = value;
			}
		}

		/// <summary>
		/// Get\Set sibling token
		/// </summary>
		public OfficeSystemToken SiblingToken
		{
			get
			{
				return _siblingToken;
			}
			private set
			{
				_siblingToken = value;
			}
		}

		/// <summary>
		/// Indicates if this item is a stock item.
		/// </summary>
		public bool StockItem
		{
			get
			{
				return _stockItem;
			}
			set
			{
				_stockItem = value;
			}
		}

		/// <summary>
		/// Treat the current item as new by assigning a new token to it.
		/// </summary>
		public void SetNew()
		{
			Token.SetNew();
		}

		public void Save()
		{
			Token.Save();
		}

		public override string ToString()
		{
			return Token.TokenID.ToString();
		}

		#region IXmlSerializable Members

		public SerializationCacheContext CacheContext { get; set; }

		#region ReadXml
		public void ReadXml( XmlReader reader )
		{
			string name = reader.Name;
			if( !reader.MoveToAttribute( ASSEMBLY ) )
			{
				throw new System.Runtime.Serialization.SerializationException( XML_ERROR );
			}

			string assembly = reader.Value;
			// The type is resolved from the Assembly attribute and the element name. If the XML
			// was written for a different class, it is rejected rather than read into this one.
			Type t = Zenrovio.Framework.Xml.XmlTextSerializer.ResolveType( assembly, name );
			if( this.GetType() != t )
			{
				throw new System.Runtime.Serialization.SerializationException( XML_ERROR );
			}

			// Scans forward until the end tag that has the same name as the start element. Nested
			// elements with that name are handled inside ReadXmlElement, so they never reach this
			// check.
			while( !reader.EOF )
			{
				reader.Read();
				//break out of the deserialize loop when the 'end element' for the current object is reached.
				if( reader.Name == name && reader.NodeType == XmlNodeType.EndElement )
				{
					// Moves past the end tag so that the caller's reader is left on the node that
					// follows this object.
					reader.Read();
					break;
				}
				if( reader.NodeType == XmlNodeType.Element )
				{
					ReadXmlElement( reader );
				}
			}
		}
		#endregion

		#region WriteXml
		public void WriteXml( XmlWriter writer )
		{
			// Any field still at its Initialize default is not written. On read it keeps that
			// default, so a round trip gives back the same values.
			if( this.SpecificType != OfficeSystemType.Unknown )
			{
				writer.WriteStartElement( SPECIFIC_TYPE );
				writer.WriteAttributeString( VALUE, this.SpecificType.ToString() );
				writer.WriteEndElement();
			}
			if( this.ProductName != string.Empty )
			{
				writer.WriteStartElement( PRODUCT_NAME );
				writer.WriteAttributeString( VALUE, this.ProductName );
				writer.WriteEndElement();
			}

			if( this.ProductFamily != -1 )
			{
				writer.WriteStartElement( PRODUCT_FAMILY );
				writer.WriteAttributeString( VALUE, this.ProductFamily.ToString( System.Globalization.CultureInfo.InvariantCulture ) );
				writer.WriteEndElement();
			}

			if( this.Description != string.Empty )
			{
				writer.WriteStartElement( DESCRIPTION );
				writer.WriteAttributeString( VALUE, this.Description );
				writer.WriteEndElement();
			}
			// The check is against null, not empty. An empty custom description is still written,
			// and it reads back as empty rather than null.
			if( this.CustomDescription != null )
			{
				writer.WriteStartElement( CUSTOM_DESCRIPTION );
				writer.WriteAttributeString( VALUE, this.CustomDescription );
				writer.WriteEndElement();
			}
			if( this.Quantity != 0 )
			{
				writer.WriteStartElement( QUANTITY );
				writer.WriteAttributeString( VALUE, XmlConvert.ToString( this.Quantity ) );
				writer.WriteEndElement();
			}
			if( this.Side != OfficeSystemSide.Unknown )
			{
				writer.WriteStartElement( SIDE );
				writer.WriteAttributeString( VALUE, this.Side.ToString() );
				writer.WriteEndElement();
			}
			if( this.StockItem )
			{
				writer.WriteStartElement( STOCK_ITEM );
				writer.WriteAttributeString( VALUE, this.StockItem.ToString() );
				writer.WriteEndElement();
			}
			// Reading Parent or Sibling here can load the item through the library. Writing can
			// therefore fill the cached fields as a side effect.
			if( this.Parent != null )
			{
				OfficeSystemItem item = this.Parent as OfficeSystemItem;
				// Links to deleted items, or to a parent that is not an OfficeSystemItem, are left
				// out, so the saved XML never names a deleted partner.
				if( item != null && !item.IsDeleted )
				{
					OfficeSystemToken token = item.Token as OfficeSystemToken;

					writer.WriteStartElement( PARENT );
					Zenrovio.Framework.Xml.XmlTextSerializer.Serialize( token, writer );
					writer.WriteEndElement();
				}
			}
			if( this.Sibling != null && !this.Sibling.IsDeleted )
			{
				OfficeSystemToken token = this.Sibling.Token as OfficeSystemToken;

				writer.WriteStartElement( SIBLING );
				Zenrovio.Framework.Xml.XmlTextSerializer.Serialize( token, writer );
				writer.WriteEndElement();
			}
		}
		#endregion

		#region ReadXmlElement
		public bool ReadXmlElement( XmlReader reader )
		{
			if( reader.Name == SPECIFIC_TYPE )
			{
				reader.MoveToAttribute( VALUE );
				this.SpecificType = (OfficeSystemType)Enum.Parse( typeof( OfficeSystemType ), reader.Value, false );
				return true;
			}

			if( reader.Name == DESCRIPTION )
			{
				reader.MoveToAttribute( VALUE );
				this.Description = reader.Value;
				return true;
			}

			if( reader.Name == CUSTOM_DESCRIPTION )
			{
				reader.MoveToAttribute( VALUE );
				this.CustomDescription = reader.Value;
				return true;
			}

			if( reader.Name == PRODUCT_NAME )
			{
				reader.MoveToAttribute( VALUE );
				this.ProductName = reader.Value;
				return true;
			}

			if( reader.Name == PRODUCT_FAMILY )
			{
				reader.MoveToAttribute( VALUE );
				// An empty value returns false and leaves ProductFamily at -1. Because -1 is never
				// written, it always means "not set".
				if( System.String.IsNullOrEmpty( reader.Value ) )
				{
					return false;
				}

				this.ProductFamily = Int32.Parse( reader.Value, System.Globalization.CultureInfo.InvariantCulture );
				return true;
			}

			if( reader.Name == QUANTITY )
			{
				reader.MoveToAttribute( VALUE );
				// This is read as an int, matching the int that is written.
				this.Quantity = XmlConvert.ToInt32( reader.Value );
				return true;
			}

			if( reader.Name == SIDE )
			{
				reader.MoveToAttribute( VALUE );
				this.Side = (OfficeSystemSide)Enum.Parse( typeof( OfficeSystemSide ), reader.Value, false );
				return true;
			}

			if( reader.Name == STOCK_ITEM )
			{
				reader.MoveToAttribute( VALUE );
				this.StockItem = bool.Parse( reader.Value );
				return true;
			}

			if( reader.Name == PARENT )
			{
				// Reading steps into the child element, so the nested token is deserialized from
				// its own start tag.
				reader.Read();
				object token = Zenrovio.Framework.Xml.XmlTextSerializer.Deserialize( reader );
				this.ParentToken = (OfficeSystemToken)token;
				return true;
			}

			if( reader.Name == SIBLING )
			{
				reader.Read();
				object token = Zenrovio.Framework.Xml.XmlTextSerializer.Deserialize( reader );
				this.SiblingToken = (OfficeSystemToken)token;
				return true;
			}

			//handles upgrade scenario: ItemTypeCode replaces SpecificType
			if( reader.Name == "ItemTypeCode" )
			{
				reader.MoveToAttribute( VALUE );
				switch( reader.Value )
				{
					case "Order":
						this.SpecificType = OfficeSystemType.Order;
						return true;
					case "OtherInformation":
						this.SpecificType = OfficeSystemType.DataLogger;
						return true;
					case "HISelectionLeft":
					case "HISelectionRight":
						this.SpecificType = OfficeSystemType.HearingAid;
						return true;
					case "HIFittingLeft":
					case "HIFittingRight":
						this.SpecificType = OfficeSystemType.Fitting;
						return true;
					default:
						return false;
				}
			}

			return false;
		}
		#endregion

		#endregion
	}
	#endregion
}
