/*
 * Moves electronic-order transaction and product items between OfficeSystemItem objects and action
 * fields. Serialize writes a data type code, a format count and the library's representation of
 * the item into the action, then calls PopulateActionProperties. DeserializeItem parses the
 * private payload as a DataTransaction and copies its values into _item. DeserializeToken and
 * DeserializeInfo both run DeserializeItem and then read the token or info from the resulting
 * item. _item is shared state: it starts as the constructor's item, Serialize replaces it, and
 * DeserializeItem may create it.
 */
using System;

namespace Zenrovio.Inspire.OfficeSystem.Noah3Compatibility
{
    public partial class EtonaSerializer : ISerializer
    {
        /// <summary>
        /// Hold the results of the most recent DeserializeToken and DeserializeInfo calls.
        /// </summary>
        private OfficeSystemToken _token;
        private OfficeSystemInfo _info;
        private OfficeSystemItem _item;

        /// <summary>Initializes a new instance of the <see cref="EtonaSerializer" /> class.</summary>
        /// <param name="item">The item.</param>
        public EtonaSerializer(OfficeSystemItem item)
        {
            _item = item;
        }

        #region ISerializer Members

        /// <summary>Serializes the specified item.</summary>
        /// <param name="item">The item.</param>
        public void Serialize(OfficeSystemItem item, IActionWrapper action)
        {
            // Stays 0 for products and for transactions without GenericEtona; otherwise it is the
            // product order count, so 3 orders give 3. The cast to short narrows the int count.
            short dataTypeFormat = 0;

            _item = item;

            switch (item.SpecificType)
            {
                case OfficeSystemType.Transaction:
                    DataTransaction trans = (DataTransaction)item.TransferRepresentation;

                    if (trans.GenericEtona != null)
                    {
                        dataTypeFormat = (short)trans.GenericEtona.ProductOrder.Count;
                    }

                    action.DataTypeCode = Noah3DataTypeCode.eTONATransaction;
                    break;

                case OfficeSystemType.Product:
                    action.DataTypeCode = Noah3DataTypeCode.eTONAProductOrder;
                    break;

                // Any other item type returns here and leaves the action untouched.
                default:
                    return;
            }

            action.DataTypeFormat = dataTypeFormat;
            // Reached only for transactions and products, because every other type returned in the
            // switch.
            action.PrivateData = OfficeSystemLibrary.GetRepresentation((OfficeSystemBaseItem)item);
            action.ActionGroup = item.ActionGroup;
            action.Description = item.FullDescription;

            PopulateActionProperties(action, item.Info, item.TransferRepresentation, item);
        }

        /// <summary>Deserializes the token.</summary>
        /// <param name="action">Action that will be used to deserialize the object.</param>
        /// <returns>OfficeSystemToken</returns>
        public OfficeSystemToken DeserializeToken(IActionWrapper action)
        {
            // Reset first so a failed deserialization returns null rather than an earlier token.
            _token = null;
            OfficeSystemItem item = DeserializeItem(action);

            if (item != null)
            {
                // The token belongs to the deserialized item and takes the action's user initials
                // and dates, with fetching switched off.
                _token = item.Token;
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
            // Reset first so a failed deserialization returns null rather than an earlier info.
            _info = null;
            OfficeSystemItem item = DeserializeItem(action);

            if (item != null)
            {
                _info = item.Info;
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
            byte[] privatePayload = action.PrivateData;

            try
            {
                var dTransItem = new DataTransaction(action.UserInitials);

                // Parses the private payload. A payload whose representation is not a
                // DataTransaction fails the cast and ends in the catch.
                dTransItem = (DataTransaction)OfficeSystemLibrary.GetItem(privatePayload).TransferRepresentation;

                // With no target item or no token, a new transaction item is created. A target of
                // any other type is returned as it is, without copying the payload.
                if (_item == null || _item.Token == null)
                {
                    _item = OfficeSystemRoot.Instance.CurrentClient.CreateItem(typeof(DataTransaction));
                }
                else if (_item.SpecificType != OfficeSystemType.Transaction)
                {
                    return _item;
                }

                // Copies the parsed values into the target, then relates its token to the
                // transaction ID paired with the token's PairID.
                _item.TransferRepresentation.CopyValues(dTransItem);
                _item.Token.SetRelationship(new data_transaction_t_TPoints(
                                                _item.TransferRepresentation.TransactionID, _item.Token.PairID));

                _item.SetUserInitials(action.UserInitials);
                _item.SetCreateDate(action.CreateDate);
                _item.SetLastModifiedDate(action.LastModifiedDate);
                _item.SetActionGroup(action.ActionGroup);
                _item.SetNeedsFetch(false);
                _item.SetDirty(false);
            }
            catch (Exception)
            {
                return null;
            }

            return _item;
        }

        /// <summary>Deserializes the item.</summary>
        /// <param name="action">Action that will be used to deserialize the object.</param>
        /// <param name="a">The info string.</param>
        /// <param name="b">The item string.</param>
        /// <param name="length">The length.</param>
        /// <returns>OfficeSystemItem</returns>
        public OfficeSystemItem DeserializeItem(IActionWrapper action, ref string a, ref string b, ref int length)
        {
            // a and b are left unchanged; length is PrivateData's byte count, read even when
            // deserializing failed.
            byte[] privatePayload = action.PrivateData;

            OfficeSystemItem item = DeserializeItem(action);

            length = privatePayload.Length;

            return item;
        }

        #endregion // ISerializer Members
    }
}
