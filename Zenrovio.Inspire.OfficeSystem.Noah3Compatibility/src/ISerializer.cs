using System;

namespace Zenrovio.Inspire.OfficeSystem.Noah3Compatibility
{
    /// <summary>
    /// Interface that every serializer must implement.
    /// </summary>
    public interface ISerializer
    {
        /// <summary>Serializes the specified item.</summary>
        /// <param name="item">The item.</param>
        void Serialize(OfficeSystemItem item, IActionWrapper action);

        /// <summary>Deserializes the token.</summary>
        /// <param name="action">Action that will be used to deserialize the object.</param>
        /// <returns>OfficeSystemToken</returns>
        OfficeSystemToken DeserializeToken(IActionWrapper action);

        /// <summary>Deserializes the info.</summary>
        /// <param name="action">Action that will be used to deserialize the object.</param>
        /// <returns>OfficeSystemInfo</returns>
        OfficeSystemInfo DeserializeInfo(IActionWrapper action);

        /// <summary>Deserializes the item.</summary>
        /// <param name="action">Action that will be used to deserialize the object.</param>
        /// <returns>OfficeSystemItem</returns>
        OfficeSystemItem DeserializeItem(IActionWrapper action);

        /// <summary>Deserializes the item.</summary>
        /// <param name="action">Action that will be used to deserialize the object.</param>
        /// <param name="infoString">The info string.</param>
        /// <param name="itemString">The item string.</param>
        /// <param name="length">The length.</param>
        /// <returns>OfficeSystemItem</returns>
        OfficeSystemItem DeserializeItem(IActionWrapper action, ref string infoString,
                                         ref string itemString, ref int length);
    }
}
