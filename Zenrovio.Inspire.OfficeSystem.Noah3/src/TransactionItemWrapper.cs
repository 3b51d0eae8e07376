/*
 * Wraps a NOAH 3 action of eTONA product-order type and exposes the transaction and item ids from
 * its Product_Item XML payload, parsed on first use. CurrentUpdate walks the status-update actions
 * through Noah3Library.IterateActions and keeps the newest one whose ids match this item.
 * CreateNew creates a product order inside the item's existing eTONA transaction. It then copies
 * the new action's dates, initials and transaction id back onto the order item.
 */
namespace Zenrovio.Inspire.OfficeSystem.Noah3
{
	using System;
	using System.Text;
	using System.Xml;
    using ModuleServer;
    using Action = ModuleServer.Action;
    using eTONAModuleInterfaceLib;
    using Zenrovio.Framework;
	using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;
	using Zenrovio.Inspire.OfficeSystem.Interfaces;

    internal class TransactionItemWrapper : ActionWrapper, ITransactionItemWrapper
	{
		#region Member Variables
		IOfficeSystemElectronicUpdate _update;
		/// <summary>
		/// -1 means not yet parsed; GetTransactionItemInfo fills both fields in one pass over the
		/// payload.
		/// </summary>
		private int m_transactionID = -1;
		private int m_transactionItemID = -1;
		#endregion // End of Member Variables

		#region Constructors
		
		protected TransactionItemWrapper(Action action) : base(action)
		{
			
        }

		protected TransactionItemWrapper(UnBoundAction action) : base(action)
		{
	 
		}

		#endregion // End of Constructors

		#region Private Methodw
		
		private void GetTransactionItemInfo()
		{			
			string xml = Encoding.UTF8.GetString(this.PublicData);
			XmlDocument document = new XmlDocument();

			document.LoadXml(xml);
			
			m_transactionID = XmlConvert.ToInt32(document.SelectSingleNode("Product_Item/TransactionID").InnerText);
			
			XmlNode node = document.SelectSingleNode("Product_Item/TransactionItemID");
			
			// When TransactionItemID is absent the field stays -1, so each later read of
			// TransactionItemID parses the payload again.
			if(node != null)
			{
				m_transactionItemID = XmlConvert.ToInt32(node.InnerText);
			}
		}
		#endregion	// End of Private Methodw

		#region Public Properties

		public int TransactionID
		{
			get
			{
				if(m_transactionID == -1)
				{
					this.GetTransactionItemInfo();
				}
				return m_transactionID;
			}
		}

		public int TransactionItemID
		{
			get
			{
				if(m_transactionItemID == -1)
				{
					this.GetTransactionItemInfo();
				}
				return m_transactionItemID;
			}
		}

		public IOfficeSystemElectronicUpdate CurrentUpdate
        {
            get
            {
                // IterateActions calls FindLatestStatusUpdate for each status-update action.
                // _update is kept between reads, so a later read replaces it only with a newer
                // match.
                Noah3Library.Instance.IterateActions(new Noah3Library.ActionDelegate(this.FindLatestStatusUpdate), Noah3DataTypeCode.eTONAStatusUpdate);
                
				return _update;
            }
        }

		private bool FindLatestStatusUpdate(IActionWrapper wrapper, SerializationCacheContext cacheContext)
        {
            IStatusUpdateWrapper statusUpdate = wrapper as IStatusUpdateWrapper;
            
			// Skips updates that belong to another transaction or item; both ids must match.
			if(statusUpdate.TransactionID != this.TransactionID
				|| statusUpdate.TransactionItemID != this.TransactionItemID)
			{
				return false;
			}

			// Keeps the newest match by CreateDate, whatever the iteration order: matches created
			// on day 1 and day 3 leave the day 3 update. Only a strictly newer match is
			// deserialized, so on equal dates the first one found stays.
			if(_update == null || _update.CreateDate < wrapper.CreateDate)
			{
				_update = (IOfficeSystemElectronicUpdate)Noah3Library.DeserializeItem(wrapper);
				return true;
			}

			return false;
        }

		#endregion // End of Public Properties

		#region Public Methods

		/// <summary>
		/// Method that gets called when the manager encounters an bound item.
		/// </summary>
		/// <param name="boundAction">The noah 3 action</param>
		/// <returns>Transaction Item wrapper around the Action</returns>
		public static ITransactionItemWrapper Wrap(Action boundAction)
		{
			// Returns null for a null action or any type other than eTONAProductOrder; CreateNew
			// relies on this to tell whether wrapping succeeded.
			if((boundAction != null)
				&& (boundAction.DataType.Code == (int)Noah3DataTypeCode.eTONAProductOrder))
			{
				return new TransactionItemWrapper(boundAction);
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
		/// <returns>Transaction Item wrapper around the Action</returns>
		public static ITransactionItemWrapper Wrap(UnBoundAction unboundAction)
		{
			if((unboundAction != null) 
				&& (unboundAction.DataType.Code == (int)Noah3DataTypeCode.eTONAProductOrder))
			{
				return new TransactionItemWrapper(unboundAction);
			}
			else
			{
				return null;	
			}
		}

		public static ITransactionItemWrapper CreateNew(OfficeSystemElectronicOrderItem item)
		{
			object newAction = null;
			OfficeSystemElectronicOrder order;
			IeTONATransactionObject transactionObject = null;
			TransactionItemWrapper newTransactionItem = null;
	
			if(item == null)
			{
				throw new ArgumentNullException("item");
			}

			order = (OfficeSystemElectronicOrder)item.Parent;

			// Fetches the parent order first when needed, so its TransactionID is loaded before
			// the eTONA lookup.
			if(order.NeedsFetch)
			{
				order.Fetch();
			}

			try
			{
				transactionObject = Noah3Library.Instance.Etona.GetTransaction(order.TransactionID);
				// CreateProductOrder may return a bound Action or an UnBoundAction, and the
				// matching Wrap overload is chosen by its runtime type.
				newAction = transactionObject.CreateProductOrder(item.FullDescription);

				if(newAction is Action)
				{
					newTransactionItem = (TransactionItemWrapper)Wrap(newAction as Action);
				}
				else if(newAction is UnBoundAction)
				{
					newTransactionItem = (TransactionItemWrapper)Wrap(newAction as UnBoundAction);
				}
			
				if(newTransactionItem != null)
				{
					// Clearing newAction leaves the COM object with the wrapper, so the finally
					// block does not release it. If neither Wrap succeeds, the object is released
					// and null is returned.
					newAction = null;
					item.SetCreateDate(newTransactionItem.CreateDate);
					item.SetLastModifiedDate(newTransactionItem.LastModifiedDate);
					item.SetUserInitials(newTransactionItem.UserInitials);
					item.SetTransactionID(newTransactionItem.TransactionID);
				}
			}
			finally
			{
				if(transactionObject != null)
				{
					System.Runtime.InteropServices.Marshal.ReleaseComObject(transactionObject);
				}

				if(newAction != null)
				{
					System.Runtime.InteropServices.Marshal.ReleaseComObject(newAction);
				}
			}

			return newTransactionItem;
		}
		#endregion // End of Public Methods
    }
}
