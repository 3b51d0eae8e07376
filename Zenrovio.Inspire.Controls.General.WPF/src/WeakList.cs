/*
 * Holds items through weak references, so the list alone does not keep them alive. Each query
 * first copies the still-live targets into a strong list. Add rebuilds the inner list to drop dead
 * entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public class WeakList<T> where T : class
    {
        public void Add(T t)
        {
            //Cleanup any weak references that are no longer pointing to anything.
            CleanupList();
            _InnerList.Add(new WeakReference(t));
        }

        public void Remove(T t)
        {
            // Matches by reference identity, removing every entry that points at t. Dead entries
            // stay until the next Add.
            _InnerList.RemoveAll(weakRef => weakRef.Target == t);
        }

        public IEnumerable<T> Where(Func<T, bool> func)
        {
            // The filter runs lazily over a strong snapshot, so matching items stay alive while
            // the result is held.
            return GetHardReferencedList().Where(func);
        }

        private void CleanupList()
        {
            _InnerList = new List<WeakReference>(GetHardReferencedList().Select(t => new WeakReference(t)));
        }

        private List<T> GetHardReferencedList()
        {
            var output = new List<T>();

            foreach(var item in _InnerList)
            {
                if(item.Target is T t)
                {
                    output.Add(t);
                }
            }

            return output;
        }

        private List<WeakReference> _InnerList = new List<WeakReference>();
    }
}
