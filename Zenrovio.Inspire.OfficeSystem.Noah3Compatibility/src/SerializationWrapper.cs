#region
using System;

using Zenrovio.Inspire.OfficeSystem;
#endregion

namespace Zenrovio.Inspire.OfficeSystem.Noah3Compatibility
{
    public class SerializationWrapper : ISerializer
    {
        private OfficeSystemItem _item;
        private SerializationCacheContext _serializationCacheContext;

        /// <summary>
        /// Serialization wrapper constructor when serializing
        /// </summary>
        public SerializationWrapper(SerializationCacheContext cacheContext = null)
        {
            _serializationCacheContext = cacheContext;
        }

        /// <summary>
        /// Serialization wrapper constructor for deserializing
        /// </summary>
        /// <param name="item">Item to deserialize into. Usually null.</param>
        public SerializationWrapper(OfficeSystemItem item)
        {
            _item = item;
        }

        #region ISerializer Members

        /// <summary>Serializes the specified item.</summary>
        /// <param name="item">The item.</param>
        public void Serialize(OfficeSystemItem item, IActionWrapper action)
        {
            GetSerializer(item).Serialize(item, action);
        }

        /// <summary>Deserializes the token.</summary>
        /// <param name="action">Action that will be used to deserialize the object.</param>
        /// <returns>OfficeSystemToken</returns>
        public OfficeSystemToken DeserializeToken(IActionWrapper action)
        {
            return GetSerializer(action, _serializationCacheContext).DeserializeToken(action);
        }

        /// <summary>Deserializes the info.</summary>
        /// <param name="action">Action that will be used to deserialize the object.</param>
        /// <returns>OfficeSystemInfo</returns>
        public OfficeSystemInfo DeserializeInfo(IActionWrapper action)
        {
            return GetSerializer(action, _serializationCacheContext).DeserializeInfo(action);
        }

        /// <summary>Deserializes the item.</summary>
        /// <param name="action">Action that will be used to deserialize the object.</param>
        /// <returns>OfficeSystemItem</returns>
        public OfficeSystemItem DeserializeItem(IActionWrapper action)
        {
            return GetSerializer(action).DeserializeItem(action);
        }

        /// <summary>Deserializes the item.</summary>
        /// <param name="action">Action that will be used to deserialize the object.</param>
        /// <param name="infoString">The info string.</param>
        /// <param name="itemString">The item string.</param>
        /// <param name="length">The length.</param>
        /// <returns>OfficeSystemItem</returns>
        public OfficeSystemItem DeserializeItem(IActionWrapper action, ref string infoString, ref string itemString, ref int length)
        {
            return GetSerializer(action).DeserializeItem(action, ref infoString, ref itemString, ref length);
        }

        #endregion // ISerializer Members

        /// <summary>
        /// A null item gives a null serializer, so Serialize then throws NullReferenceException.
        /// </summary>
        private ISerializer GetSerializer(OfficeSystemItem item)
        {
            if (item == null)
            {
                return null;
            }

            // Can't use the data type to determine the serializer for tonas when they are
            // serialized, since they might not have a token
            if (item.SpecificType == OfficeSystemType.ElectronicOrder ||
                item.SpecificType == OfficeSystemType.ElectronicOrderItem)
            {
                return new EtonaSerializer(item);
            }

            if (item.SpecificType == OfficeSystemType.ElectronicUpdate)
            {
                return new EtonaStatusUpdateSerializer(item);
            }

            return new NoahSerializer(item);
        }

        /// <summary>
        /// Only NoahSerializer gets the cache context, and only for token and info reads. Item
        /// reads never use the cache.
        /// </summary>
        private ISerializer GetSerializer(IActionWrapper action, SerializationCacheContext cacheContext = null)
        {
            if (action == null)
            {
                return null;
            }

            // Product orders and transactions share EtonaSerializer.
            if (action.DataTypeCode == Noah3DataTypeCode.eTONATransaction || action.DataTypeCode == Noah3DataTypeCode.eTONAProductOrder)
            {
                return new EtonaSerializer(_item);
            }

            if (action.DataTypeCode == Noah3DataTypeCode.eTONAStatusUpdate)
            {
                return new EtonaStatusUpdateSerializer(_item);
            }

            return new NoahSerializer(_item, cacheContext);
        }
    }
}
