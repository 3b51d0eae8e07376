/*
 * Holds one action record's fields in memory and tracks whether any setter has changed them, so
 * Save writes to the data layer only when something changed. Objects come only from the two GetNew
 * factories: the one given an id marks the object as existing, the parameterless one as new. Every
 * public setter routes through the private CurrentValue setter, which raises the dirty flag, and
 * SetNotDirty and SetNotNew clear the two flags. Save picks insert or update from the new flag,
 * and itself changes neither flag.
 */
using System;

namespace Zenrovio.Inspire.OfficeSystem.ProHear32
{
	public class Action
	{
		private bool _isDirty;
		private int _action_ID;
		
		private bool _isNew = true;
		private int _noahSession_ID;
		private int _userID;
		/// <summary>
		/// The three date fields default to the local time at which the object was constructed, not
		/// when it is saved.
		/// </summary>
		private DateTime _createDate = DateTime.Now;
		private DateTime _lastModifiedDate = DateTime.Now;
		private DateTime _actionGroup = DateTime.Now;
		private string _description = string.Empty;
		private int _moduleID;
		private int _devTypeCode;
		private int _dataTypeCode;
		private string _userInitials = string.Empty;
		private int _dataFmtCodeStd;
		private int _dataFmtCodeExt;
		private bool _removed;
		private byte[] _publicData;
		private byte[] _privateData;
		private int _dataFmtCodePriv;
		private int _manufCode;
		private bool _hidden;

		#region static construction

		/// <summary>
		/// Private so that instances come only from the GetNew factories, which set the new flag
		/// explicitly.
		/// </summary>
		private Action() {}
		
		/// <summary>
		/// Marks the object as existing, so a later Save updates the record with this id instead of
		/// inserting.
		/// </summary>
		public static Action GetNew(int Action_ID) 
		{
			Action action = new Action();

			action._action_ID = Action_ID;
			action._isNew = false;

			return action;
		}

		/// <summary>
		/// Marks the object as new, so Save inserts; Action_ID has no setter and stays 0 here.
		/// </summary>
		public static Action GetNew()
		{
			Action action = new Action();
			
			action._isNew = true;

			return action;
		}

		#endregion

		public void SetNotDirty() 
		{
			_isDirty = false;
		}

		public void SetNotNew() 
		{
			_isNew = false;
		}

		/// <summary>
		/// Returns without any data access while no setter has run since the last SetNotDirty;
		/// ClientID is only passed on for an insert.
		/// </summary>
		public void Save(int ClientID)
		{
			if (!IsDirty)
			{
				return;
			}

			if (_isNew)
			{
				ProHear32DataAccess.Instance.InsertAction(this, ClientID);
			}
			else
			{
				ProHear32DataAccess.Instance.UpdateAction(this);
			}
		}

		#region Properties

		/// <summary>
		/// Write-only; every setter assigns true without comparing old and new values, so assigning
		/// an unchanged value still marks the object dirty.
		/// </summary>
		private bool CurrentValue
		{
			set { _isDirty = value; }
		}

		private bool IsDirty
		{
			get { return _isDirty; }
		}

		public int Action_ID
		{
			get { return _action_ID; }
		}

		public int NoahSessionID
		{
			get { return _noahSession_ID; }
			set
			{
				_noahSession_ID = value;
				CurrentValue = true;
			}
		}

		public int UserID
		{
			get { return _userID; }
			set
			{
				_userID = value;
				CurrentValue = true;
			}
		}

		public DateTime CreateDate
		{
			get { return _createDate; }
			set
			{
				_createDate = value;
				CurrentValue = true;
			}
		}

		public DateTime LastModifiedDate
		{
			get { return _lastModifiedDate; }
			set
			{
				_lastModifiedDate = value;
				CurrentValue = true;
			}
		}

		public int ModuleID
		{
			get { return _moduleID; }
			set
			{
				_moduleID = value;
				CurrentValue = true;
			}
		}

		public int DevTypeCode
		{
			get { return _devTypeCode; }
			set
			{
				_devTypeCode = value;
				CurrentValue = true;
			}
		}

		public int DataTypeCode
		{
			get { return _dataTypeCode; }
			set
			{
				_dataTypeCode = value;
				CurrentValue = true;
			}
		}

		public int DataFormatCodeStd
		{
			get { return _dataFmtCodeStd; }
			set
			{
				_dataFmtCodeStd = value;
				CurrentValue = true;
			}
		}

		public int DataFormatCodeExt
		{
			get { return _dataFmtCodeExt; }
			set
			{
				_dataFmtCodeExt = value;
				CurrentValue = true;
			}
		}

		public bool Removed
		{
			get { return _removed; }
			set
			{
				_removed = value;
				CurrentValue = true;
			}
		}

		/// <summary>
		/// Stores the array reference, so later changes to the array's contents do not set the
		/// dirty flag; only assigning the property does.
		/// </summary>
		public byte[] PublicData
		{
			get { return _publicData; }
			set
			{
				_publicData = value;
				CurrentValue = true;
			}
		}

		public byte[] PrivateData
		{
			get { return _privateData; }
			set
			{
				_privateData = value;
				CurrentValue = true;
			}
		}

		public String Description
		{
			get { return _description; }
			set
			{
				_description = value;
				CurrentValue = true;
			}
		}

		public int DataFormatCodePrivate
		{
			get { return _dataFmtCodePriv; }
			set
			{
				_dataFmtCodePriv = value;
				CurrentValue = true;
			}
		}

		public int ManufacturerCode
		{
			get { return _manufCode; }
			set
			{
				_manufCode = value;
				CurrentValue = true;
			}
		}

		public String UserIntitials
		{
			get { return _userInitials; }
			set
			{
				_userInitials = value;
				CurrentValue = true;
			}
		}

		public bool Hidden
		{
			get { return _hidden; }
			set
			{
				_hidden = value;
				CurrentValue = true;
			}
		}

		public DateTime ActionGroup
		{
			get { return _actionGroup; }
			set
			{
				_actionGroup = value;
				CurrentValue = true;
			}
		}
		#endregion
	}
}
