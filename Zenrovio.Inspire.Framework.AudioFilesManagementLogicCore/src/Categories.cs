using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;

namespace Zenrovio.Inspire.Framework.AudioFilesManagementLogicCore
{
    /// <summary>
    /// Represents <see cref="Category"/> metadata as underlying typed
    /// collection of strongly typed <see cref="Category"/>
    /// instances.
    /// </summary>
    [Serializable()]
    public class Categories : KeyedCollection<string, Category>, INotifyCollectionChanged
    {
        /// <summary>
        /// Retrieves the key for a given item.
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected override String GetKeyForItem(Category item)
        {
            // Categories are keyed by ID. Adding a second category with the same ID throws.
            return item.ID;
        }

        /// <summary>
        /// Sorts the current collection.
        /// </summary>
        public void Sort()
        {
            // Collection<T> is backed by a List<T> by default. Sorting it in place reorders the
            // items without raising CollectionChanged.
            List<Category> backingList = Items as List<Category>;
            if (backingList != null)
            {
                Category.CategoryComparer comp = new Category.CategoryComparer();
                comp.ComparisonMethod = AudioFilesManagementLogicCore.Category.CategoryComparer.ComparisonType.Default;
                backingList.Sort(comp);
            }
        }
        /// <summary>
        /// Copies the current collection to an array
        /// and returns that array.
        /// </summary>
        /// <returns></returns>
        public Category[] ToArray()
        {
            List<Category> backingList = Items as List<Category>;
            if (backingList != null)
            {
                return backingList.ToArray();
            }

            // If the backing store is not a List, an empty array is returned.
            return new Category[] { };
        }

        /// <summary>
        /// Performs an action on each item in the collection.
        /// </summary>
        /// <param name="action"></param>
        public void ForEach(Action<Category> action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }

            for (int i = 0; i < this.Items.Count; i++)
            {
                action(this.Items[i]);
            }
        }
        /// <summary>
        /// Returns the first item matched by the predicate.
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        public Category Find(Predicate<Category> match)
        {
            if (match == null)
            {
                throw new ArgumentNullException("match");
            }

            for (int i = 0; i < this.Items.Count; i++)
            {
                if (match(this.Items[i]))
                {
                    return this.Items[i];
                }
            }

            return null;
        }
        /// <summary>
        /// Returns a value indicating whether an item exists in the collection.
        /// </summary>
        /// <param name="match"></param>
        /// <returns></returns>
        public bool Exists(Predicate<Category> match)
        {
            return Find(match) != null;
        }

        /// <summary>
        /// Creates a copy of this collection instance.
        /// </summary>
        /// <returns></returns>
        public Categories Copy()
        {
            // This stays null when the backing store is not a List. The copies share their
            // AudioFiles instances with the originals.
            Categories copy = null;
            List<Category> backingList = Items as List<Category>;
            if (backingList != null)
            {
                copy = new Categories();
                backingList.ForEach(delegate(Category item)
                {
                    copy.Add(item.Copy());
                });
            }

            return copy;
        }

        /// <summary>
        /// Gets a collection of categories designed for SoundView, including only the
        /// SoundView and List All categories.
        /// </summary>
        /// <returns></returns>
        public Category[] GetSoundViewCategories()
        {
            List<Category> backingList = Items as List<Category>;

            if (backingList != null)
            {
                // Only the "List All" and SoundView categories are kept.
                List<Category> soundViewCategories = backingList.FindAll(delegate(Category category)
                {
                    return category.ID == AudioFilesManagementManager.AUDIO_FILES_MGMT_LIST_ALL || category.ID == AudioFilesManagementManager.AUDIO_FILES_MGMT_SOUNDVIEW;
                });

                if (soundViewCategories.Count > 0)
                {
                    Category.CategoryComparer comp = new Category.CategoryComparer();
                    comp.ComparisonMethod = Category.CategoryComparer.ComparisonType.SoundView;
                    soundViewCategories.Sort(comp);
                    return soundViewCategories.ToArray();
                }
                else
                {
                    // This returns null, not an empty array, when neither category is present.
                    return null;
                }
            }

            return null;
        }

        /// <summary>
        /// Compares the contents of two <see cref="Categories"/> objects.
        /// </summary>
        /// <remarks>Collections must be the same size and contain the same sequence of items.</remarks>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        public static bool AreEqual(Categories arg1, Categories arg2)
        {
            return AreEqual(arg1, arg2, false);
        }
        /// <summary>
        /// Compares the contents of two <see cref="Categories"/> objects.
        /// </summary>
        /// <remarks>Collections must be the same size and contain the same sequence of items.</remarks>
        /// <param name="arg1"></param>
        /// <param name="arg2"></param>
        /// <param name="useDeepCategoryComparer">If true, performs a deep compare on the audio file collections.</param>
        public static bool AreEqual(Categories arg1, Categories arg2, bool useDeepCategoryComparer)
        {
            // Both null counts as equal. Exactly one null counts as not equal.
            if (arg1 == null || arg2 == null)
            {
                if (arg1 == null && arg2 == null)
                {
                    // both null, so, equal
                    return true;
                }
                else
                {
                    // pointers don't match, so return false.
                    return false;
                }
            }

            // check for differing counts
            if (arg1.Count != arg2.Count)
            {
                return false;
            }

            // The default comparer uses Category.Equals, which already compares the IDs and the
            // audio files.
            EqualityComparer<Category> comparer;
            if (useDeepCategoryComparer)
            {
                comparer = new Category.DeepCategoryComparer();
            }
            else
            {
                comparer = EqualityComparer<Category>.Default;
            }

            // check for direct comparison
            for (int i = 0; i < arg1.Count; i++)
            {
                // Items are compared by position, so the same items in a different order are not
                // equal.
                if (!comparer.Equals(arg1[i], arg2[i]))
                {
                    return false;
                }
            }

            // all objects are the same.
            return true;
        }

        #region "INotifyCollectionChanged Members"

        public event NotifyCollectionChangedEventHandler CollectionChanged;


        protected override void InsertItem(int index, Category item)
        {
            base.InsertItem(index, item);
            if (CollectionChanged != null)
            {
                // Insertions report the added item. Removals, replacements and clears below report
                // Reset.
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
            }
        }

        protected override void RemoveItem(int index)
        {
            base.RemoveItem(index);
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        protected override void SetItem(int index, Category newItem)
        {
            base.SetItem(index, newItem);
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            if (CollectionChanged != null)
            {
                CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }


        #endregion
    }

}
