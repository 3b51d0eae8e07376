using System;
using System.Xml;
using Zenrovio.Framework.Xml;

namespace Zenrovio.Inspire.OfficeSystem
{
	/// <summary>
	/// Represents a Data Logger for the office system.
	/// This is the class that will actually store data.
	/// </summary>
	/// <seealso cref="IOfficeSystemDataLogger"/>
	public class OfficeSystemDataLogger : OfficeSystemItem, IOfficeSystemDataLogger
	{
		#region Declarations

		private const String VALUE = "value";
		private const String DATA_OBJ = "DataObject";

		private IXmlTextSerializable _dataObject;

		#endregion

		#region Constructors

		protected OfficeSystemDataLogger()
			: this(new OfficeSystemInfo(OfficeSystemType.DataLogger))
		{ }

		/// <summary>
		/// The item registers with the root before Initialize, so a later Create with the same
		/// token finds this instance.
		/// </summary>
		protected OfficeSystemDataLogger(OfficeSystemInfo info)
			: base(info)
		{
			OfficeSystemRoot.Instance.RegisterItem(this);
			Initialize();
		}

		protected override void Initialize()
		{
			// Initialisation runs inside an event transaction that ends without raising events.
			this.BeginEventTransaction();
			base.Initialize();
			this.EndEventTransaction(false);
		}

		#endregion

		#region Factory

		/// <summary>
		/// This method will create a new <see cref="OfficeSystemDataLogger"/>.
		/// </summary>
		/// <returns>An <see cref="OfficeSystemDataLogger"/> object.</returns>
		/// <seealso cref="Create(OfficeSystemInfo)"/>
		public static OfficeSystemDataLogger Create()
		{
			return new OfficeSystemDataLogger();
		}

		/// <summary>
		/// This method will either create a new <see cref="OfficeSystemDataLogger"/> from
		/// an existing <see cref="OfficeSystemDataLogger"/> object or use an existing object
		/// passed by the <see cref="OfficeSystemRoot"/>.
		/// </summary>
		/// <param name="info">An information object to do the creation or search by.</param>
		/// <returns>An <see cref="OfficeSystemDataLogger"/> object.</returns>
		/// <seealso cref="Create()"/>
		public static OfficeSystemDataLogger Create(OfficeSystemInfo info)
		{
			var officeSystemRoot = OfficeSystemRoot.Instance;
			var dataLogger = (OfficeSystemDataLogger)officeSystemRoot.FindExistingItem(info.Token.TokenID);

			if (dataLogger == null)
			{
				dataLogger = new OfficeSystemDataLogger(info);
			}

			return dataLogger;
		}

		#endregion
		#region Properties

		/// <summary>
		/// Gets and sets the data being stored for this item.
		/// </summary>
		[System.ComponentModel.ReadOnly(true)]
		[System.ComponentModel.Category("Data")]
		[System.ComponentModel.Description("An DataLogger objects data object.")]
		public IXmlTextSerializable Data
		{
			get
			{
				// A deleted logger reports no data, although the stored object is kept.
				if (this.IsDeleted)
				{
					return null;
				}

				return _dataObject;
			}
			set { _dataObject = value; }
		}

		public override string Description
		{
			get
			{
				return OfficeSystemTypeDescription.DataLogger;
			}
		}

		#endregion
		#region Methods

		public override void WriteXml(System.Xml.XmlWriter writer)
		{
			base.WriteXml(writer);

			if (_dataObject != null)
			{
				writer.WriteStartElement(DATA_OBJ);
				XmlTextSerializer.Serialize(_dataObject, writer);
				writer.WriteEndElement();
			}
		}

		public override bool ReadXmlElement(System.Xml.XmlReader reader)
		{
			// Only the reader is advanced past the DataObject element. The serialized content is
			// not deserialized into Data here.
			if (reader.Name == DATA_OBJ)
			{
				reader.Read();
				return true;
			}

			return base.ReadXmlElement(reader);
		}

		#endregion
	}
}
