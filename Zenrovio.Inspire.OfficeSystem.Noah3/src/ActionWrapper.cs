/*
 * Adapts a NOAH 3 COM action, bound or unbound, to IActionWrapper. Instances come from Wrap or
 * from CreateNew. Wrap follows transaction links and remake-info references, then picks a more
 * specific wrapper by the action's data type code. CreateNew builds a fresh COM action and hands
 * it to Wrap. Each constructor stores exactly one of the two COM references, and most members
 * forward to whichever one is set, throwing NullReferenceException when neither is. Setters turn
 * COM failures into an OfficeSystemException naming the property and action kind, and Dispose
 * releases the held COM reference.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;
using eTONAModuleInterfaceLib;
using ModuleServer;
using Action = ModuleServer.Action;

namespace Zenrovio.Inspire.OfficeSystem.Noah3
{
	/// <summary>
	/// Wraps a compatiable ModuleServer.Action or ModuleServer.UnBoundAction.
	/// </summary>
	class ActionWrapper : IActionWrapper, IDisposable
	{
		#region ----------     Definitions      ----------
		private const string UNKNOWN = "<unknown>";
		/// <summary>
		/// ACTION is used as the parameter name in the ArgumentNullException thrown by both
		/// constructors.
		/// </summary>
		private const string ACTION = "action";
		private const string BOUND = "Bound";
		private const string UNBOUND = "UnBound";
		private const string CREATE_DATE = "CreateDate";
		private const string LAST_MODIFIED_DATE = "LastModifiedDate";
		private const string DESCRIPTION = "Description";
		private const string PUBLIC_DATA = "PublicData";
		private const string PRIVATE_DATA = "PrivateData";
		/// <summary>
		/// The format items are the property name, then BOUND or UNBOUND (UNKNOWN if not yet
		/// determined); e.g. a failing Description set on an unbound action gives "An Error
		/// occurred while setting the Description property of the NOAH3 UnBound Action."
		/// </summary>
		private const string SETTER_ERROR_TEXT = "An Error occurred while setting the {0} property of the NOAH3 {1} Action.";

		#endregion

		#region ----------       Members        ----------
		/// <summary>
		/// Only one of these two fields is non-null, set once by the matching constructor; most
		/// members test the unbound one first.
		/// </summary>
		private Action _noah3BoundAction;
		private UnBoundAction _noah3UnBoundAction;
		#endregion

		#region ---------- Constructor(s) ----------

		/// <summary>
		/// Protected, so instances are built through Wrap, CreateNew or a derived wrapper;
		/// rejecting null keeps one field always set.
		/// </summary>
		protected ActionWrapper(Action action)
		{
			if (action == null)
			{
				throw new ArgumentNullException(ACTION);
			}
			_noah3BoundAction = action;
		}

		protected ActionWrapper(UnBoundAction action)
		{
			if (action == null)
			{
				throw new ArgumentNullException(ACTION);
			}
			_noah3UnBoundAction = action;
		}
		#endregion

		#region ---------- Properties ----------

		/// <summary>
		/// Returns the native COM object itself, so callers can pass it back to NOAH 3 APIs.
		/// </summary>
		public object OriginalAction
		{
			get
			{
				if (_noah3UnBoundAction != null)
				{
					return _noah3UnBoundAction;
				}
				else if (_noah3BoundAction != null)
				{
					return _noah3BoundAction;
				}
				else
				{
					throw new NullReferenceException();
				}
			}
		}

		public object OriginalActionId
		{
			get
			{
				if (_noah3UnBoundAction != null)
				{
					return _noah3UnBoundAction.ID;
				}
				else if (_noah3BoundAction != null)
				{
					return _noah3BoundAction.ID;
				}
				else
				{
					throw new NullReferenceException();
				}
			}
		}

		public DateTime ActionGroup
		{
			get
			{
				if (_noah3UnBoundAction != null)
				{
					return _noah3UnBoundAction.ActionGroup;
				}
				else if (_noah3BoundAction != null)
				{
					return _noah3BoundAction.ActionGroup;
				}
				else
				{
					throw new NullReferenceException();
				}
			}
			set
			{
				if (_noah3UnBoundAction != null)
				{
					_noah3UnBoundAction.ActionGroup = value;
				}
				else if (_noah3BoundAction != null)
				{
					_noah3BoundAction.ActionGroup = value;
				}
				else
				{
					throw new NullReferenceException();
				}
			}
		}

		/// <summary>
		/// The COM code is a short; it is cast to Noah3DataTypeCode on read and back to short on
		/// write, so codes with no enum member still pass through with their numeric value.
		/// </summary>
		public Noah3DataTypeCode DataTypeCode
		{
			get
			{
				if (_noah3UnBoundAction != null)
				{
					return (Noah3DataTypeCode)_noah3UnBoundAction.DataType.Code;
				}
				else if (_noah3BoundAction != null)
				{
					return (Noah3DataTypeCode)_noah3BoundAction.DataType.Code;
				}
				else
				{
					throw new NullReferenceException();
				}
			}
			set
			{
				if (_noah3UnBoundAction != null)
				{
					_noah3UnBoundAction.DataType.Code = (short)value;
				}
				else if (_noah3BoundAction != null)
				{
					_noah3BoundAction.DataType.Code = (short)value;
				}
				else
				{
					throw new NullReferenceException();
				}
			}
		}

		public short DataTypeFormat
		{
			get
			{
				if (_noah3UnBoundAction != null)
				{
					return _noah3UnBoundAction.DataType.Format;
				}
				else if (_noah3BoundAction != null)
				{
					return _noah3BoundAction.DataType.Format;
				}
				else
				{
					throw new NullReferenceException();
				}
			}
			set
			{
				if (_noah3UnBoundAction != null)
				{
					_noah3UnBoundAction.DataType.Format = value;
				}
				else if (_noah3BoundAction != null)
				{
					_noah3BoundAction.DataType.Format = value;
				}
				else
				{
					throw new NullReferenceException();
				}
			}
		}

		/// <summary>
		/// The argument must be an ActionWrapper or the cast throws InvalidCastException; the
		/// argument's COM action of the same kind as this wrapper's is appended to this action's
		/// ReferencedActions.
		/// </summary>
		public void AddReferencedAction(IActionWrapper action)
		{
			if (_noah3UnBoundAction != null)
			{
				_noah3UnBoundAction.ReferencedActions.Add(((ActionWrapper)action)._noah3UnBoundAction);
			}
			else if (_noah3BoundAction != null)
			{
				_noah3BoundAction.ReferencedActions.Add(((ActionWrapper)action)._noah3BoundAction);
			}
			else
			{
				throw new NullReferenceException();
			}
		}

		/// <summary>
		/// A DBNull in the COM property reads as null. The setter replaces null with an empty
		/// array, so a null written here is stored as zero bytes.
		/// </summary>
		public byte[] PrivateData
		{
			get
			{
				if (_noah3UnBoundAction != null)
				{
					// Return null if PrivateData is null
                    if (_noah3UnBoundAction.PrivateData is DBNull)
					{
						return null;
					}
					return (byte[])_noah3UnBoundAction.PrivateData;
				}
				else if (_noah3BoundAction != null)
				{
					// Return null if PrivateData is null
                    if (_noah3BoundAction.PrivateData is DBNull)
					{
						return null;
					}
					return (byte[])_noah3BoundAction.PrivateData;
				}
				else
				{
					throw new NullReferenceException();
				}
			}
			set
			{
				string actionType = UNKNOWN;

				// Don't allow null byte arrays to be set into the Action.
				// If a null is present, override the incoming parameter.
				byte[] incomingData = value;
				if (incomingData == null)
				{
					incomingData = new byte[0];
				}

				// actionType is set just before each COM assignment so that a failure is reported
				// with the right kind.
				try
				{
					if (_noah3UnBoundAction != null)
					{
						actionType = UNBOUND;
						_noah3UnBoundAction.PrivateData = incomingData;
						return;
					}
					else if (_noah3BoundAction != null)
					{
						actionType = BOUND;
						_noah3BoundAction.PrivateData = incomingData;
						return;
					}
				}
				catch (Exception ex)
				{
					Exception newEx = CreateException(PRIVATE_DATA, actionType, ex);
					throw newEx;
				}
			}
		}

		public byte[] PublicData
		{
			get
			{
				if (_noah3UnBoundAction != null)
				{
					// Return null if PublicData is null
                    if (_noah3UnBoundAction.PublicData is DBNull)
					{
						return null;
					}
					return (byte[])_noah3UnBoundAction.PublicData;
				}
				else if (_noah3BoundAction != null)
				{
					// Return null if PublicData is null
                    if (_noah3BoundAction.PublicData is DBNull)
					{
						return null;
					}
					return (byte[])_noah3BoundAction.PublicData;
				}
				else
				{
					throw new NullReferenceException();
				}
			}
			set
			{
				string actionType = UNKNOWN;

				// Don't allow null byte arrays to be set into the Action.
				// If a null is present, override the incoming parameter.
				byte[] incomingData = value;
				if (incomingData == null)
				{
					incomingData = new byte[0];
				}

				try
				{
					if (_noah3UnBoundAction != null)
					{
						actionType = UNBOUND;
						_noah3UnBoundAction.PublicData = incomingData;
						return;
					}
					else if (_noah3BoundAction != null)
					{
						actionType = BOUND;
						_noah3BoundAction.PublicData = incomingData;
						return;
					}
				}
				catch (Exception ex)
				{
					Exception newEx = CreateException(PUBLIC_DATA, actionType, ex);
					throw newEx;
				}
				// Reached only when neither action field is set, since both branches return and
				// the catch rethrows.
				throw new NullReferenceException();
			}
		}

		public DateTime CreateDate
		{
			get
			{
				if (_noah3UnBoundAction != null)
				{
					return _noah3UnBoundAction.CreateDate;
				}
				else if (_noah3BoundAction != null)
				{
					return _noah3BoundAction.CreateDate;
				}
				else
				{
					throw new NullReferenceException();
				}
			}
			set
			{
				string actionType = UNKNOWN;

				try
				{
					if (_noah3UnBoundAction != null)
					{
						actionType = UNBOUND;
						_noah3UnBoundAction.CreateDate = value;
						return;
					}
					else if (_noah3BoundAction != null)
					{
						actionType = BOUND;
						_noah3BoundAction.CreateDate = value;
						return;
					}
				}
				catch (Exception ex)
				{
					Exception newEx = CreateException(CREATE_DATE, actionType, ex);
					throw newEx;
				}
				throw new NullReferenceException();
			}
		}

		public DateTime LastModifiedDate
		{
			get
			{
				if (_noah3UnBoundAction != null)
				{
					return _noah3UnBoundAction.LastModifiedDate;
				}
				else if (_noah3BoundAction != null)
				{
					return _noah3BoundAction.LastModifiedDate;
				}
				else
				{
					throw new NullReferenceException();
				}
			}
			set
			{
				string actionType = UNKNOWN;

				try
				{
					if (_noah3UnBoundAction != null)
					{
						actionType = UNBOUND;
						_noah3UnBoundAction.LastModifiedDate = value;
						return;
					}
					else if (_noah3BoundAction != null)
					{
						actionType = BOUND;
						_noah3BoundAction.LastModifiedDate = value;
						return;
					}
				}
				catch (Exception ex)
				{
					Exception newEx = CreateException(LAST_MODIFIED_DATE, actionType, ex);
					throw newEx;
				}
				throw new NullReferenceException();
			}
		}

		public string Description
		{
			get
			{
				if (_noah3UnBoundAction != null)
				{
					return _noah3UnBoundAction.Description;
				}
				else if (_noah3BoundAction != null)
				{
					return _noah3BoundAction.Description;
				}
				else
				{
					throw new NullReferenceException();
				}
			}
			set
			{
				string actionType = UNKNOWN;

				try
				{
					if (_noah3UnBoundAction != null)
					{
						actionType = UNBOUND;
						_noah3UnBoundAction.Description = value;
						return;
					}
					else if (_noah3BoundAction != null)
					{
						actionType = BOUND;
						_noah3BoundAction.Description = value;
						return;
					}
				}
				catch (Exception ex)
				{
					Exception newEx = CreateException(DESCRIPTION, actionType, ex);
					throw newEx;
				}
				throw new NullReferenceException();
			}
		}

		public string UserInitials
		{
			get
			{
				if (_noah3UnBoundAction != null)
				{
					return _noah3UnBoundAction.UserInitials;
				}
				else if (_noah3BoundAction != null)
				{
					return _noah3BoundAction.UserInitials;
				}
				else
				{
					throw new NullReferenceException();
				}
			}
		}
		#endregion

		#region ---------- Public methods ----------

		/// <summary>
		/// Accepts a transaction link, a bound or unbound action, or an existing IActionWrapper.
		/// Status updates and product orders get their own wrappers, remake-info actions are
		/// replaced by the action they reference, and other actions get a plain ActionWrapper,
		/// which becomes a TransactionWrapper for eTONATransaction codes when electronic ordering
		/// is enabled.
		/// </summary>
		public static IActionWrapper Wrap(object action)
		{
			IActionWrapper wrappedAction = null;

			// The link is kept in noah3SmartLink because the transaction branch passes it to
			// TransactionWrapper; it is null when the input is not a link.
			var noah3SmartLink = action as IeTONATransactionObject;
			if (noah3SmartLink != null)
			{
				// Update the action object to be the object referenced by the DirectLink object
				action = noah3SmartLink.GetAction();
			}

			var noah3BoundAction = action as Action;
			if (noah3BoundAction != null)
			{
				if (noah3BoundAction.DataType.Code == (short) Noah3DataTypeCode.eTONAStatusUpdate)
				{
					wrappedAction = StatusUpdateWrapper.Wrap(noah3BoundAction);
				}
				else if (noah3BoundAction.DataType.Code == (short) Noah3DataTypeCode.eTONAProductOrder)
				{
					wrappedAction = TransactionItemWrapper.Wrap(noah3BoundAction);
				}
				// A remake info action is a reference action added onto a fitting that contains remake information
				else if (noah3BoundAction.DataType.Code == (short) Noah3DataTypeCode.RemakeInfo)
				{
					// This "Remake info" code reference action wraps the actual
					// fitting action (where noah3BoundAction is the remake info action).

					// So unwrap it.
					action = noah3BoundAction.ReferencedActions[1];
				    // A COM reference is added on the referenced action before it is wrapped
				    // recursively, so the result can itself be a status update, order or
				    // transaction wrapper.
				    Marshal.AddRef(Marshal.GetComInterfaceForObject(action, typeof(Action)));
					return Wrap(action);
			    }
				else
				{
					wrappedAction = new ActionWrapper(noah3BoundAction);
				}
			}

			// Unbound actions go through the same data type dispatch as bound ones.
			var noah3UnBoundAction = action as UnBoundAction;
			if (noah3UnBoundAction != null)
			{
				if (noah3UnBoundAction.DataType.Code == (short) Noah3DataTypeCode.eTONAStatusUpdate)
				{
					wrappedAction = StatusUpdateWrapper.Wrap(noah3UnBoundAction);
				}
				else if (noah3UnBoundAction.DataType.Code == (short)Noah3DataTypeCode.eTONAProductOrder)
				{
					wrappedAction = TransactionItemWrapper.Wrap(noah3UnBoundAction);
				}
				// A remake info action is a reference action added onto a fitting that contains remake information
				else if (noah3UnBoundAction.DataType.Code == (short) Noah3DataTypeCode.RemakeInfo)
				{
					// This "Remake info" code reference action wraps the actual
					// fitting action (where noah3UnBoundAction is the remake info action).

					// So unwrap it.
					action = noah3UnBoundAction.ReferencedActions[1];
				    Marshal.AddRef(Marshal.GetComInterfaceForObject(action, typeof(Action)));
					return Wrap(action);
			    }
				else
				{
					wrappedAction = new ActionWrapper(noah3UnBoundAction);
				}
			}

			
			if (wrappedAction != null)
			{

				// When electronic ordering is disabled, a transaction action is returned as the
				// plain wrapper.
				if (wrappedAction.DataTypeCode == Noah3DataTypeCode.eTONATransaction && OfficeSystemRoot.Instance.ElectronicOrderingEnabled)
				{
					return TransactionWrapper.Wrap(wrappedAction, noah3SmartLink);
				}

				return wrappedAction;
			}
			else
			{
				wrappedAction = action as IActionWrapper;
				if (wrappedAction != null)
				{
					// This has already been wrapped, so just return it.
					return wrappedAction;
				}

				// Any other input, including null, yields null rather than an exception.
				return null;
			}
		}

		#endregion

		#region ---------- Private methods ----------

		/// <summary>
		/// Builds the message from SETTER_ERROR_TEXT with invariant culture and attaches the
		/// original exception as inner exception when one is given.
		/// </summary>
		private Exception CreateException(string paramName, string actionType, Exception innerException)
		{
			string errMsg = string.Format(CultureInfo.InvariantCulture, SETTER_ERROR_TEXT, paramName, actionType);
			OfficeSystemException ex;
			if (innerException == null)
			{
				ex = new OfficeSystemException(errMsg);
			}
			else
			{
				ex = new OfficeSystemException(errMsg, innerException);
			}
			return ex;
		}

		#endregion

		#region ---------- IDisposable members ----------

		/// <summary>
		/// Removes the action from its parent collection by its index. The wrapper still holds its
		/// COM reference afterwards, so Dispose is still needed.
		/// </summary>
		public void Delete()
		{
			if (_noah3UnBoundAction != null)
			{
				_noah3UnBoundAction.Parent.Remove(_noah3UnBoundAction.Index);
			}
			else if (_noah3BoundAction != null)
			{
				_noah3BoundAction.Parent.Remove(_noah3BoundAction.Index);
			}
			else
			{
				throw new NullReferenceException();
			}
		}

		/// <summary>
		/// Delegates to Noah3Root with the native action, unbound first.
		/// </summary>
		public IManufacturerInfo GetManufacturerInfo()
		{
			if (_noah3UnBoundAction != null)
			{
				return Noah3Root.GetManufacturerInfo(_noah3UnBoundAction);
			}
			else if (_noah3BoundAction != null)
			{
				return Noah3Root.GetManufacturerInfo(_noah3BoundAction);
			}
			else
			{
				throw new NullReferenceException();
			}
		}

		/// <summary>
		/// Releases the held COM reference. Once the COM object's reference count reaches zero,
		/// further calls on this wrapper fail.
		/// </summary>
		public virtual void Dispose()
		{
			if (_noah3BoundAction != null)
			{
				Marshal.ReleaseComObject(_noah3BoundAction);
			}
			else if (_noah3UnBoundAction != null)
			{
				Marshal.ReleaseComObject(_noah3UnBoundAction);
			}
		}
		#endregion
		#region ---------- New ActionWrapper  ----------

		/// <summary>
		/// Electronic orders and order items are created by their own wrappers. Any other item gets
		/// a new bound ActionClass whose create and last modified dates are both the current time,
		/// and those dates and the action's user initials are copied into item.
		/// </summary>
		public static IActionWrapper CreateNew(OfficeSystemItem item)
		{
			IActionWrapper ret = null;
			Action noah3Action = null;
		    
			// Deal with new actions that are not the 'Action'.
			if (item.SpecificType == OfficeSystemType.ElectronicOrder)
			{
				return TransactionWrapper.CreateNew((OfficeSystemElectronicOrder) item);
			}

			if (item.SpecificType == OfficeSystemType.ElectronicOrderItem)
			{
				return TransactionItemWrapper.CreateNew((OfficeSystemElectronicOrderItem) item);
			}

			try
			{
				noah3Action = new ActionClass();
				noah3Action.CreateDate = DateTime.Now;
				// Copies the stored CreateDate instead of reading the clock again, so both
				// timestamps match exactly.
				noah3Action.LastModifiedDate = noah3Action.CreateDate;
				item.SetCreateDate(noah3Action.CreateDate);
				item.SetLastModifiedDate(noah3Action.LastModifiedDate);
				item.SetUserInitials(noah3Action.UserInitials);

				ret = Wrap(noah3Action);

				// If successful, the wrapper now owns the COM object.  We don't want it
				// to be released upon exit from this method.   
				if (ret != null)
				{
					noah3Action = null;
				}

				return ret;
			}
			finally
			{
				// If Action exists (assuming not released already), 
				// release it from COM.

				if (noah3Action != null)
				{
					// Runs only when Wrap threw or returned null, so the new COM object is
					// released instead of staying referenced.
					Marshal.ReleaseComObject(noah3Action);
				}
			}
		}
		#endregion

		// IActionWrapper members
		public bool ActionSupportsChanges()
		{
			// Checks writability by writing a placeholder description and then restoring the
			// original; any exception from the COM action turns the result into false.
			try
			{
				if (_noah3BoundAction != null)
				{
					var tmp = _noah3BoundAction.Description;
					_noah3BoundAction.Description = "zzz";
					_noah3BoundAction.Description = tmp;
				}

				if (_noah3UnBoundAction != null)
				{
					var tmp = _noah3UnBoundAction.Description;
					_noah3UnBoundAction.Description = "zzz";
					_noah3UnBoundAction.Description = tmp;
				}

				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public void SetFastView(byte[] fastViewData)
		{
			// Always throws NotSupportedException, so callers must not call it on a NOAH 3 action.
			throw new NotSupportedException("SetFastView is not supported in Noah3.");
		}
	}
}
