using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Tells whether a multi adjustment was added to or removed from a collection.
    /// </summary>
    public class MultiAdjustmentAddedOrRemovedEventArgs : EventArgs
    {
        public MultiAdjustmentAddedOrRemovedEventArgs(bool added, IMultiAdjustment multiAdjustment)
        {
            Added = added;
            MultiAdjustment = multiAdjustment;
        }

        public bool Added { get; private set; }

        public IMultiAdjustment MultiAdjustment { get; private set; }
    }

    /// <summary>
    /// The multi adjustments of a memory or channel by name. Like Adjustments, a missing name
    /// gives null and enumerating gives the adjustments; disposing disposes each of them.
    /// </summary>
    public class MultiAdjustments : Dictionary<string, IMultiAdjustment>, IEnumerable<IMultiAdjustment>, IDisposable
    {
        public event MultiAdjustmentAddedOrRemovedEventHandler MultiAdjustmentAddedOrRemoved;

        public new IMultiAdjustment this[string key]
        {
            get
            {
                IMultiAdjustment adjustment;
                return TryGetValue(key, out adjustment) ? adjustment : null;
            }
        }

        public new void Add(string key, IMultiAdjustment adjustment)
        {
            base.Add(key, adjustment);
            if (MultiAdjustmentAddedOrRemoved != null)
                MultiAdjustmentAddedOrRemoved(this, new MultiAdjustmentAddedOrRemovedEventArgs(true, adjustment));
        }

        public new void Remove(string key)
        {
            IMultiAdjustment adjustment = this[key];
            if (adjustment != null)
            {
                base.Remove(key);
                if (MultiAdjustmentAddedOrRemoved != null)
                    MultiAdjustmentAddedOrRemoved(this, new MultiAdjustmentAddedOrRemovedEventArgs(false, adjustment));
            }
        }

        public new IEnumerator<IMultiAdjustment> GetEnumerator()
        {
            return Values.GetEnumerator();
        }

        public void Dispose()
        {
            foreach (IMultiAdjustment adjustment in Values)
            {
                adjustment.Dispose();
            }
            Clear();
        }
    }
}
