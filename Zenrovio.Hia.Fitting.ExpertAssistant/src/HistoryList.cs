using System;
using System.Collections;

namespace Zenrovio.Hia.Fitting.ExpertAssistant
{
    /// <summary>
    /// Presents a list of user selections that were chosen
    /// </summary>
    [Serializable()]
    public class HistoryList : CollectionBase
    {
        /// <summary>
        /// Gets a history item
        /// </summary>
        /// <param name="index">The history item at the specified index</param>
        /// <returns></returns>
        public HistoryListItem this[int index]
        {
            // A slot holding something other than a HistoryListItem comes back as null rather than
            // throwing.
            get { return List[index] as HistoryListItem; }
        }

        /// <summary>
        /// Adds a History Item
        /// </summary>
        /// <param name="historyListItem">The history list item to add</param>
        public void Add(HistoryListItem historyListItem)
        {
            List.Add(historyListItem);
        }

        /// <summary>
        /// Removes a History Item
        /// </summary>
        /// <param name="historyListItem">The history list item to remove</param>
        public void Remove(HistoryListItem historyListItem)
        {
            List.Remove(historyListItem);
        }

        /// <summary>
        /// Makes a deep copy of this object
        /// </summary>
        /// <returns></returns>
        public HistoryList Clone()
        {
            var history = new HistoryList();
            foreach (object entry in List)
            {
                var item = entry as HistoryListItem;
                // Null slots are kept as null so the copy has the same count and positions as the
                // source.
                if (item == null)
                {
                    history.Add(null);
                    continue;
                }

                // Text and side are copied into a new item, so later StrikeThrough, Bold or side
                // changes on the copy leave the original untouched.
                var copy = new HistoryListItem(item.Text, item.ActionID, item.StrikeThrough, item.SidesAppliedTo);
                // Bold has no constructor parameter and must be copied separately; a new field
                // needs the same care here.
                copy.Bold = item.Bold;
                history.Add(copy);
            }

            return history;
        }
    }
}
