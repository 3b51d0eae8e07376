namespace Zenrovio.Inspire.OfficeSystem.Noah3Compatibility
{
    /// <summary>
    /// This is a transaction-level action that also manages its file attachments.
    /// </summary>
    public interface ITransactionWrapper : IActionWrapper
    {
        int TransactionID { get; }

        ElectronicOrderState OrderState { get; }

        /// <summary>Adds the file attachment.</summary>
        /// <param name="attachment">The attachment.</param>
		void AddFileAttachment(OfficeSystemFileAttachment attachment);

        /// <summary>Removes the file attachment.</summary>
        /// <param name="attachment">The attachment.</param>
		void RemoveFileAttachment(OfficeSystemFileAttachment attachment);

        /// <summary>Determines whether [is file attached] [the specified attachment].</summary>
        /// <param name="attachment">The attachment.</param>
        /// <returns>A value indicating if the specified attachment is attached.</returns>
		bool IsFileAttached(OfficeSystemFileAttachment attachment);
    }
}
