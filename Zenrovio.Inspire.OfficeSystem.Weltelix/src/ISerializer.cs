namespace Zenrovio.Inspire.OfficeSystem.Weltelix
{
    /// <summary>
    /// ISerializer interface
    /// </summary>
    public interface ISerializer
    {
        /// <summary>
        /// Serializes the specified item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="action">The action.</param>
        void Serialize(OfficeSystemItem item, IActionWrapper action);

        /// <summary>
        /// Deserializes the token.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns>
        /// Token that was deserialized
        /// </returns>
        OfficeSystemToken DeserializeToken(IActionWrapper action);

        /// <summary>
        /// Deserializes the info.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns>
        /// Info deserialized
        /// </returns>
        OfficeSystemInfo DeserializeInfo(IActionWrapper action);

        /// <summary>
        /// Deserializes the item.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <returns> The OfficeSystemItem that was deserialized
        /// </returns>
        OfficeSystemItem DeserializeItem(IActionWrapper action);

        /// <summary>
        /// Deserializes the item.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="infoString">The info string.</param>
        /// <param name="itemString">The item string.</param>
        /// <param name="length">The length.</param>
        /// <returns></returns>
        OfficeSystemItem DeserializeItem(IActionWrapper action, ref string infoString, ref string itemString, ref int length);

    }
}
