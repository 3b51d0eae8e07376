using System;
using System.Globalization;
using Zenrovio.Framework.Xml;

namespace Zenrovio.Inspire.OfficeSystem.Noah3Compatibility
{
    /// <summary>This class serializes and deserializes Electronic Updates.</summary>
    internal class EtonaStatusUpdateSerializer : ISerializer
    {
        /// <summary>Message to use when there is no info/item data.</summary>
        private const String NONE = "<None />";

        /// <summary>The eTONA status update that is being serialized/deserialized.</summary>
        private OfficeSystemElectronicUpdate _item = null;

        /// <summary>
        /// This constructor creates an instance of the EtonaStatusUpdateSerializer class.
        /// </summary>
        /// <param name="item">OfficeSystemItem The item being serialized/deserialized.</param>
        public EtonaStatusUpdateSerializer( OfficeSystemItem item )
        {
            // Any non-null item that is not an OfficeSystemElectronicUpdate throws
            // InvalidCastException here. A null item is accepted.
            _item = (OfficeSystemElectronicUpdate)item;
        }

        #region Serialization
        /// <summary>
        /// Status updates cannot be serialized; this method always throws.
        /// </summary>
        /// <param name="item">OfficeSystemItem The item being serialized.</param>
        /// <param name="action">IActionWrapper The action wrapper to serialize the item to.</param>
        public void Serialize( OfficeSystemItem item, IActionWrapper action )
        {
            throw new NotSupportedException("Status updates cannot be serialized.");
        }
        #endregion

        #region Deserialization
        /// <summary>Deserializes the token from the action specified.</summary>
        /// <param name="action">IActionWrapper The action wrapper that holds and/or references the raw data provider.</param>
        /// <returns>OfficeSystemToken The token.</returns>
        public OfficeSystemToken DeserializeToken( IActionWrapper action )
        {
            // Cast to get the information specific to an electronic update.
            IStatusUpdateWrapper statusUpdate = (IStatusUpdateWrapper)action;

            // Electronic Updates are new to Inspire.  Inspire will return a token that doesn't have 
            // a server token as part of it and as such with the new Inspire code it is a 'new' one.
            // This is what will result in the creation of some of the items found in the Electronic 
            // Journal.
            string tokenId = string.Format(CultureInfo.InvariantCulture, "00000000-{0}-{1}-{2}-000000000000",
                FormatForGuid(statusUpdate.TransactionID),
                FormatForGuid(statusUpdate.TransactionItemID),
                FormatForGuid(statusUpdate.StatusUpdateID));
            // The token GUID is built only from the three IDs, so the same status update always
            // yields the same token and is found again by FindExistingItem. For example, IDs 26, 3
            // and 0x1234 give 00000000-001a-0003-1234-000000000000.
            OfficeSystemToken token = new OfficeSystemToken( new Guid(tokenId) );
            token.SetCreateDate( statusUpdate.CreateDate );
            token.SetSessionDate( statusUpdate.SessionDate );
            // The token is marked as not new, so Save treats status updates as already stored.
            token.SetIsNew( false );
            return token;
        }

        /// <summary>This method formats an Int32 so that it can be used to create a GUID.</summary>
        /// <param name="id">Int32 The number to format.</param>
        /// <returns>String The formatted number.</returns>
        private string FormatForGuid(int id)
        {
            // "x4" pads to at least four hex digits, and longer results keep only the last four.
            // Only the low 16 bits reach the GUID: 10 becomes "000a", 0x12345 becomes "2345", and
            // -1 becomes "ffff".
            string convertedId = id.ToString("x4", CultureInfo.InvariantCulture);
            if (convertedId.Length > 4) convertedId = convertedId.Substring(convertedId.Length - 4);
            return convertedId;
        }

        /// <summary>
        /// This method deserializes the Info object from the action wrapper provided.  
        /// It returns the proper Info object for this type of action.
        /// </summary>
        /// <param name="action">The Action that is to be deserialized.</param>
        /// <returns>An OfficeSystemInfo object for this action type.</returns>
        public OfficeSystemInfo DeserializeInfo( IActionWrapper action )
        {
            // Grab the eTONA information.
            IStatusUpdateWrapper update = (IStatusUpdateWrapper)action;
            OfficeSystemToken token = DeserializeToken(action);

            OfficeSystemInfo info;
            OfficeSystemItem item = OfficeSystemRoot.Instance.FindExistingItem(token.TokenID);
            // When the update is already loaded, its existing info object is reused, and the
            // assignments below overwrite it in place.
            if (item != null)
            {
                info = item.Info;
            }
            else
            {
                info = new OfficeSystemInfo(token, OfficeSystemType.ElectronicUpdate);
            }

            // Assign the rest of the properties relating to the status update
            info.CustomDescription = update.Description;
            info.Description = String.Empty;
            info.IsNew = false;
            info.ProductName = String.Empty;
            info.Quantity = 0;

            return info;
        }

        /// <summary>
        /// This method deserializes the action provided.  It returns the properly 
        /// update object.
        /// </summary>
        /// <param name="action">The Action that is to be deserialized.</param>
        /// <returns>An OfficeSystemElectronicUpdate object for this action type.</returns>
        public OfficeSystemItem DeserializeItem( IActionWrapper action )
        {
            // Grab the eTONA information.
            IStatusUpdateWrapper update = (IStatusUpdateWrapper)action;
            OfficeSystemInfo info = DeserializeInfo(action);

            // Create the update and assign the data, if the information
            // hasn't been cached already.
            if( _item == null )
            {
                // A constructor-supplied update is reused, so repeated calls refresh the same
                // object.
                _item = OfficeSystemElectronicUpdate.Create(info);
            }
            // This is where that remote ID stuff - from the Electronic Journal would be assigned.
            _item.SetDatabaseID(update.DatabaseID);
            _item.SetTransactionID(update.TransactionID);
            _item.SetTransactionItemID(update.TransactionItemID);
            _item.SetStatusUpdateID(update.StatusUpdateID);
            _item.SetStatus(update.Status);

            // Try to associate the status update with its parent item.            
            foreach (OfficeSystemItem item in OfficeSystemRoot.Instance.ItemsList)
            {
                OfficeSystemElectronicOrderItem possibleMatch = item as OfficeSystemElectronicOrderItem;
                if (possibleMatch != null && possibleMatch.TransactionID == update.TransactionID
                        && possibleMatch.TransactionItemID == update.TransactionItemID)
                {
                    _item.Parent = possibleMatch;
                    break;
                }
            }

            // Try to find the parent if we didn't find it already
            if (_item.Parent == null)
            {
                // The fallback scans only stored actions of the Inspire manufacturer. ParentFinder
                // returns true to stop at the first match.
                Noah3CompatibilityLibrary.Instance.IterateActions(this.ParentFinder, ManufacturerInfos.Instance.InspireManufacturerInfo.Manufacturer);
            }

            // The flags are cleared after the IDs and status are set, so the update does not count
            // as changed or as needing another fetch.
            _item.SetDirty(false);

            // When an op string is available for this type of item they'll be stored in this 
            // location.
            _item.SetNeedsFetch(false);

            // Now update any info that was provided outside of the op string.
            _item.SetUserInitials(action.UserInitials);

            // Last Modified and Created Date both come from the StatusUpdate Create Date
            _item.SetLastModifiedDate(_item.CreateDate);

            return _item;
        }

        private bool ParentFinder(IActionWrapper action, SerializationCacheContext cacheContext)
        {
            // Only order item actions can be a parent. Every other action is skipped.
            ITransactionItemWrapper possibleParent = action as ITransactionItemWrapper;
            if (possibleParent == null)
            {
                return false;
            }

            if (possibleParent.TransactionID == _item.TransactionID
                 && possibleParent.TransactionItemID == _item.TransactionItemID)
            {
                // This deserializes the whole parent record. If its manufacturer is rejected, the
                // result is null and Parent stays unset.
                _item.Parent = (IOfficeSystemBaseItem)Noah3CompatibilityLibrary.DeserializeItem(action);
                return true;
            }

            return false;
        }

        /// <summary>
        /// This method deserializes the action provided.  It returns the properly 
        /// updated object and its op string and info string.
        /// </summary>
        /// <param name="action">The Action that is to be deserialized.</param>
        /// <param name="infoString">The OP Strings that holds the Info of this object.</param>
        /// <param name="itemString">The OP Strings that holds the Item of this object.</param>
        /// <param name="length">The Length of the Op Strings.</param>
        /// <returns>An OfficeSystemElectronicUpdate object for this action type.</returns>
        public OfficeSystemItem DeserializeItem( IActionWrapper action, ref String infoString, ref String itemString, ref Int32 length )
        {
            // Clear the information.
            infoString = NONE;
            // Status updates have no stored strings, so a placeholder and a length of 0 are
            // returned.
            itemString = NONE;
            length = 0;

            // Deserialize the item.
            OfficeSystemItem item = DeserializeItem(action);

            return item;
        }
        #endregion
    }
}
