using Gaes.GaesHub.IGaesService;
using Zenrovio.Inspire.OfficeSystem.Interfaces;

namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// This class is a GaesSerializer wrapper for OSL4 use only.
    /// </summary>
    public class SerializationWrapper : ISerializer
    {
        /// <summary>
        /// Only the parameterized constructor sets this. With the parameterless one it stays null,
        /// and the deserializer receives null.
        /// </summary>
        private OfficeSystemItem _item = null; // Used for deserializing only

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializationWrapper"/> class.
        /// </summary>
        public SerializationWrapper()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SerializationWrapper"/> class.
        /// </summary>
        /// <param name="item"></param>
        public SerializationWrapper(OfficeSystemItem item)
        {
            _item = item;
        }

        #region ISerializer Members

        /// <summary>
        /// Serializes this instance.
        /// </summary>
        public void Serialize(OfficeSystemItem item, IActionWrapper action)
        {
            // GetSerializer returns null for skipped item types, so this call throws
            // NullReferenceException for null items, language resources, settings and
            // GaesPreferences.
            GetSerializer(item).Serialize(item, action);
        }

        /// <summary>
        /// Deserializes the OfficeSystemToken.
        /// </summary>
        /// <param name="action">The action to deserialize.</param>
        /// <returns> The OfficeSystemToken that was deserialized
        /// </returns>
        public OfficeSystemToken DeserializeToken(IActionWrapper action)
        {
            // Unsupported data type codes give a null serializer, so this call throws for them.
            return GetSerializer(action).DeserializeToken(action);
        }

        /// <summary>
        /// Deserializes the OfficeSystemInfo.
        /// </summary>
        /// <param name="action">The action to deserialize.</param>
        /// <returns> The OfficeSystemInfo that was deserialized
        /// </returns>
        public OfficeSystemInfo DeserializeInfo(IActionWrapper action)
        {
            return GetSerializer(action).DeserializeInfo(action);
        }

        /// <summary>
        /// Deserializes the OfficeSystemItem.
        /// </summary>
        /// <param name="action">The action to deserialize.</param>
        /// <returns> The OfficeSystemItem that was deserialized
        /// </returns>
        public OfficeSystemItem DeserializeItem(IActionWrapper action)
        {
            return GetSerializer(action).DeserializeItem(action);
        }

        /// <summary>
        /// Deserializes the item.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="infoString">The info string.</param>
        /// <param name="itemString">The item string.</param>
        /// <param name="length">The length.</param>
        /// <returns></returns>
        public OfficeSystemItem DeserializeItem(IActionWrapper action, ref string infoString, ref string itemString, ref int length)
        {
            return GetSerializer(action).DeserializeItem(action, ref infoString, ref itemString, ref length);
        }

        #endregion

        private ISerializer GetSerializer(OfficeSystemItem item)
        {
            // Unlike the action overload, a null item never reaches a serializer here.
            if (item == null)
            {
                return null;
            }

            if (item.SpecificType.ToString() == "LanguageResource" || item.SpecificType.ToString() == "Settings")
            {
                return null; // Language resources and settings should not be saved
            }

            if (item.SpecificType.ToString() == "GaesPreferences")
            {
                // Preferences are excluded from action storage, like language resources and
                // settings above.
                return null;
            }

            // A new serializer is built for each call; no serializer state is shared between
            // calls.
            return new WeltelixSerializer(item);
        }

        private ISerializer GetSerializer(IActionWrapper action)
        {
            if (action == null)
            {
                return null;
            }

            // Only these four data type codes are handled. Every other code yields null.
            if ((int)action.DataTypeCode == 131 ||
                (int)action.DataTypeCode == 132 ||
                (int)action.DataTypeCode == 129 ||
                (int)action.DataTypeCode == 130)
            {
                // Deserialization always uses the item passed to the constructor, not one taken
                // from the action.
                return new WeltelixSerializer(_item);
            }

            return null;
        }
    }
}
