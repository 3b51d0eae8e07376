/*
 * Wraps a NOAH 3 action of eTONA status-update type and exposes the fields of its XML payload. The
 * constructors decode the action's PublicData bytes as UTF-8 XML at once and copy the
 * StatusUpdateData child elements into fields, so a malformed payload makes construction throw.
 * The Wrap factories check the data type code first and return null for null or any other type.
 * SessionDate is read from the owning session on first request and then cached.
 */
namespace Zenrovio.Inspire.OfficeSystem.Noah3
{
	using System;
	using System.Xml;
	using Zenrovio.Framework.Logging;
	using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;
    using ModuleServer;
    using Action = ModuleServer.Action;
    using System.Text;
    
    internal class StatusUpdateWrapper : ActionWrapper, IStatusUpdateWrapper
	{
		#region Member Variables
        
		/// <summary>
		/// The parsed payload is kept so callers can read elements that have no property of their
		/// own.
		/// </summary>
		private XmlDocument _document;
		private string _databaseID = string.Empty;
		/// <summary>
		/// These -1 values, and the empty DatabaseID, remain when the matching element is absent
		/// from the payload.
		/// </summary>
		private int _transactionID = -1;
		private int _transactionItemID = -1;
		private int _statusUpdateID = -1;
		/// <summary>
		/// Submitted is kept when Status_Update is missing or holds text not listed in
		/// CreateDocument's switch.
		/// </summary>
		private UpdateStatus _status = UpdateStatus.Submitted;
		private DateTime _sessionDate = DateTime.MinValue;

        #endregion // End of Member Variables

		#region Constructors
		
		protected StatusUpdateWrapper(Action action) : base(action)
		{
            // PublicData arrives from COM as an object and is cast to a byte array; parsing
            // happens here, so every field is set from construction on.
            this.CreateDocument((byte[])action.PublicData);
        }

		protected StatusUpdateWrapper(UnBoundAction action) : base(action)
		{
            this.CreateDocument((byte[])action.PublicData);
        }

        #endregion // End of Constructors

        #region Public Properties

        public string DatabaseID
		{
			get{return _databaseID;}
		}

		public int TransactionID
		{
			get{return _transactionID;}
		}

		public int TransactionItemID
		{
			get{return _transactionItemID;}
        }

        public int StatusUpdateID
		{
			get{return _statusUpdateID;}
		}

		public XmlDocument Document
		{
			get{return _document;}
		}

		public UpdateStatus Status
		{
			get{return _status;}
		}

		public DateTime SessionDate
		{
			get
			{
                // Only fetch date if we have not done so already
                if (_sessionDate == DateTime.MinValue)
                {
					Session session = null;
					
					try
					{
						// OriginalAction is either a bound Action or an UnBoundAction, each with
						// its own collection type, so the session is reached through Parent twice
						// in either branch.
						if(this.OriginalAction is Action)
						{
							Actions actions = null;
							Action action = this.OriginalAction as Action;
							
							try
							{
								actions = action.Parent;
								session = actions.Parent as Session;
							}
							finally
							{
								// The intermediate collection is released in its own finally so it
								// is freed even if reading its Parent throws; the session is
								// released by the outer finally.
								if(actions != null)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(actions);
								}
							}
						}
						else
						{
							UnBoundActions unboundActions = null;
							UnBoundAction unboundAction = this.OriginalAction as UnBoundAction;
							
							try
							{
								unboundActions = unboundAction.Parent;
								session = unboundActions.Parent as Session;
							}
							finally
							{
								if(unboundActions != null)
								{
									System.Runtime.InteropServices.Marshal.ReleaseComObject(unboundActions);
								}
							}
						}

						// Only the date part of the creation time is kept, e.g. a session created
						// at 14:30 is stored as midnight of that same day.
						_sessionDate = session.CreateDate.Date;
					}
					finally
					{
						if(session != null)
						{
							System.Runtime.InteropServices.Marshal.ReleaseComObject(session);
						}
					}
                }

                return _sessionDate;
            }
		}
		#endregion // End of Public Properties

		#region Private Methods
		
		private void CreateDocument(byte[] privateData)
		{
            _document = new XmlDocument();

            // The bytes are decoded as UTF-8 before parsing; LoadXml throws XmlException on text
            // that is not well-formed XML.
            _document.LoadXml(UTF8Encoding.UTF8.GetString(privateData));

            XmlNode node = _document.SelectSingleNode("StatusUpdateData/DatabaseID");
            if (node != null)
            {
                _databaseID = node.InnerText;
            }

            node = _document.SelectSingleNode("StatusUpdateData/TransactionID");
            if (node != null)
            {
                // XmlConvert.ToInt32 throws FormatException on non-numeric text, e.g. "12" gives
                // 12 but "twelve" throws, which aborts construction.
                _transactionID = XmlConvert.ToInt32(node.InnerText);
            }

            node = _document.SelectSingleNode("StatusUpdateData/TransactionItemID");
            if (node != null)
            {
                _transactionItemID = XmlConvert.ToInt32(node.InnerText);
            }

            node = _document.SelectSingleNode("StatusUpdateData/Status_Update_ID");
            if (node != null)
            {
                _statusUpdateID = XmlConvert.ToInt32(node.InnerText);
            }

            node = _document.SelectSingleNode("StatusUpdateData/Status_Update");
            if (node != null)
            {
                string status = node.InnerText;

                // Maps the status text to UpdateStatus by exact, case-sensitive match, e.g. the
                // text Canceled becomes UpdateStatus.Cancelled. Any other text leaves _status at
                // Submitted.
                switch (status)
                {
                    case "Transmitted" :
                    {
                        _status = UpdateStatus.Transmitted;
                        break;
                    }

                    case "Order_Received":
                    {
                        _status = UpdateStatus.OrderReceived;
                        break;
                    }

                    case "Accepted":
                    {
                        _status = UpdateStatus.Accepted;
                        break;
                    }

                    case "Declined":
                    {
                        _status = UpdateStatus.Declined;
                        break;
                    }

                    case "Manufacturer_Request":
                    {
                        _status = UpdateStatus.ManufacturerRequest ;
                        break;
                    }

                    case "Modified":
                    {
                        _status = UpdateStatus.Modified;
                        break;
                    }

                    case "Canceled":
                    {
                        _status = UpdateStatus.Cancelled;
                        break;
                    }

                    case "ProductionStatus":
                    {
                        _status = UpdateStatus.ProductionStatus;
                        break;
                    }

                    case "Back_Order":
                    {
                        _status = UpdateStatus.BackOrder;
                        break;
                    }

                    case "Back_Order_Fulfilled":
                    {
                        _status = UpdateStatus.BackOrderFulfilled;
                        break;
                    }

                    case "Received_Product":
                    {
                        _status = UpdateStatus.ReceivedProduct;
                        break;
                    }

                    case "Shipped":
                    {
                        _status = UpdateStatus.Shipped;
                        break;
                    }

                    case "Partial_Shipped":
                    {
                        _status = UpdateStatus.PartialShipped;
                        break;
                    }

                    case "Memo_Update":
                    {
                        _status = UpdateStatus.MemoUpdate;
                        break;
                    }

                    case "Order_Placed_Via_Printer":
                    {
                        _status = UpdateStatus.OrderPlacedViaPrinter;
                        break;
                    }

                    case "Request_Cancel":
                    {
                        _status = UpdateStatus.RequestCancel;
                        break;
                    }

                    case "Transmission_Issue":
                    {
                        _status = UpdateStatus.TransmissionIssue;
                        break;
                    }

                    case "Modification_Request":
                    {
                        _status = UpdateStatus.ModificationRequest;
                        break;
                    }
                }
            }
        }
        #endregion // End of Private Methods

        #region Public Methods

		/// <summary>
		/// Method that gets called when the manager encounters an bound item.
		/// </summary>
		/// <param name="boundAction">The noah 3 action</param>
		/// <returns>Status Update wrapper around the Action</returns>
		public static IStatusUpdateWrapper Wrap(Action boundAction)
		{
			// Returns null for a null action or any data type other than eTONAStatusUpdate, so a
			// non-null result always holds a parsed status update.
			if((boundAction != null)
				&& (boundAction.DataType.Code == (int)Noah3DataTypeCode.eTONAStatusUpdate))
			{
				return new StatusUpdateWrapper(boundAction);
			}
			else
			{
				return null;	
			}
		}

		/// <summary>
		/// Method that gets called when the manager encounters an unbound item.
		/// </summary>
		/// <param name="unboundAction">The noah 3 action</param>
		/// <returns>Status Update wrapper around the Action</returns>
		public static IStatusUpdateWrapper Wrap(UnBoundAction unboundAction)
		{
			// Mirrors the bound overload for UnBoundAction; the type check runs before the
			// constructor parses PublicData.
			if((unboundAction != null) 
				&& (unboundAction.DataType.Code == (int)Noah3DataTypeCode.eTONAStatusUpdate))
			{
				return new StatusUpdateWrapper(unboundAction);
			}
			else
			{
				return null;	
			}
		}

		#endregion // End of Public Methods
    }
}
