/*
 * Adapts a NOAH3 IAction to the IActionWrapper interface so that the shared office-system code can
 * use ProHear.NET actions. Most properties read and write straight through to the wrapped action.
 * Delete and Parent ask ProHearNetLibrary.Instance.GetParent for the actions list of the session
 * that matches the action's session ID. Wrap turns a null action into a null wrapper, while the
 * constructor throws on null.
 */
using System;

using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;
using Zenrovio.ModuleInterfaces;
using Microsoft.Win32;
using System.Collections.Generic;
using System.IO.Compression;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Framework;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Inspire.OfficeSystem.ProHearNet
{
	/// <summary>
	/// Implements a wrapper around the NOAH3 Action item.  
	/// This allows the Noah 2 classes to be used with the
	/// NOAH3 DLL.
	/// </summary>
	/// 
	// if these properties aren't used in ProHearNet they are marked NotSupported
	public class ActionWrapper : IActionWrapper
	{
		#region -- Constants --

		/// <summary>
		/// Used as the message of the ArgumentException raised for a null action.
		/// </summary>
		private const string ACTION = "action";

		#endregion

		#region -- Data Members --

		IAction _action;

		#endregion

		#region ** Public Interface **

		//----------------------------------------------------------------------------
		#region ** Constructors **

		/// <summary>
		/// Network wrapper object
		/// </summary>
		/// <param name="action">NOAH 3 action object</param>
		public ActionWrapper(IAction action)
		{
			if (action == null)
			{
				// This is an ArgumentException and not an ArgumentNullException. Callers that may
				// hold a null action use Wrap instead.
				throw new ArgumentException(ACTION);
			}

			_action = action;
		}

		#endregion

		//----------------------------------------------------------------------------
		#region ** Properties **
		public DateTime ActionGroup
		{
			get {return _action.ActionGroup;}
			set {_action.ActionGroup = value;}
		}

		/// <summary>
		/// Maps to the action's DataFmtStd, which ProHearNetLibrary casts to int and uses as the
		/// audiogram format.
		/// </summary>
		public short DataTypeFormat
		{
			get {return _action.DataFmtStd;}
			set {_action.DataFmtStd = value;} 
		}

		public DateTime LastModifiedDate
		{
			get { return _action.LastModifiedDate; }
			set { _action.LastModifiedDate = value; }
		}

		public Noah3DataTypeCode DataTypeCode
		{
			// A plain cast both ways, so a code with no matching enum member passes through
			// unchecked.
			get {return (Noah3DataTypeCode)_action.DataTypeCode;}
			set {_action.DataTypeCode = (short)value;}
		}

		public string UserInitials
		{
			// There is no setter here; CreateAction sets the initials on the raw action before it
			// is wrapped.
			get { return _action.UserInitials; }
		}

		public string Description
		{
			get { return _action.Description; }
			set {_action.Description = value;}
		}

		public Interfaces.IManufacturerInfo GetManufacturerInfo()
		{
			return ManufacturerInfos.Instance.GetByModuleID(_action.ModuleID);
		}

		public Byte[] PublicData
		{
			get
			{
				return _action.PublicData;
			}
			set
			{
				_action.PublicData = value;
			}
		}
		public void Delete()
		{
			// GetParent returns null when no session in the current client matches the action's
			// session ID, and then there is nothing to remove.
			IActions actions = ProHearNetLibrary.Instance.GetParent(this);
			if (actions == null)
			{
				return;
			}
			// Matches by ID, not by reference, and removes only the first entry whose ID equals
			// this action's. If no entry matches, the method returns without removing anything.
			for (int i = 0; i<actions.Count; i++)
			{
				if (actions.Item(i).ID == _action.ID)
				{
					actions.Remove(i);
					return;
				}
			}
		}
		public Byte[] PrivateData
		{
			get
			{
				return _action.PrivateData;
			}
			set
			{
				_action.PrivateData = value;
			}
		}

		public DateTime CreateDate
		{
			get { return _action.CreateDate; }
			set { _action.CreateDate = value; }
		}
		public Object Parent
		{
			get 
			{
				// Returns null when no session of the current client has the action's session ID.
				return ProHearNetLibrary.Instance.GetParent(this);
			}	
		}
		public Object OriginalAction
		{
			// GetParent casts this value back to IAction to read its session ID.
			get {return _action;}
		}

		public Object OriginalActionId
		{
			get {return _action.ID;}
		}

		#endregion

		//----------------------------------------------------------------------------
		#region ** Class Methods **
		public void AddReferencedAction(IActionWrapper action)
		{
			// Always throws.
			throw new NotSupportedException();
		}

		public static ActionWrapper Wrap(IAction action)
		{
			if (action == null)
			{
				return null;
			}

			return new ActionWrapper(action);
		}

		#region IDisposable Members

		/// <summary>
		/// Does nothing, since the wrapper holds only a reference to the action.
		/// </summary>
		public void Dispose()
		{

		}

		#endregion

		public void SetFastView(byte[] fastViewData)
		{
			// Always throws.
			throw new NotSupportedException($"{nameof(SetFastView)} is not supported in ProHearNet.");
		}
		#endregion

		#endregion
	}
}
