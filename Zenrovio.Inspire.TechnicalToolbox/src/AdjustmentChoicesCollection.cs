/*
 * Keeps a list of adjustment choices and raises ValueChanged, through weakly held delegates and
 * with null event arguments, after each Add and once after each AddRange. Removing or clearing
 * through the inherited CollectionBase members raises no event.
 */
using System;
using System.Collections;

using Zenrovio.Framework;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public class AdjustmentChoicesCollection: CollectionBase
    {
        private WeakMulticastDelegate<EventHandler> _ValueChanged;

        public AdjustmentChoice this[int Index]
        {
            get { return ((AdjustmentChoice)List[Index]); }
        }

        [WeakEvent(nameof(_ValueChanged))]
        public event EventHandler ValueChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _ValueChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _ValueChanged, value); }
        }


        public void AddRange(AdjustmentChoice[] Items)
        {
            foreach (AdjustmentChoice Item in Items)
            {                           //  Loop through each item...
                List.Add(Item);         //  ...and Add it.
            }

            // One notification covers the whole batch and is raised even when Items is empty; a
            // null Items throws in the loop before any event.
            if (!(_ValueChanged is null))
            {
                _ValueChanged.Invoke(this, null);
            }
        }

        public void Add(AdjustmentChoice Item)
        {
            List.Add(Item);
            if (!(_ValueChanged is null))
            {
                _ValueChanged.Invoke(this, null);
            }
        }
    }
}
