namespace Zenrovio.Hia.Audiology.Instrument
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Summary description for BinauralMultiAdjustments.
    /// </summary>
    public class BinauralMultiAdjustments : Dictionary<string, BinauralMultiAdjustment>, IEnumerable<BinauralMultiAdjustment>, IDisposable
    {
        #region Properties

        /// <summary>
        /// Str index.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public new BinauralMultiAdjustment this[string key] =>
            ContainsKey(key) ? base[key] : null;

        #endregion

        /// <summary>
        /// Return a generic enumerator that iterates through the dictionary.
        /// </summary>
        /// <returns>Returns an IEnumerator{BinauralMultiAdjustment}.</returns>
        public new IEnumerator<BinauralMultiAdjustment> GetEnumerator()
        {
            // Enumerates values rather than key/value pairs, so a foreach over this collection
            // yields adjustments directly.
            return Values.GetEnumerator();
        }

        #region Implementation of IDisposable

        private bool _disposing;

        /// <summary>
        /// Whether this instance has been disposed.
        /// </summary>
        protected bool Disposed { get; private set; }

        /// <summary>
        /// Disposes all unmanaged, managed and heavy resources
        /// </summary>
        public void Dispose()
        {
            // The guard makes repeated or re-entrant Dispose calls do nothing, so PerformDispose
            // runs at most once.
            if (!_disposing && !Disposed)
            {
                _disposing = true;

                PerformDispose();
            }
        }

        /// <summary>
        /// Perform and necessary disposal for the Multi Adjustments here.
        /// </summary>
        protected virtual void PerformDispose()
        {
            // Only empties the dictionary; the contained adjustments are not disposed here.
            Clear();
            Disposed = true;
        }

        #endregion
    }
}
