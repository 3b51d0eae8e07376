/*
 * Typed list of EnvironmentListItem built on CollectionBase. The indexer casts each stored entry
 * back to EnvironmentListItem.
 */
#region Using Directives

using System;
using System.Collections;

#endregion

namespace Zenrovio.Inspire.Framework.FittingLogicCore {
    public class EnvironmentListItems : CollectionBase {
        #region public members

        public EnvironmentListItem this[int Index] {
            get {
                return (EnvironmentListItem)this.List[Index];
            }
        }

        /// <summary>
        /// Appends the items in array order and does not check for duplicates.
        /// </summary>
        public void AddRange(EnvironmentListItem[] Items) {
            foreach (EnvironmentListItem item in Items) {
                this.List.Add(item);
            }
        }

        public void Add(EnvironmentListItem Item) {
            this.List.Add(Item);
        }

        #endregion
    }
}
