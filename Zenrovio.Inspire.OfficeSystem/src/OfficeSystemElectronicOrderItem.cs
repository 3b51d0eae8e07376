/*
 * Models an electronic order line that mirrors a paper selection. SynchronizeItem fetches the
 * selection's data and copies it. It links the two objects in both directions and builds an
 * OrderItem through the root's order schema builder. The Create factories either refuse when
 * electronic ordering is off or reuse a registered item with the same token ID. Transaction IDs
 * start at -1 and are assigned later through setters, and Save reads the sibling's transaction
 * item ID to decide updatability. Beyond the base XML, only the paper token is persisted, and the
 * paper selection is rebuilt from it on demand.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;

using Zenrovio.Framework;
using Zenrovio.Framework.Xml;
using Zenrovio.Shared.OrderSchema;



namespace Zenrovio.Inspire.OfficeSystem
{
	public class OfficeSystemElectronicOrderItem : OfficeSystemItem, IOfficeSystemElectronicOrderItem
	{
		private const string VALUE        = "value";
		private const string SELECTION    = "Selection";
		private const string TOKEN_ID     = "TokenID";
		private const string ORDER_ITEM   = "OrderItem";

		private const string PAPER_TOKEN  = "PaperToken";

		/// <summary>
		/// Both hold -1 from Initialize until SetTransactionID and SetTransactionItemID assign real
		/// values; Save treats a sibling's -1 as not yet ordered.
		/// </summary>
		private int _transactionID;
		private int _transactionItemID;
		private OfficeSystemToken _paperToken;
		private OfficeSystemSelection _paperSelection;
		private OrderItem _orderItem;
		/// <summary>
		/// Local updatable flag: cleared by SynchronizeItem, recomputed by Save, and consulted by
		/// IsUpdatable only when the parent order is not itself updatable.
		/// </summary>
		private bool _isUpdatable;
		private WeakMulticastDelegate<EventHandler> _UpdateAdded;

		[WeakEvent("_UpdateAdded")]
		public event EventHandler UpdateAdded
		{
			add    { WeakMulticastDelegate<EventHandler>.Add   (ref _UpdateAdded, value); }
			remove { WeakMulticastDelegate<EventHandler>.Remove(ref _UpdateAdded, value); }
		}

		protected OfficeSystemElectronicOrderItem() : this(new OfficeSystemInfo(OfficeSystemType.ElectronicOrderItem)) {}
		protected OfficeSystemElectronicOrderItem(OfficeSystemSelection selection) : this(new OfficeSystemInfo(OfficeSystemType.ElectronicOrderItem))
		{
			SynchronizeItem(selection);

			OfficeSystemRoot.Instance.RegisterItem(this);
		}
		protected OfficeSystemElectronicOrderItem(OfficeSystemInfo info) : base(info) 
		{
			OfficeSystemRoot.Instance.RegisterItem(this);

			Initialize();
		}

		protected override void Initialize()
		{
			// The try/finally closes the event transaction opened here even if base.Initialize
			// throws.
			BeginEventTransaction();
			try
			{
				base.Initialize();

				_transactionID     = -1;
				_transactionItemID = -1;
			}
			finally
			{
				EndEventTransaction(false);
			}
		}

		public override void SetNeedsFetch(bool needsFetch)
		{
			base.SetNeedsFetch(needsFetch);
		}

		public static OfficeSystemElectronicOrderItem Create(OfficeSystemSelection selection)
		{
			// Returns null rather than an item when electronic ordering is disabled, so callers
			// must check the result.
			if(!OfficeSystemRoot.Instance.ElectronicOrderingEnabled)
				return(null);

			return(new OfficeSystemElectronicOrderItem(selection));
		}
		public static OfficeSystemElectronicOrderItem Create(OfficeSystemInfo info)
		{
			OfficeSystemRoot root                     = OfficeSystemRoot.Instance;
			// Reuses the item already registered under this token ID; the cast throws
			// InvalidCastException if that item is of another type.
			OfficeSystemElectronicOrderItem existing  = (OfficeSystemElectronicOrderItem) root.FindExistingItem(info.Token.TokenID);
			OfficeSystemElectronicOrderItem retValue  = existing
												     ?? new OfficeSystemElectronicOrderItem(info);

			return(retValue);
		}

		#region IOfficeSystemVersion2 Members

		[Category("Data")]
		[ReadOnly(true)]
		[Description("The ID of the electronic database.")]
		public string DatabaseID
		{
			get { return(OfficeSystemLibrary.Instance.ElectronicDatabaseID); }
		}

		[Category("Relationships")]
		[ReadOnly(true)]
		[Description("The binaural sibling of the item.")]
		public IOfficeSystemElectronicOrderItem Sibling
		{
			get               { return((IOfficeSystemElectronicOrderItem) Info.Sibling);  }
			// A non-null sibling makes the link mutual: A.Sibling = B stores B, then sets
			// B.Sibling = A, whose own check finds A.Sibling already B and stops. Setting null
			// instead clears the prior sibling, which in turn finds its link back to this item
			// already gone.
			set
			{
				IOfficeSystemElectronicOrderItem priorSibling	= (IOfficeSystemElectronicOrderItem) Info.Sibling;
				Info.Sibling									= (OfficeSystemItem) value;

				if(Sibling != null)
				{
					//try to make sure that relationship is setup both ways
					if(Sibling.Sibling != this)
						Sibling.Sibling = this;

					return;
				}
				
				//null out old sibling
				if(priorSibling != null)
					priorSibling.Sibling   = null;     
			}
		}

		[Category("Data")]
		[ReadOnly(true)]
		[Description("The transaction ID of the electronic order.")]
		public int TransactionID
		{
			get { return(_transactionID); }
		}

		[Category("Data")]
		[ReadOnly(true)]
		[Description("The transaction item ID of the electronic item.")]
		public int TransactionItemID
		{
			get { return(_transactionItemID); }
		}
		
		[Category("Relationships")]
		[ReadOnly(true)]
		[Description("The token of the paper item that was sent.")]
		public IOfficeSystemToken PaperToken
		{
			get { return(_paperToken); }
		}

		[Category("Relationships")]
		[ReadOnly(true)]
		[Description("The paper item that was sent.")]
		public IOfficeSystemSelection PaperSelection
		{
			get
			{
				// Lazily rebuilt from the paper token when no selection is cached, as after
				// ReadXmlElement has restored only the token.
				return(_paperSelection ?? (_paperSelection = (OfficeSystemSelection) OfficeSystemLibrary.Instance.CreateItem(_paperToken)));
			}
		}

		[Category("Data")]
		[ReadOnly(true)]
		[Description("The OrderItem object.")]
		public OrderItem OrderItem
		{
			get { return(_orderItem); }
		}

		[Category("Data")]
		[ReadOnly(true)]
		[Description("The side that this order item is for.")]
		public virtual OfficeSystemSide Side
		{
			get         { return(Info.Side); }
			set         { Info.Side = value; }
		}

		[Category("Data")]
		[ReadOnly(true)]
		[Description("The most recent update for this item.")]
		public IOfficeSystemElectronicUpdate CurrentUpdate
		{
			get { return(OfficeSystemLibrary.Instance.GetCurrentUpdate(this)); }
		}

		public override bool IsUpdatable
		{
			get
			{
				// An updatable parent order makes this item updatable regardless of its own flag;
				// the cast requires Parent to be an IOfficeSystemElectronicOrder.
				if(((IOfficeSystemElectronicOrder) Parent).IsUpdatable)
					return(true);
				
				return(_isUpdatable);
			}
		}

		#endregion

		#region IOfficeSystemVersion2 Support Methods

		public void SetTransactionID(int transactionID)
		{
			_transactionID = transactionID;
		}
		public void SetTransactionItemID(int transactionItemID)
		{
			_transactionItemID = transactionItemID;
		}
		public void SetOrderItem(OrderItem orderItem)
		{
			_orderItem = orderItem;
		}

		#endregion

		#region IOfficeSystemVersion2 (Base) Members

		public void SynchronizeItem(IOfficeSystemSelection selection)
		{
			// A null selection throws; otherwise an unfetched selection is fetched first so the
			// fields copied below hold loaded data.
			if(selection == null)
				throw new ArgumentNullException(SELECTION);

			//make sure we have populated data
			if(selection.NeedsFetch)
				selection.Fetch();

			//sync data
			Info.CustomDescription = selection.CustomDescription;
			Info.Description       = selection.Description;
			Info.ProductName       = selection.ProductName;
			Info.Quantity          = selection.Quantity;
			Info.Side              = ((OfficeSystemSelection) selection).Info.Side;
			Info.StockItem         = selection.StockItem;
			ActionGroup            = selection.ActionGroup;

			_isUpdatable           = false;

			_paperSelection = (OfficeSystemSelection) selection;
			_paperToken     = (OfficeSystemToken)     selection.Token;

			((OfficeSystemSelection) selection).SetElectronicItem(this);

			_orderItem      = OfficeSystemRoot.Instance.OrderSchemaBuilder.CreateOrderItem(selection, true);

			// For sided selections, the side comes from the selection. The sibling link is copied
			// only once the selection's sibling already has an electronic item. Any other
			// selection gets OfficeSystemSide.Unknown.
			if(selection is OfficeSystemSidedSelection)
			{
				OfficeSystemSidedSelection sided  = (OfficeSystemSidedSelection) selection;
				Info.Side                         = sided.Side;

				if(sided.Sibling != null && sided.Sibling.ElectronicItem != null)
					Sibling = sided.Sibling.ElectronicItem;

				return;
			}

			Info.Side = OfficeSystemSide.Unknown;
		}

		public override void Save()
		{
			// After the base save, a sibling whose TransactionItemID is still -1 leaves this item
			// updatable; no sibling, or a sibling with an assigned ID such as 42, makes it not
			// updatable.
			base.Save();

			//can we determine if sibling has already been ordered?
			_isUpdatable = (Sibling != null) && (Sibling.TransactionItemID == -1);
		}

		#endregion

		#region IOfficeSystemVersion2 Notification Methods

		public void StatusUpdatedAdded()
		{
			OnStatusUpdateAdded();
		}
		protected void OnStatusUpdateAdded()
		{
			if(_UpdateAdded != null)
				_UpdateAdded.Invoke(this, EventArgs.Empty);
		}

		#endregion

		#region Xml

		public override void WriteXml(XmlWriter writer)
		{
			base.WriteXml(writer);

			// The token goes into a PaperToken child element after the base content, which
			// ReadXmlElement recognises by that name.
			writer.WriteStartElement(PAPER_TOKEN);
			XmlTextSerializer.Serialize(_paperToken, writer);
			writer.WriteEndElement();
		}

		public override bool ReadXmlElement(XmlReader reader)
		{
			// The paper token is read here; other elements are passed on to the base reader,
			// whose return value is what gets reported.
			if(reader.Name == PAPER_TOKEN)
			{
				reader.Read();
				_paperToken = (OfficeSystemToken) XmlTextSerializer.Deserialize(reader);
				return(true);
			}

			return(base.ReadXmlElement(reader));
		}

		#endregion  
	}
}
