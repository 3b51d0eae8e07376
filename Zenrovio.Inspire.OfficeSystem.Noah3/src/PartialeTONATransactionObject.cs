/*
 * Wraps an eTONA COM transaction object behind IPartialeTONATransactionObject, forwarding each
 * member to it and releasing it on Dispose. The two Create factories behave differently on bad
 * input. The overload taking an object returns null when given null. The overload taking an id
 * returns a private no-op object when the COM lookup throws.
 */
using eTONAModuleInterfaceLib;
using System;
using System.Runtime.InteropServices;
using Zenrovio.Framework;
using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.OfficeSystem.Interfaces;

namespace Zenrovio.Inspire.OfficeSystem.Noah3
{
	internal class PartialeTONATransactionObject : IPartialeTONATransactionObject
	{
		private IeTONATransactionObject _transactionObject;
		
		private PartialeTONATransactionObject(IeTONATransactionObject transactionObject)
		{
			_transactionObject = transactionObject;
		}
		
		public static IPartialeTONATransactionObject Create(IeTONATransactionObject transactionObject)
		{
			if(transactionObject != null)
			{
				return new PartialeTONATransactionObject(transactionObject);
			}
			return null;
		}
		
		public static IPartialeTONATransactionObject Create(int idInt)
		{
			try
			{
				// Fetches the transaction by id through Noah3Library's eTONA interface; only a
				// COMException is caught here, any other exception reaches the caller.
				return new PartialeTONATransactionObject(Noah3Library.Instance.Etona.GetTransaction(idInt));
			}
			catch(COMException comEx)
			{
				BasicLogManager.GetLogger(typeof(PartialeTONATransactionObject)).SwallowedExceptionDebug(1, string.Empty, comEx);

				// Returns the inner no-op object instead of null, so callers can still read ID
				// (-1) and State (Undefined) and call the other members without a null check.
				return new NulleTONATransactionObject();
			}
		}
		
		public int ID
		{
			get
			{
				return _transactionObject.ID;
			}
		}
		
		public ElectronicOrderState State
		{
			get
			{
				// Casts the COM integer state straight to ElectronicOrderState, so this relies on
				// the enum values matching the eTONA state numbers.
				return (ElectronicOrderState)_transactionObject.State;
			}
		}
		
		public void ChangeState(int newState)
		{
			_transactionObject.ChangeState(newState);
		}
		
		public byte[] ConnectionInfo
		{
			set
			{
				_transactionObject.ConnectionInfo = value;
			}
		}
		
		public object AttachFileItem(string pathAndFilename)
		{
			return _transactionObject.AttachFileItem(pathAndFilename);
		}
		
		public void AttachAction(object action)
		{
			_transactionObject.AttachActionItem(action);
		}
		
		public object[] GetItems()
		{
			return(object[])_transactionObject.GetItems();
		}
		
		#region Private IPartialeTONATransactionObject
		/// <summary>
		/// Every read gives a fixed value (-1, Undefined, null or an empty array), and every
		/// change, attach or dispose call is ignored.
		/// </summary>
		private class NulleTONATransactionObject : IPartialeTONATransactionObject
		{
			#region IeTONATransactionObject Members

			public int ID
			{
				get
				{
					return -1;
				}
			}

			public ElectronicOrderState State
			{
				get
				{
					return ElectronicOrderState.Undefined;
				}
			}
			public void ChangeState(int newState){}

			public byte[] ConnectionInfo
			{
				set
				{
				}
			}

			public object AttachFileItem(string p)
			{
				return null;
			}

			public object[] GetItems()
			{
				return new object[0];
			}
			#endregion
			#region IPartialeTONATransactionObject Members

			public void AttachAction(object action){}
			#endregion
			#region IDisposable Members

			public void Dispose(){}
			#endregion
		}
		#endregion
		#region IDisposable Members

		public void Dispose()
		{
			if (_transactionObject != null)
			{
				// Releases this wrapper's reference to the COM transaction, after which the
				// forwarding members should not be used.
				Marshal.ReleaseComObject(_transactionObject);
			}
		}
		#endregion
	}
}
