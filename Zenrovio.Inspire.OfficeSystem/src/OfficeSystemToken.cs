using System;
using System.Xml;

namespace Zenrovio.Inspire.OfficeSystem
{
	/// <summary>
	/// Identity of a stored office system item: its id, the dates of its record and whether it has
	/// been saved yet. Two tokens are equal when their ids are equal.
	/// </summary>
	public sealed class OfficeSystemToken : IOfficeSystemToken, Zenrovio.Framework.Xml.IXmlTextSerializable
	{
		private const string TOKEN_ID = "TokenID";
		private const string CREATE_DATE = "CreateDate";
		private const string SESSION_DATE = "SessionDate";
		private const string VALUE = "Value";

		private Guid _tokenID;
		private bool _isNew;
		private DateTime _createDate;
		private DateTime _sessionDate;

		/// <summary>
		/// For deserialization only; ReadXml fills the fields.
		/// </summary>
		private OfficeSystemToken() { }

		/// <summary>
		/// A token for the item with the given id; it counts as new until it is saved. Its session date is the day
		/// it is made, as a session's date (ProHear.NET's FindAction compares it with the date of each session).
		/// </summary>
		public OfficeSystemToken( Guid tokenID )
		{
			_tokenID = tokenID;
			_isNew = true;
			_createDate = DateTime.Now;
			_sessionDate = _createDate.Date;
		}

		/// <summary>
		/// A new token with a new id.
		/// </summary>
		public static OfficeSystemToken NewToken
		{
			get { return new OfficeSystemToken( Guid.NewGuid() ); }
		}

		public Guid TokenID { get { return _tokenID; } }

		public bool IsEmpty { get { return _tokenID == Guid.Empty; } }

		public bool IsNew { get { return _isNew; } }

		public DateTime CreateDate { get { return _createDate; } }

		public DateTime SessionDate { get { return _sessionDate; } }

		public SerializationCacheContext CacheContext { get; set; }

		public void SetIsNew( bool isNew )
		{
			_isNew = isNew;
		}

		public void SetCreateDate( DateTime createDate )
		{
			_createDate = createDate;
		}

		public void SetSessionDate( DateTime sessionDate )
		{
			_sessionDate = sessionDate;
		}

		/// <summary>
		/// Gives the token a new id, so the item is stored as a new record.
		/// </summary>
		public void SetNew()
		{
			_tokenID = Guid.NewGuid();
			_isNew = true;
		}

		/// <summary>
		/// Marks the token as belonging to a stored record.
		/// </summary>
		public void Save()
		{
			_isNew = false;
		}

		/// <summary>
		/// The copy keeps id, dates and state but is tied to no serialization pass.
		/// </summary>
		public object Clone()
		{
			OfficeSystemToken copy = (OfficeSystemToken)MemberwiseClone();
			copy.CacheContext = null;
			return copy;
		}

		public override bool Equals( object obj )
		{
			IOfficeSystemToken other = obj as IOfficeSystemToken;
			return other != null && other.TokenID == _tokenID;
		}

		public override int GetHashCode()
		{
			return _tokenID.GetHashCode();
		}

		/// <summary>
		/// Tokens are equal when their ids are, as the libraries compare a stored action's token with the one they
		/// look for; null equals only null.
		/// </summary>
		public static bool operator ==( OfficeSystemToken token, IOfficeSystemToken other )
		{
			return ReferenceEquals( token, null ) ? ReferenceEquals( other, null ) : token.Equals( other );
		}

		public static bool operator !=( OfficeSystemToken token, IOfficeSystemToken other )
		{
			return !( token == other );
		}

		public override string ToString()
		{
			return _tokenID.ToString();
		}

		/// <summary>
		/// A token read back from XML belongs to a stored record, so it is not new.
		/// </summary>
		public void ReadXml( XmlReader reader )
		{
			string name = reader.Name;
			_isNew = false;
			if( reader.IsEmptyElement )
			{
				reader.Read();
				return;
			}
			while( !reader.EOF )
			{
				reader.Read();
				if( reader.Name == name && reader.NodeType == XmlNodeType.EndElement )
				{
					reader.Read();
					break;
				}
				if( reader.NodeType == XmlNodeType.Element && reader.GetAttribute( VALUE ) != null )
				{
					string value = reader.GetAttribute( VALUE );
					if( reader.Name == TOKEN_ID )
					{
						_tokenID = new Guid( value );
					}
					else if( reader.Name == CREATE_DATE )
					{
						_createDate = XmlConvert.ToDateTime( value, XmlDateTimeSerializationMode.RoundtripKind );
					}
					else if( reader.Name == SESSION_DATE )
					{
						_sessionDate = XmlConvert.ToDateTime( value, XmlDateTimeSerializationMode.RoundtripKind );
					}
				}
			}
		}

		public void WriteXml( XmlWriter writer )
		{
			writer.WriteStartElement( TOKEN_ID );
			writer.WriteAttributeString( VALUE, _tokenID.ToString() );
			writer.WriteEndElement();
			writer.WriteStartElement( CREATE_DATE );
			writer.WriteAttributeString( VALUE, XmlConvert.ToString( _createDate, XmlDateTimeSerializationMode.RoundtripKind ) );
			writer.WriteEndElement();
			writer.WriteStartElement( SESSION_DATE );
			writer.WriteAttributeString( VALUE, XmlConvert.ToString( _sessionDate, XmlDateTimeSerializationMode.RoundtripKind ) );
			writer.WriteEndElement();
		}
	}
}
