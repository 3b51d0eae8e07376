/*
 * Adapts an Action to IActionWrapper by passing property reads and writes through to it, so each
 * setter here marks the wrapped Action dirty. Some members convert types on the way: the standard
 * data format is narrowed to Int16 and the data type code is cast to and from Noah3DataTypeCode.
 * Delete goes straight to the data layer, Parent is always null, and AddReferencedAction and
 * SetFastView throw NotSupportedException.
 */
using System;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Inspire.OfficeSystem.Noah3Compatibility;

namespace Zenrovio.Inspire.OfficeSystem.ProHear32
{
	public class ActionWrapper : IDisposable, IActionWrapper
	{
		#region Constructor
		private const string ACTION = "action";
		private Action _action;

		public ActionWrapper(Action action)
		{
			if (action == null) 
			{
				// The message is the parameter name.
				throw new ArgumentException(ACTION);
			}

			_action = action;
		}
		#endregion

		#region Properties

		public DateTime ActionGroup
		{
			get { return _action.ActionGroup; }
			set { _action.ActionGroup = value; }
		}

		public Int16 DataTypeFormat
		{
			// In C#'s default unchecked context, values outside the Int16 range wrap; for example
			// 40000 reads back as -25536.
			get { return (Int16)_action.DataFormatCodeStd; }
			set { _action.DataFormatCodeStd = value; }
		}

		public DateTime LastModifiedDate
		{
			get { return _action.LastModifiedDate; }
			set { _action.LastModifiedDate = value; }
		}

		public Noah3DataTypeCode DataTypeCode
		{
			get { return (Noah3DataTypeCode) _action.DataTypeCode; }
			set { _action.DataTypeCode = (Int32)value; }
		}

		/// <summary>
		/// Read-only here, although Action itself has a setter.
		/// </summary>
		public string UserInitials
		{
			get { return _action.UserIntitials; }
		}

		public string Description
		{
			get { return _action.Description; }
			set { _action.Description = value; }
		}

		public Zenrovio.Inspire.OfficeSystem.Interfaces.IManufacturerInfo GetManufacturerInfo()
		{
			// The manufacturer is looked up by the action's module ID.
			return ManufacturerInfos.Instance.GetByModuleID(_action.ModuleID);
		}

		public byte[] PublicData
		{
			get { return _action.PublicData; }
			set { _action.PublicData = value; }
		}

		/// <summary>
		/// Deletes at once through the data layer, independent of the dirty flag and Save.
		/// </summary>
		public void Delete()
		{
			ProHear32DataAccess.Instance.DeleteAction(_action);
		}

		public byte[] PrivateData
		{
			get { return _action.PrivateData; }
			set { _action.PrivateData = value; }
		}

		public DateTime CreateDate
		{
			get { return _action.CreateDate; }
			set { _action.CreateDate = value; }
		}

		public object Parent
		{
			get { return null; }
		}

		public object OriginalAction
		{
			get { return this._action; }
		}

		/// <summary>
		/// Returns the int id boxed as an object.
		/// </summary>
		public object OriginalActionId
		{
			get { return this._action.Action_ID; }
		}

		public void AddReferencedAction(IActionWrapper action)
		{
			throw new NotSupportedException();
		}		

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// no-op
		}

		#endregion

		/// <summary>
		/// Unlike the constructor, which throws on null, this returns null for a null action.
		/// </summary>
		public static IActionWrapper Wrap(Action action)
		{
			if (action == null)
			{ return null; }
			return new ActionWrapper(action);
		}

		public void SetFastView(byte[] fastViewData)
		{
			throw new NotSupportedException("SetFastView is not supported in ProHear32.");
		}
	}
}
