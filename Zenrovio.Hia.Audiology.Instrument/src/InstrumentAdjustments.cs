/*
 * Stores instrument adjustments by name, where a lookup of an absent name yields null instead of
 * throwing and enumeration yields the adjustments rather than key/value pairs. Names registered as
 * unsupported are dropped silently by Add, so they never enter the dictionary. Disposal disposes
 * each contained adjustment that implements IDisposable, then empties the collection, and runs at
 * most once.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// List of adjustments.
    /// </summary>
    public class InstrumentAdjustments : Dictionary<string, IInstrumentAdjustment>, IEnumerable<IInstrumentAdjustment>, IDisposable
    {
        private readonly List<string> _unsupportedAdjustmentKeys = new List<string>();
        private bool _disposing;

        /// <summary>
        /// These members hide rather than override, so code holding this object as a Dictionary
        /// gets the base behavior instead.
        /// </summary>
        public new IEnumerator<IInstrumentAdjustment> GetEnumerator()
        {
            return Values.GetEnumerator();
        }

        public new IInstrumentAdjustment this[string key]
        {
            get
            {
                if (ContainsKey(key))
                {
                    return base[key];
                }

                return null;
            }
        }

        /// <summary>
        /// Only unsupported keys are ignored; any other duplicate key still throws from the base
        /// Add.
        /// </summary>
        public new void Add(string key, IInstrumentAdjustment adj)
        {
            if (_unsupportedAdjustmentKeys.Contains(key))
            {
                return;
            }

            base.Add(key, adj);
        }

        protected bool Disposed { get; private set; }

        public void Dispose()
        {
            if (!_disposing && !Disposed)
            {
                // Set before PerformDispose, so a reentrant Dispose call during it returns at
                // once.
                _disposing = true;
                PerformDispose();
            }
        }

        protected virtual void PerformDispose()
        {
            _unsupportedAdjustmentKeys.Clear();
            foreach (var adj in this)
            {
                if (adj is IDisposable)
                {
                    ((IDisposable)adj).Dispose();
                }
            }

            // Clear runs only after the loop, since changing a Dictionary while enumerating it
            // throws.
            Clear();
            Disposed = true;
        }

        /// <summary>
        /// Adds an adjustment key that is not supported by any of the Instruments.
        /// Prevents an exception from being thrown when trying to add an unsupported adjustment name.
        /// </summary>
        /// <param name="key">The baseAdjustment name.</param>
        public void AddUnsupportedAdjustmentKey(string key)
        {
            if (key == null)
            {
                return;
            }

            if (_unsupportedAdjustmentKeys.Contains(key))
            {
                return;
            }

            // A name that already holds an adjustment is not marked, so that entry stays in place.
            if (ContainsKey(key))
            {
                return;
            }
            _unsupportedAdjustmentKeys.Add(key);
        }

        public bool HasUnsupportedAdjustmentKey(string key)
        {
            return _unsupportedAdjustmentKeys.Contains(key);
        }
    }
}
