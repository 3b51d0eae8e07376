/*
 * Wraps one user conflict record for display and editing. Most properties read and write the
 * record directly, but the typed NewUsername and the IsValid flag are held locally.
 * CheckUsernameValidity copies the new name into the record only when it is non-empty and
 * available. It then raises a change for every property, so the view re-reads the auto-properties
 * and RenameMessage.
 */
using Zenrovio.Inspire.OfficeSystem.PatientBase.Common;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Shared.Controls.WPF;
using InspireStringEnums;
using System.Globalization;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
	public class UserConflictDataViewWrapper : PropertyChangedViewModel
    {
		private IUserConflictData _userconflictData;

        public UserConflictDataViewWrapper(IUserConflictData data)
		{
			this._userconflictData = data;
            this.NewUsername = string.Empty;
            this.IsValid = true;
		}

        public UserSource UserSource
        {
            get
            {
                return _userconflictData.UserSource;
            }
            set
            {
                _userconflictData.UserSource = value;
            }
        }

        public string Username
        {
            get
            {
                return _userconflictData.Username;
            }
        }

        public string NewUsername
        {
            get;
            set;
        }

        public bool IsValid
        {
            get;
            set;
        }

		public ConflictType ConflictType
		{
			get
			{
				return _userconflictData.ConflictType;
			}
			set
			{
				_userconflictData.ConflictType = value;
			}
		}

		public string RenameMessage
		{
			get
			{
				// An empty committed name yields an empty message; otherwise the localized rename
				// format is filled in with that name.
				if(_userconflictData.NewUsername != string.Empty)
				{
                    return string.Format(CultureInfo.InvariantCulture, PatientBaseTranslator.GetString(InspirePatientBaseStringKeys.UserConflictRenameMessageFormat), _userconflictData.NewUsername);
				}
				else
				{
					return _userconflictData.NewUsername;
				}
			}
		}

        public bool CheckUsernameValidity()
        {
            // On failure the record is left untouched, so any name committed earlier stays in
            // effect.
            if (string.IsNullOrEmpty(this.NewUsername) || !_userconflictData.IsUsernameAvailable(this.NewUsername))
            {
                this.IsValid = false;
            }
            else
            {
                this.IsValid = true;
            }

            if (this.IsValid)
            {
                _userconflictData.NewUsername = this.NewUsername;
                // Only Superadmin records have their conflict type switched to NonePreserveRole;
                // other roles keep their current conflict type.
                if (_userconflictData.Role == PatientBaseRole.Superadmin)
                {
                    _userconflictData.ConflictType = ConflictType.NonePreserveRole;
                }
            }

            // NewUsername and IsValid are plain auto-properties that raise nothing themselves, so
            // a null name refreshes every binding at once.
            OnPropertyChanged((string)null);
            return this.IsValid;
        }
    }
}
