/*
 * Models an electronic order built from a paper order. It copies the paper order's token,
 * descriptions and header, and it keeps a read-only collection of electronic order items, a list
 * of file attachments, a transaction ID, a state and a sent date. Each instance registers itself
 * with the root when constructed. The factories return null when electronic ordering is disabled,
 * and the info-based factory returns an item the root already holds for the same token ID.
 * SynchronizeItems rebuilds the items from the paper order's selections, Save writes the order
 * before its items, and the XML methods store only tokens for items and the attachments' own data.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Zenrovio.Framework.Xml;
using System.ComponentModel;
using System.Globalization;
using Zenrovio.Shared.OrderSchema;

namespace Zenrovio.Inspire.OfficeSystem
{
	/// <summary>
	/// Represents an electronic order from the office system.
	/// </summary>
	/// <seealso cref="IOfficeSystemElectronicOrder"/>
	public class OfficeSystemElectronicOrder : OfficeSystemItem, IOfficeSystemElectronicOrder
	{
		#region Declarations

		private const String VALUE = "value";
		private const String ORDER = "order";
		private const String TOKEN_ID = "TokenID";
		private const String ORDER_ITEM = "OrderItem";
		private const String ATTACHMENT = "Attachment";
		private const String PAPER_TOKEN = "PaperToken";
		private const String SENT_DATE = "SentDate";
		private const String HEADER = "OrderHeader";

		/// <summary>
		/// Initialize sets this to -1 and the sent date to DateTime.MinValue. MinValue means "not
		/// sent": AddFileAttachment, RemoveFileAttachment and WriteXml all compare against it.
		/// </summary>
		private Int32 _transactionID;
		private OfficeSystemToken _paperToken;
		private OfficeSystemOrder _paperOrder;
		private Zenrovio.Shared.OrderSchema.OrderHeader _header;
		private OfficeSystemItems _items;
		private String _description;
		private ElectronicOrderState _orderState;
		private DateTime _sentDate;
		private List<OfficeSystemFileAttachment> _fileAttachments;

		/// <summary>
		/// The backing delegate is excluded from runtime serialization, so subscribers are not
		/// carried along with a serialized order.
		/// </summary>
		[field: NonSerialized]
		public event EventHandler StateChanged;

		#endregion

		#region Constructors

		protected OfficeSystemElectronicOrder()
			: this(new OfficeSystemInfo(OfficeSystemType.ElectronicOrder))
		{ }

		/// <summary>
		/// The chained constructor body runs first, so registration and Initialize happen before
		/// this null check. A null order goes through the no-paper-order branch of Initialize and
		/// only then throws here.
		/// </summary>
		protected OfficeSystemElectronicOrder(OfficeSystemOrder order)
			: this(new OfficeSystemInfo(OfficeSystemType.ElectronicOrder), order)
		{
			if (order == null)
			{
				throw new ArgumentNullException(ORDER);
			}
		}

		protected OfficeSystemElectronicOrder(OfficeSystemInfo info)
			: this(info, null)
		{ }

		/// <summary>
		/// Every field that Initialize reads or clears must be assigned before it is called.
		/// Initialize clears _items and _fileAttachments and reads _paperOrder.
		/// </summary>
		protected OfficeSystemElectronicOrder(OfficeSystemInfo info, OfficeSystemOrder order)
			: base(info)
		{
			_paperOrder = order;
			_items = new OfficeSystemItems(typeof(IOfficeSystemElectronicOrderItem));
			_fileAttachments = new List<OfficeSystemFileAttachment>();
			OfficeSystemRoot.Instance.RegisterItem(this);
			Initialize();
		}

		/// <summary>
		/// Resets the order to a blank state inside an event transaction. The finally block makes
		/// sure EndEventTransaction still runs if fetching the paper order throws.
		/// </summary>
		protected override void Initialize()
		{
			this.BeginEventTransaction();

			try
			{
				base.Initialize();
				_transactionID = -1;
				_sentDate = DateTime.MinValue;
				_orderState = ElectronicOrderState.Undefined;
				// The item collection stays read-only except for brief unlocks like this one,
				// where it is opened just long enough to be emptied.
				this.InnerOrderItems.SetReadOnly(false);
				this.InnerOrderItems.Clear();
				this.InnerOrderItems.SetReadOnly(true);
				_fileAttachments.Clear();

				// With a paper order, it fetches the order if needed, copies its token,
				// descriptions and header, and then links the paper order back to this electronic
				// order.
				if (_paperOrder != null)
				{
					if (_paperOrder.NeedsFetch)
					{
						_paperOrder.Fetch();
					}

					_paperToken = (OfficeSystemToken)_paperOrder.Token;
					this.Info.CustomDescription = _paperOrder.CustomDescription;
					this.Info.Description = _paperOrder.Description;
					_header = _paperOrder.Header;
					_paperOrder.SetElectronicOrder(this);
				}
				else
				{
					_description = String.Empty;
					_header = null;
					_paperToken = null;
				}

				// Initialize always makes the order a child of the current client. SetDirty(false)
				// then marks this freshly initialized state as not needing a save.
				this.Parent = OfficeSystemRoot.Instance.CurrentClient;
				this.SetDirty(false);
			}
			finally
			{
				this.EndEventTransaction(false);
			}
		}

		#endregion

		#region Factory

		/// <summary>
		/// Creates an office system electronic order from a paper order.
		/// </summary>
		/// <param name="order">An office system order representing the paper order.</param>
		/// <returns>An office system electronic order.</returns>
		public static OfficeSystemElectronicOrder Create(OfficeSystemOrder order)
		{
			// Returns null rather than throwing when electronic ordering is off, so callers must
			// check the result.
			if (!OfficeSystemRoot.Instance.ElectronicOrderingEnabled)
			{
				return null;
			}

			return new OfficeSystemElectronicOrder(order);
		}

		/// <summary>
		/// Creates an office system electronic order.
		/// </summary>
		/// <param name="info">Information about the electronic order to fetch.</param>
		/// <returns>An office system electronic order.</returns>
		public static OfficeSystemElectronicOrder Create(OfficeSystemInfo info)
		{
			if (!OfficeSystemRoot.Instance.ElectronicOrderingEnabled)
			{
				return null;
			}

			var officeSystemRoot = OfficeSystemRoot.Instance;
			// Repeated calls with the same token ID return the instance the root has registered.
			// The cast throws InvalidCastException if that token belongs to a different item type.
			var electronicOrder = (OfficeSystemElectronicOrder)officeSystemRoot.FindExistingItem(info.Token.TokenID);

			if (electronicOrder == null)
			{
				electronicOrder = new OfficeSystemElectronicOrder(info);
			}

			return electronicOrder;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the ID of the database that this electronic order resides on.
		/// </summary>
		[ReadOnly(true)]
		[Category("Data")]
		[Description("The ID of the electronic database.")]
		public String DatabaseID
		{
			get
			{
				return OfficeSystemLibrary.Instance.ElectronicDatabaseID;
			}
		}

		/// <summary>
		/// Gets the ID of the electronic order within the ordering system.
		/// </summary>
		[ReadOnly(true)]
		[Category("Data")]
		[Description("The transaction ID of the electronic order.")]
		public Int32 TransactionID
		{
			get { return _transactionID; }
		}

		/// <summary>
		/// Gets the paper order associated with this electronic order.
		/// </summary>
		/// <seealso cref="IOfficeSystemToken"/>
		[ReadOnly(true)]
		[Category("Relationships")]
		[Description("The token of the paper order that was sent.")]
		public IOfficeSystemToken PaperToken
		{
			get { return _paperToken; }
		}

		/// <summary>
		/// Gets the paper order associated with this electronic order.
		/// </summary>
		[ReadOnly(true)]
		[Category("Relationships")]
		[Description("The paper order that was sent.")]
		public IOfficeSystemOrder PaperOrder
		{
			// Loads the paper order lazily from the library using _paperToken. This applies when
			// no order was supplied, as after reading from XML, where only the paper token is
			// stored.
			get
			{
				if (_paperOrder == null)
				{
					_paperOrder = (OfficeSystemOrder)OfficeSystemLibrary.Instance.CreateItem(_paperToken);
				}

				return _paperOrder;
			}
		}

		/// <summary>
		/// Gives this class the mutable collection it needs to toggle read-only and add items.
		/// SynchronizeItems replaces _items, so a reference obtained earlier still points at the
		/// old collection.
		/// </summary>
		[Browsable(false)]
		protected OfficeSystemItems InnerOrderItems
		{
			get
			{
				return _items;
			}
		}

		/// <summary>
		/// Gets the collection of items that make up this electronic order.
		/// </summary>
		/// <seealso cref="IOfficeSystemItems"/>
		[Category("Relationships")]
		[Description("A collection of items on the order.")]
		[Editor(typeof(System.ComponentModel.Design.CollectionEditor),
			typeof(System.Drawing.Design.UITypeEditor))]
		public IOfficeSystemItems OrderItems
		{
			get { return _items; }
		}

		/// <summary>
		/// Gets the OrderHeader object.
		/// </summary>
		[ReadOnly(true)]
		[Category("Data")]
		[Description("The OrderHeader object.")]
		public OrderHeader Header
		{
			get { return _header; }
		}

		/// <summary>
		/// Gets the time the order was sent electronically.
		/// </summary>
		[ReadOnly(true)]
		[Category("Data")]
		[Description("The date the order was sent.")]
		public DateTime SentDate
		{
			get { return _sentDate; }
		}

		/// <summary>
		/// Gets whether the item is dirty and needs to be saved.
		/// </summary>
		public override Boolean IsDirty
		{
			// Reports dirty exactly when IsNew is true and ignores the flag set through SetDirty.
			get
			{
				return this.IsNew;
			}
		}

		public override String CustomDescription
		{
			get
			{
				return base.CustomDescription;
			}
			// The custom description comes from the paper order through Info, so assigning it here
			// always throws.
			set
			{
				throw new System.Data.ReadOnlyException();
			}
		}

		public override Boolean IsUpdatable
		{
			// The order can be edited only while it is Draft or Undefined, and then only if the
			// base also allows it.
			get
			{
				return (this.OrderState == ElectronicOrderState.Draft ||
					this.OrderState == ElectronicOrderState.Undefined) &&
					base.IsUpdatable;
			}
		}

		public ElectronicOrderState OrderState
		{
			get { return _orderState; }
		}

		#endregion

		#region Methods

		public void SetTransactionID(Int32 transactionID)
		{
			_transactionID = transactionID;
		}

		public void SetOrderState(ElectronicOrderState orderState)
		{
			Boolean shouldFireState;
			// StateChanged fires only when DirtyCheck on the new and old state returns true. It
			// fires after _orderState is updated, so handlers read the new value.
			shouldFireState = OfficeSystemItem.DirtyCheck(orderState, _orderState);
			_orderState = orderState;

			if (shouldFireState && this.StateChanged != null)
			{
				this.StateChanged(this, EventArgs.Empty);
			}
		}

		public void SetOrderHeader(OrderHeader orderHeader)
		{
			_header = orderHeader;
		}

		/// <summary>
		/// Rebuilds this order's items from the paper order's selections. The old collection is
		/// kept as removeItems and a fresh one replaces _items. Each non-deleted selection gets its
		/// existing electronic item or a new one, which is synchronized, added and struck from
		/// removeItems. Anything left in removeItems is deleted. For example, old items A, B and C
		/// with selections mapping to A and C leave only B to be deleted.
		/// </summary>
		public void SynchronizeItems(IOfficeSystemOrder order)
		{
			OfficeSystemItems removeItems;

			if (order.NeedsFetch)
			{
				order.Fetch();
			}

			removeItems = this.InnerOrderItems;
			// The old collection is unlocked so the loop below can remove matched items from it.
			removeItems.SetReadOnly(false);
			_items = new OfficeSystemItems(typeof(IOfficeSystemElectronicOrderItem));
			_paperOrder = (OfficeSystemOrder)order;
			_paperToken = (OfficeSystemToken)_paperOrder.Token;
			this.Info.CustomDescription = _paperOrder.CustomDescription;
			this.Info.Description = _paperOrder.Description;
			ActionGroup = _paperOrder.ActionGroup;

			// If this order's header already carries an eTona order ID, the ID and database ID are
			// copied into the paper order's header before that header replaces _header, so the ID
			// survives the swap.
			if (_header.eTonaOrderIDSpecified)
			{
				_paperOrder.Header.eTonaOrderIDSpecified = true;
				_paperOrder.Header.eTonaOrderID = _header.eTonaOrderID;
				_paperOrder.Header.eTonaDatabaseID = _header.eTonaDatabaseID;
			}
			
			_header = _paperOrder.Header;
			_paperOrder.SetElectronicOrder(this);

			foreach (OfficeSystemSelection selection in order.OrderItems)
			{
				IOfficeSystemElectronicOrderItem electronicOrderItem;

				if (selection.IsDeleted)
				{
					continue;
				}

				if (selection.NeedsFetch)
				{
					selection.Fetch();
				}

				electronicOrderItem = selection.ElectronicItem;

				if (electronicOrderItem == null)
				{
					electronicOrderItem = OfficeSystemElectronicOrderItem.Create(selection);
				}
				else if (electronicOrderItem.NeedsFetch)
				{
					electronicOrderItem.Fetch();
				}

				electronicOrderItem.SynchronizeItem(selection);
				this.AddOrderItem(electronicOrderItem);

				if (removeItems.Contains(electronicOrderItem))
				{
					removeItems.Remove(electronicOrderItem);
				}
			}

			foreach (IOfficeSystemElectronicOrderItem orderItem in removeItems)
			{
				orderItem.Delete();
			}
		}

		/// <summary>
		/// Opens the read-only collection only for the Add, then sets the parent so the item points
		/// back to this order.
		/// </summary>
		private void AddOrderItem(IOfficeSystemElectronicOrderItem item)
		{
			this.InnerOrderItems.SetReadOnly(false);
			this.InnerOrderItems.Add(item);
			this.InnerOrderItems.SetReadOnly(true);
			item.Parent = this;
		}

		/// <summary>
		/// Sends the office system electronic order electronically.
		/// </summary>
		/// <seealso cref="OrderItems"/>
		public void SendElectronically()
		{
			// The sent date is set before Save so the saved state includes it. If saving or
			// sending throws, the date is reset to MinValue, which allows attachment changes
			// again, and the exception is rethrown.
			try
			{
				_sentDate = DateTime.Now;
				this.Save();
				OfficeSystemLibrary.Instance.SendElectronically(this);
				Zenrovio.Framework.Logging.BasicLogManager.GetLogger(this.GetType()).Info("Electronic transmission has completed for item " + this.Token.ToString());
			}
			catch (Exception)
			{
				_sentDate = DateTime.MinValue;
				throw;
			}
		}

		public void AddFileAttachment(OfficeSystemFileAttachment attachment)
		{
			// Attachments can change only on an order that has been saved and not yet sent, and
			// each change is saved immediately.
			if (this.IsNew)
			{
				throw new InvalidOperationException();
			}

			if (this.SentDate != DateTime.MinValue)
			{
				throw new InvalidOperationException();
			}

			_fileAttachments.Add(attachment);

			this.Save();
		}

		public void RemoveFileAttachment(OfficeSystemFileAttachment attachment)
		{
			if (this.IsNew)
			{
				throw new InvalidOperationException();
			}

			if (this.SentDate != DateTime.MinValue)
			{
				throw new InvalidOperationException();
			}

			// Removal from the list matches by FilePath. A missing attachment file is replaced by
			// a one-byte placeholder before the library removal call.
			_fileAttachments.Remove(attachment);

			if (!attachment.Exists)
			{
				attachment.CreateDummy();
			}

			OfficeSystemLibrary.Instance.RemoveFileAttachment(this, attachment);
			this.Save();
		}

		/// <summary>
		/// Returns the internal list itself, not a copy.
		/// </summary>
		public List<OfficeSystemFileAttachment> GetFileAttachments()
		{
			return _fileAttachments;
		}

		public void StatusUpdatedAdded(Int32 transactionItemID)
		{
			// Hands the status update to the first item whose TransactionItemID matches and then
			// stops. Null entries are skipped, and if nothing matches, nothing happens.
			foreach (OfficeSystemElectronicOrderItem eItem in _items)
			{
				if (eItem == null)
				{
					continue;
				}

				if (eItem.TransactionItemID == transactionItemID)
				{
					eItem.StatusUpdatedAdded();
					break;
				}
			}
		}

		#endregion

		#region IOfficeSystemItem Members

		/// <summary>
		/// Fetches, pre-saves and re-parents each child item before the base pre-save, all inside
		/// an event transaction that ends with true. Children that are not OfficeSystemItem are
		/// skipped.
		/// </summary>
		public override void PreSave()
		{
			this.BeginEventTransaction();

			try
			{
				if (this.InnerOrderItems != null)
				{
					foreach (OfficeSystemBaseItem item in this.InnerOrderItems)
					{
						OfficeSystemItem officeSystemItem;

						officeSystemItem = item as OfficeSystemItem;

						if (officeSystemItem != null)
						{
							if (officeSystemItem.NeedsFetch)
							{
								officeSystemItem.Fetch();
							}

							officeSystemItem.PreSave();
							officeSystemItem.Parent = this;
						}
					}
				}

				base.PreSave();
			}
			finally
			{
				this.EndEventTransaction(true);
			}
		}

		/// <summary>
		/// Saves the order itself first, then every child item, and then saves again each child
		/// item that reports IsUpdatable.
		/// </summary>
		public override void Save()
		{
			this.BeginEventTransaction();

			try
			{
				base.Save();

				if (this.InnerOrderItems != null)
				{
					foreach (OfficeSystemBaseItem item in this.InnerOrderItems)
					{
						OfficeSystemItem officeSystemItem;

						officeSystemItem = item as OfficeSystemItem;

						if (officeSystemItem != null)
						{
							officeSystemItem.Save();
						}
					}

					foreach (OfficeSystemBaseItem item in this.InnerOrderItems)
					{
						OfficeSystemItem officeSystemItem;

						officeSystemItem = item as OfficeSystemItem;

						if (officeSystemItem != null && officeSystemItem.IsUpdatable)
						{
							officeSystemItem.Save();
						}
					}
				}
			}
			finally
			{
				this.EndEventTransaction(true);
			}
		}

		#endregion

		#region IXmlTextSerializable Implementation

		public override void WriteXml(XmlWriter writer)
		{
			OfficeSystemToken token;

			base.WriteXml(writer);

			// The paper token element is written on every call. The sent date is written only once
			// it has been set.
			writer.WriteStartElement(PAPER_TOKEN);
			XmlTextSerializer.Serialize(_paperToken, writer);
			writer.WriteEndElement();

			if (this.SentDate != DateTime.MinValue)
			{
				writer.WriteStartElement(SENT_DATE);
				// Uses the culture's sortable date pattern, and ReadXmlElement parses with the
				// same pattern.
				writer.WriteAttributeString(VALUE, XmlConvert.ToString(this.SentDate, CultureInfo.CurrentCulture.DateTimeFormat.SortableDateTimePattern));
				writer.WriteEndElement();
			}

			if (this.OrderItems != null)
			{
				// Only the tokens of non-deleted items are stored, and the items are re-created
				// from those tokens on read.
				foreach (OfficeSystemBaseItem item in this.OrderItems)
				{
					OfficeSystemItem officeSystemItem;

					officeSystemItem = item as OfficeSystemItem;

					if (officeSystemItem != null && !officeSystemItem.IsDeleted)
					{
						token = (OfficeSystemToken)officeSystemItem.Token;
						writer.WriteStartElement(ORDER_ITEM);
						XmlTextSerializer.Serialize(token, writer);
						writer.WriteEndElement();
					}
				}
			}

			if (_fileAttachments != null)
			{
				foreach (OfficeSystemFileAttachment attachment in _fileAttachments)
				{
					writer.WriteStartElement(ATTACHMENT);
					XmlTextSerializer.Serialize(attachment, writer);
					writer.WriteEndElement();
				}
			}
		}

		public override Boolean ReadXmlElement(XmlReader reader)
		{
			// Each branch handles one element written by WriteXml and returns true. Any other
			// element falls through to the base.
			if (reader.Name == PAPER_TOKEN)
			{
				reader.Read();
				_paperToken = (OfficeSystemToken)XmlTextSerializer.Deserialize(reader);
				return true;
			}

			if (reader.Name == SENT_DATE)
			{
				reader.MoveToAttribute(VALUE);
				_sentDate = XmlConvert.ToDateTime(reader.Value, CultureInfo.CurrentCulture.DateTimeFormat.SortableDateTimePattern);
				return true;
			}

			if (reader.Name == ORDER_ITEM)
			{
				OfficeSystemElectronicOrderItem orderItem;
				OfficeSystemToken orderToken;

				// Steps past the OrderItem start tag to the serialized token, then asks the root
				// for the item. A null result is skipped. A found item is added and marked clean,
				// because loading is not a change.
				reader.Read();

				orderToken = (OfficeSystemToken)XmlTextSerializer.Deserialize(reader);
				orderItem = (OfficeSystemElectronicOrderItem)OfficeSystemRoot.Instance.CreateItem(orderToken);

				if (orderItem != null)
				{
					this.AddOrderItem(orderItem);
					orderItem.SetDirty(false);
				}

				return true;
			}

			if (reader.Name == ATTACHMENT)
			{
				OfficeSystemFileAttachment attachment;

				reader.Read();
				attachment = (OfficeSystemFileAttachment)XmlTextSerializer.Deserialize(reader);

				// Duplicates are detected through OfficeSystemFileAttachment.Equals, which
				// compares FilePath.
				if (attachment != null && !_fileAttachments.Contains(attachment))
				{
					_fileAttachments.Add(attachment);
				}

				return true;
			}

			return base.ReadXmlElement(reader);
		}

		#endregion
	}
}
