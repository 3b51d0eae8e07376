using System.Collections.Generic;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI.DataVirtualization
{
    /// <summary>
    /// Supplies a virtualized list with a total count and pages of items fetched on demand.
    /// </summary>
    public interface IItemsProvider<T>
    {
        /// <summary>
        /// Implement code to provide count of unfiltered and filtered items
        /// </summary>
        int FetchCount();

        /// <summary>
        /// Implements code to return a list of T to be used to populate the listbox with
        /// </summary>
        IList<T> FetchRange(int startIndex, int count);

    }
}
