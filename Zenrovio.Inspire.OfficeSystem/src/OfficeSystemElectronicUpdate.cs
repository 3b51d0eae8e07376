/*
 * Holds one electronic status update: its status update, transaction and transaction item IDs,
 * database ID, status and an XML document, each filled in through a setter after creation.
 * Initialize resets them to -1, an empty string, null and UpdateStatus.Undefined inside an event
 * transaction. Updates are never updatable and describe themselves by their custom description.
 * Equality depends only on the three numeric IDs.
 */
using System;
using System.Xml;

using Zenrovio.Shared.OrderSchema;



namespace Zenrovio.Inspire.OfficeSystem
{
	public class OfficeSystemElectronicUpdate : OfficeSystemItem, IOfficeSystemElectronicUpdate
	{
		private int _statusUpdateID;
		private string _databaseID;
		private int _transactionID;
		private int _transactionItemID;
		private UpdateStatus _status;
		private XmlDocument _document;

		protected OfficeSystemElectronicUpdate() : this(new OfficeSystemInfo(OfficeSystemType.ElectronicUpdate)) {}
		protected OfficeSystemElectronicUpdate(OfficeSystemInfo info) : base(info) 
		{
			OfficeSystemRoot.Instance.RegisterItem(this);

			Initialize();
		}

		protected override void Initialize()
		{
			BeginEventTransaction();
			try
			{
				base.Initialize();

				//default values
				_statusUpdateID     = -1;
				_databaseID         = string.Empty;
				_transactionID      = -1;
				_transactionItemID  = -1;
				_document           = null;
				_status             = UpdateStatus.Undefined;
			}
			finally
			{
				EndEventTransaction(true);
			}
		}

		#region Constructors

		/// <summary>
		/// Always builds a fresh update through the parameterless constructor, which supplies a new
		/// ElectronicUpdate info; unlike Create(info), it does not look up an existing item.
		/// </summary>
		public static OfficeSystemElectronicUpdate Create()
		{
			// Create new OfficeSystemElectronicUpdate Object
			OfficeSystemElectronicUpdate retValue = new OfficeSystemElectronicUpdate();

			// Return New OfficeSystemElectronicUpdate
			return(retValue);
		}

		public static OfficeSystemElectronicUpdate Create(OfficeSystemInfo info)
		{
			OfficeSystemRoot root      = OfficeSystemRoot.Instance;
			// Returns the item already registered under the info's token ID when there is one; the
			// cast throws InvalidCastException if that item is another type.
			OfficeSystemElectronicUpdate existing  = (OfficeSystemElectronicUpdate) root.FindExistingItem(info.Token.TokenID);
			OfficeSystemElectronicUpdate retValue  = existing
													  ?? new OfficeSystemElectronicUpdate(info);

			return(retValue);
		}

		#endregion
	
		#region IOfficeSystemVersion2 Members
		
		#region Data Members

		public int StatusUpdateID
		{
			get { return(_statusUpdateID); }
		}

		public string DatabaseID
		{
			get { return(_databaseID); }
		}

		public int TransactionID
		{
			get { return(_transactionID); }
		}

		public int TransactionItemID
		{
			get { return(_transactionItemID); }
		}

		public UpdateStatus Status
		{
			get { return(_status); }
		}

		#endregion

		public override bool IsUpdatable
		{
			get { return(false); }
		}

		public override string FullDescription
		{
			get { return(CustomDescription); }
		}

		#endregion

		#region IOfficeSystemVersion2 Support Methods

		public void SetDocument(XmlDocument document)
		{
			_document = document;
		}
		public void SetStatusUpdateID(int statusUpdateID)
		{
			_statusUpdateID = statusUpdateID;
		}
		public void SetDatabaseID(string databaseID)
		{
			_databaseID = databaseID;
		}
		public void SetTransactionID(int transactionID)
		{
			_transactionID = transactionID;
		}
		public void SetTransactionItemID(int transactionItemID)
		{
			_transactionItemID = transactionItemID;
		}
		public void SetStatus(UpdateStatus status)
		{
			_status = status;
		}

		#endregion

		#region IOfficeSystemCommon Members

		public override void SetNew(bool isNew)
		{
			if(isNew)
				throw new NotImplementedException();
		}

		#endregion


		#region Equality

		public override bool Equals(object obj)
		{
			// Any object that is not an update, including null, compares unequal.
			OfficeSystemElectronicUpdate other = obj as OfficeSystemElectronicUpdate;
			if(other == null)
				return(false);

			// Two updates are equal when their transaction, transaction item and status update IDs match.
			return(TransactionID == other.TransactionID
				&& TransactionItemID == other.TransactionItemID
				&& StatusUpdateID == other.StatusUpdateID);
		}

		public override int GetHashCode()
		{
			// Combines the same three IDs that Equals compares, so equal updates hash alike;
			// transaction 5, item 2 and status update 7 give 500 + 20 + 7 = 527.
			return(TransactionID * 100 + TransactionItemID * 10 + StatusUpdateID);
		}

		#endregion
	}
}
