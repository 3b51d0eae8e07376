namespace Zenrovio.Inspire.OfficeSystem.Noah3Compatibility
{
    /// <summary>
    /// This is an action tied to a single item within a transaction.
    /// </summary>
    public interface ITransactionItemWrapper : IActionWrapper
    {
        int TransactionID { get; }

        int TransactionItemID { get; }

        /// <summary>Gets the current update.</summary>
		/// <value>The current update.</value>
		IOfficeSystemElectronicUpdate CurrentUpdate { get; }
    }
}
