/*
 * Keeps audio entries keyed by their ID while preserving insertion order, and reports changes
 * through INotifyCollectionChanged. Sorting, copying and the loop helpers work on the protected
 * Items list directly. Inserts raise an Add event naming the item, while removals, replacements
 * and clears raise only Reset, so listeners must rebuild their view. Equality between two
 * collections is judged by display names in position order, not by IDs.
 */
using System.Collections.Specialized;
using System.Collections.ObjectModel;

namespace Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore
{
    public class AudioFiles : KeyedCollection<string, AudioFile>, INotifyCollectionChanged
    {
        #region Protected Methods
        /// <summary>
        /// The ID is the key, so adding a second entry with an existing ID throws
        /// ArgumentException.
        /// </summary>
        protected override string GetKeyForItem(AudioFile item)
        {
            return item.ID;
        }
        #endregion

        #region Public Methods
        public void Sort()
        {
            // Items is the backing List in the standard Collection base. Sorting it in place
            // changes the order without going through SetItem, so no CollectionChanged event is
            // raised. The ID lookup stays valid because it maps keys to items, not to positions.
            // List.Sort is not stable, so entries with equal names may swap places.
            if (this.Items is System.Collections.Generic.List<AudioFile>)
            {
                AudioFile.AudioFileComparer comparer = new AudioFile.AudioFileComparer();
                (this.Items as System.Collections.Generic.List<AudioFile>).Sort(comparer);
            }
        }

        public AudioFiles Copy()
        {
            // Stays null, and null is returned, if the backing store is not a List.
            AudioFiles copy = null;

            System.Collections.Generic.List<AudioFile> backingList = this.Items as System.Collections.Generic.List<AudioFile>;

            if (backingList != null)
            {
                copy = new AudioFiles();
                // Each element is cloned with IsCopy set, so the result shares no AudioFile
                // instances with this collection.
                backingList.ForEach(item => copy.Add(item.Copy()));
            }

            return copy;
        }

        public AudioFile[] ToArray()
        {
            // A shallow copy in current order; the elements are the same instances.
            AudioFile[] audioFiles = new AudioFile[this.Items.Count];

            for(int i = 0; i < audioFiles.Length; ++i)
            {
                audioFiles[i] = this.Items[i];
            }

            return audioFiles;
        }

        public void ForEach(System.Action<AudioFile> action)
        {
            if (action == null)
            {
                throw new System.ArgumentNullException("action");
            }

            for (int i = 0; i < this.Items.Count; ++i)
            {
                action(this.Items[i]);
            }
        }

        /// <summary>
        /// Returns the first match in order, or null when none matches or the collection is empty.
        /// </summary>
        public AudioFile Find(System.Predicate<AudioFile> match)
        {
            if (match == null)
            {
                throw new System.ArgumentNullException("match");
            }

            for (int i = 0; i < this.Items.Count; ++i)
            {
                if (match(this.Items[i]))
                {
                    return this.Items[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Two nulls are equal; one null is not. Otherwise lists [A "Bell", B "Drum"] and [C
        /// "Bell", D "Drum"] are equal, because only display names are compared position by
        /// position. The same entries in the other order are not equal.
        /// </summary>
        public static bool AreEqual(AudioFiles arg1, AudioFiles arg2)
        {
            if (arg1 == null || arg2 == null)
            {
                if (arg1 != null || arg2 != null)
                {
                    return false;
                }
                return true;
            }

            if (arg1.Count != arg2.Count)
            {
                return false;
            }

            for (int i = 0; i < arg2.Items.Count; ++i)
            {
                if (arg1.Items[i].CompareTo(arg2.Items[i]) != 0)
                {
                    return false;
                }
            }
            return true;
        }

        public static bool IsNullOrNoCount(AudioFiles audioFiles)
        {
            return (audioFiles == null || audioFiles.Count == 0);
        }
        #endregion

        #region NotifyCollectionChanged Implementation
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        protected override void InsertItem(int index, AudioFile item)
        {
            // The base call runs first so handlers see the collection already updated.
            base.InsertItem(index, item);

            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
            }
        }

        protected override void RemoveItem(int index)
        {
            // Reset is raised instead of a Remove action, so the event carries no removed item or
            // index.
            base.RemoveItem(index);

            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        protected override void SetItem(int index, AudioFile newItem)
        {
            base.SetItem(index, newItem);

            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        protected override void ClearItems()
        {
            base.ClearItems();

            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }
        #endregion
    }
}
