#region
using System;

using Zenrovio.Inspire.OfficeSystem;
using System.Collections.Generic;
#endregion

namespace Zenrovio.Inspire.OfficeSystem.Noah3Compatibility
{
    public class EtonaStatusUpdateSerializer : ISerializer
    {
        private OfficeSystemStatusUpdate _statusUpdateItem;
        private OfficeSystemToken _token;
        private OfficeSystemInfo _info;

        /// <summary>Initializes a new instance of the <see cref="EtonaStatusUpdateSerializer" /> class.</summary>
        /// <param name="item">The item.</param>
		public EtonaStatusUpdateSerializer(OfficeSystemItem item)
        {
			// The cast throws InvalidCastException for any item that is not a status update,
			// including those passed in by SerializationWrapper.
			_statusUpdateItem = (OfficeSystemStatusUpdate)item;
        }

        #region ISerializer Members

        /// <summary>Serializes the specified item.</summary>
        /// <param name="item">The item.</param>
        public void Serialize(OfficeSystemItem item, IActionWrapper action)
        {
            action.DataTypeCode = Noah3DataTypeCode.eTONAStatusUpdate;
            action.DataTypeFormat = 0;

			_statusUpdateItem = (OfficeSystemStatusUpdate)item;

            PopulateStatusUpdateFields(action);
        }

        /// <summary>Deserializes the token.</summary>
        /// <param name="action">Action that will be used to deserialize the object.</param>
        /// <returns>OfficeSystemToken</returns>
        public OfficeSystemToken DeserializeToken(IActionWrapper action)
        {
            _token = null;
            DeserializeItem(action);

			if (_statusUpdateItem != null)
            {
				_token = _statusUpdateItem.StatusUpdateToken;
				_token.SetUserInitials(action.UserInitials);
				_token.SetCreateDate(action.CreateDate);
				_token.SetLastModifiedDate(action.LastModifiedDate);
				((OfficeSystemBaseItem)_token).SetNeedsFetch(false);
			}
			
            return _token;
        }

        /// <summary>Deserializes the info.</summary>
        /// <param name="action">Action that will be used to deserialize the object.</param>
        /// <returns>OfficeSystemInfo</returns>
        public OfficeSystemInfo DeserializeInfo(IActionWrapper action)
        {
            _info = null;
            DeserializeItem(action);

			if (_statusUpdateItem != null)
            {
				_info = _statusUpdateItem.StatusUpdateInfo;
				_info.SetUserInitials(action.UserInitials);
				_info.SetCreateDate(action.CreateDate);
				_info.SetLastModifiedDate(action.LastModifiedDate);
				((OfficeSystemBaseItem)_info).SetNeedsFetch(false);
            }

            return _info;
        }

        /// <summary>Deserializes the item.</summary>
        /// <param name="action">Action that will be used to deserialize the object.</param>
        /// <returns>OfficeSystemItem</returns>
        public OfficeSystemItem DeserializeItem(IActionWrapper action)
        {
            // With fewer than 4 common fields, the existing data is left as is, but the metadata
            // below is still applied.
            PopulateStatusUpdateData(action);

            _statusUpdateItem.SetUserInitials(action.UserInitials);
			_statusUpdateItem.SetCreateDate(action.CreateDate);
			_statusUpdateItem.SetLastModifiedDate(action.LastModifiedDate);
			_statusUpdateItem.SetActionGroup(action.ActionGroup);

			return _statusUpdateItem;
        }

        /// <summary>Deserializes the item.</summary>
        /// <param name="action">Action that will be used to deserialize the object.</param>
        /// <param name="a">The info string.</param>
        /// <param name="b">The item string.</param>
        /// <param name="length">The length.</param>
        /// <returns>OfficeSystemItem</returns>
        public OfficeSystemItem DeserializeItem(IActionWrapper action, ref string a, ref string b, ref int length)
        {
            OfficeSystemItem item = DeserializeItem(action);

            length = action.PrivateData.Length;

            return item;
        }

        #endregion // ISerializer Members

        /// <summary>Populates the status update fields.</summary>
        /// <param name="action">The action.</param>
        public void PopulateStatusUpdateFields(IActionWrapper action)
        {
			OfficeSystemStatusUpdate statusUpdateItem = (OfficeSystemStatusUpdate)this._statusUpdateItem;
			byte[] fieldData = statusUpdateItem.StatusUpdateData.FieldData;

			OfficeSystemFilledCommonField field;
			// This reads fields by index until the count returned is zero, so the field order in
			// FieldData is the order written.
			int fieldCount = OfficeSys.GetItemField(fieldData, 0, out field);
			var fields = new List<OfficeSystemFilledCommonField>();

			while (fieldCount > 0)
			{
				fields.Add(field);
				fieldCount = OfficeSys.GetItemField(fieldData, fields.Count, out field);
			}
			action.Sets.CommonFields = fields.ToArray();
		}

        /// <summary>Populates the status update data.</summary>
        /// <param name="action">The action.</param>
        public void PopulateStatusUpdateData(IActionWrapper action)
        {
			// Sanity check
			if (action.Sets.CommonFields.Length < 4)
			{
				return;
			}

			// Positions 0 to 3 must match the order in which these fields are written to
			// CommonFields.
			_statusUpdateItem.StatusUpdateData.SetField(OfficeSys.OFSYS_FIELD_DATABASE_ID, action.Sets.CommonFields[0]);
			_statusUpdateItem.StatusUpdateData.SetField(OfficeSys.OFSYS_FIELD_TRANSACTION_ID, action.Sets.CommonFields[1]);
			_statusUpdateItem.StatusUpdateData.SetField(OfficeSys.OFSYS_FIELD_TRANS_ITEM_ID, action.Sets.CommonFields[2]);
			_statusUpdateItem.StatusUpdateData.SetField(OfficeSys.OFSYS_FIELD_UPDATE_TYPE, action.Sets.CommonFields[3]);
		}
    }
}
