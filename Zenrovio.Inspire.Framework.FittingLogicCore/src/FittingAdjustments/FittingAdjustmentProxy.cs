/*
 * Wraps one IAdjustment, possibly null, and passes queries, commands and event subscriptions
 * through to it, so callers can hold a single object whatever sits behind it. Most events, such as
 * EnabledChanged, TaperChanged, IsMaxChanged and PositionChangeAttempting, are attached straight
 * to the wrapped object by custom add and remove accessors. PositionChangeAttempted is the one
 * event kept on the proxy itself: the constructor hooks the wrapped adjustment's event and
 * re-raises it through the virtual OnPositionChangeAttempted. That hook lives until Dispose
 * removes it, so construction and Dispose form a required pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    /// <summary>
    /// Forwards every member to the wrapped adjustment. When that adjustment is null, members fall
    /// back to placeholder values such as "ZZZ", 0, NaN or -1, or do nothing.
    /// </summary>
    public class FittingAdjustmentProxy : IAdjustment, IMinMaxMeasurableAdjustment, IPositionAdjustment, IUpDownAdjustment, IToolTipAdjustment, IDisposable
    {
        /// <summary>
        /// Set once in the constructor and may be null; each member checks it separately, so a null
        /// here never throws from the forwarding members.
        /// </summary>
        protected readonly IAdjustment _RealAdjustment;

        public FittingAdjustmentProxy(IAdjustment adj)
        {
            _RealAdjustment = adj;

            // The wrapped adjustment must also implement IPositionAdjustment, or this cast throws.
            if (_RealAdjustment != null)
            {
                ((IPositionAdjustment)_RealAdjustment).PositionChangeAttempted += RealAdjustment_PositionChangeAttempted;
            }
        }

        /// <summary>
        /// With nothing wrapped, this reports the enum's zero value rather than a real type.
        /// </summary>
        public virtual AdjustmentType AdjustmentType => _RealAdjustment == null ? default(AdjustmentType) : _RealAdjustment.AdjustmentType;

        public void ClearPerformanceStringList()
        {
            _RealAdjustment?.ClearPerformanceStringList();
        }

        /// <summary>
        /// A missing adjustment reads as disabled, so controls bound to this stay inactive.
        /// </summary>
        public virtual bool Enabled => _RealAdjustment != null && _RealAdjustment.Enabled;

        /// <summary>
        /// Handlers are attached directly to the wrapped adjustment, so the sender they receive is
        /// the wrapped object, not this proxy. With no wrapped adjustment, handlers are silently
        /// dropped.
        /// </summary>
        public virtual event EventHandler EnabledChanged
        {
            add
            {
                if (_RealAdjustment != null)
                {
                    _RealAdjustment.EnabledChanged += value;
                }
            }
            remove
            {
                if (_RealAdjustment != null)
                {
                    _RealAdjustment.EnabledChanged -= value;
                }
            }
        }

        /// <summary>
        /// The "ZZZ" fallback, also used by the text members below, gives bound UI a visible
        /// non-empty string instead of null.
        /// </summary>
        public virtual string Name => _RealAdjustment == null ? "ZZZ" : _RealAdjustment.Name;

        public virtual string PerformanceString => _RealAdjustment == null ? "ZZZ" : _RealAdjustment.PerformanceString;

        public event EventHandler PerformanceStringChanged
        {
            add
            {
                if (_RealAdjustment != null)
                {
                    _RealAdjustment.PerformanceStringChanged += value;
                }
            }
            remove
            {
                if (_RealAdjustment != null)
                {
                    _RealAdjustment.PerformanceStringChanged -= value;
                }
            }
        }

        /// <summary>
        /// A new one-element array is built on every call when nothing is wrapped. Paired with
        /// Position and MaxPosition both returning 0, PerformanceStringList[Position] resolves to
        /// "ZZZ" instead of going out of range.
        /// </summary>
        public virtual string[] PerformanceStringList => _RealAdjustment == null ? new[] { "ZZZ" } : _RealAdjustment.PerformanceStringList;

        /// <summary>
        /// Unlike most fallbacks this one is null, so callers reading Taper must check for it.
        /// </summary>
        public virtual Taper Taper => _RealAdjustment?.Taper;

        public virtual int MinEnabledPosition => _RealAdjustment == null ? 0 : _RealAdjustment.MinEnabledPosition;

        public int MaxEnabledPosition => _RealAdjustment == null ? 0 : _RealAdjustment.MaxEnabledPosition;

        public virtual void IncrementToNextEnabled()
        {
            _RealAdjustment?.IncrementToNextEnabled();
        }

        public virtual void DecrementToNextEnabled()
        {
            _RealAdjustment?.DecrementToNextEnabled();
        }

        /// <summary>
        /// Returns -1 when there is nothing to forward to, so callers must not use the result as a
        /// position without checking it.
        /// </summary>
        public virtual int GetNextEnabledIncrementPosition()
        {
            if (_RealAdjustment != null)
            {
                return _RealAdjustment.GetNextEnabledIncrementPosition();
            }

            return -1;
        }

        public virtual int GetNextEnabledDecrementPosition()
        {
            if (_RealAdjustment != null)
            {
                return _RealAdjustment.GetNextEnabledDecrementPosition();
            }

            return -1;
        }

        public event EventHandler TaperChanged
        {
            add
            {
                if (_RealAdjustment != null)
                {
                    _RealAdjustment.TaperChanged += value;
                }
            }
            remove
            {
                if (_RealAdjustment != null)
                {
                    _RealAdjustment.TaperChanged -= value;
                }
            }
        }

        public event EventHandler<AdjustmentPositionChangeWithCancelEventArgs> ShouldCancelAdjustment;

        public virtual string[] ToolTipList => _RealAdjustment == null ? new[] { "ZZZ" } : _RealAdjustment.ToolTipList;

        /// <summary>
        /// Not forwarded: this throws whether or not an adjustment is wrapped.
        /// </summary>
        public void MatrixChangeRefresh()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// NaN rather than 0 lets callers tell "no value" apart from a real zero.
        /// </summary>
        public virtual double Value => _RealAdjustment == null ? double.NaN : _RealAdjustment.Value;

        public virtual UndoTextType UndoTextType => _RealAdjustment == null ? UndoTextType.NoActionText : _RealAdjustment.UndoTextType;

        public virtual void BeginMinMaxMeasurement()
        {
            if (_RealAdjustment != null)
            {
                _RealAdjustment.BeginMinMaxMeasurement();
            }
        }

        public virtual void EndMinMaxMeasurement()
        {
            if (_RealAdjustment != null)
            {
                _RealAdjustment.EndMinMaxMeasurement();
            }
        }

        public virtual void SetToMax()
        {
            if (_RealAdjustment != null)
            {
                _RealAdjustment.SetToMax();
            }
        }

        public virtual void SetToMin()
        {
            if (_RealAdjustment != null)
            {
                _RealAdjustment.SetToMin();
            }
        }

        /// <summary>
        /// 0 keeps the range 0..MaxPosition to the single placeholder index.
        /// </summary>
        public virtual int MaxPosition => _RealAdjustment == null ? 0 : _RealAdjustment.MaxPosition;

        public IEnumerable<int> Positions { get; private set; }

        /// <summary>
        /// An empty sequence here means callers iterating enabled positions do nothing, while
        /// MinEnabledPosition and MaxEnabledPosition still report 0.
        /// </summary>
        public IEnumerable<int> EnabledPositions => _RealAdjustment == null ? Enumerable.Empty<int>() : _RealAdjustment.EnabledPositions;

        public void PositionReset()
        {
            throw new InvalidOperationException("Not implemented.");
        }

        /// <summary>
        /// Re-raises the wrapped adjustment's event from this proxy, so PositionChangeAttempted
        /// subscribers see the proxy as sender.
        /// </summary>
        private void RealAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            OnPositionChangeAttempted(e);
        }

        /// <summary>
        /// Writes go to the wrapped adjustment, which applies its own clamping; the stored result
        /// comes back to proxy subscribers through RealAdjustment_PositionChangeAttempted. With
        /// nothing wrapped, writes are dropped and reads give 0.
        /// </summary>
        public virtual int Position
        {
            get { return _RealAdjustment == null ? 0 : _RealAdjustment.Position; }
            set
            {
                if (_RealAdjustment != null)
                {
                    _RealAdjustment.Position = value;
                }
            }
        }

        /// <summary>
        /// Subscribers here attach to the proxy, not the wrapped object. With nothing wrapped the
        /// constructor hooks nothing, so they are kept but never called.
        /// </summary>
        public event AdjustmentPositionChangeAttemptedEventHandler PositionChangeAttempted;
        public event AdjustmentPositionChangeAttemptingEventHandler PositionChangeAttempting
        {
            add
            {
                if (_RealAdjustment != null)
                {
                    _RealAdjustment.PositionChangeAttempting += value;
                }
            }
            remove
            {
                if (_RealAdjustment != null)
                {
                    _RealAdjustment.PositionChangeAttempting -= value;
                }
            }
        }

        /// <summary>
        /// Derived proxies can override this to act on an attempt before it is raised; an override
        /// that skips base stops PositionChangeAttempted subscribers from hearing of it.
        /// </summary>
        protected virtual void OnPositionChangeAttempted(AdjustmentPositionChangeAttemptedEventArgs positionChangeAttemptedArgs)
        {
            FirePositionChangeAttempted(positionChangeAttemptedArgs);
        }

        private void FirePositionChangeAttempted(AdjustmentPositionChangeAttemptedEventArgs positionChangeAttemptedArgs)
        {
            PositionChangeAttempted?.Invoke(this, positionChangeAttemptedArgs);
        }

        /// <summary>
        /// The direct cast throws if the wrapped adjustment is not an IUpDownAdjustment; a null
        /// adjustment casts to null and the call is skipped.
        /// </summary>
        public virtual void Decrement()
        {
            ((IUpDownAdjustment)_RealAdjustment)?.Decrement();
        }

        public virtual void Increment()
        {
            ((IUpDownAdjustment)_RealAdjustment)?.Increment();
        }

        /// <summary>
        /// IsMax and IsMin are both true when nothing is wrapped, so up/down controls treat the
        /// adjustment as pinned at both ends.
        /// </summary>
        public bool IsMax => _RealAdjustment == null || _RealAdjustment.IsMax;

        public event EventHandler IsMaxChanged
        {
            add
            {
                if (_RealAdjustment != null)
                {
                    _RealAdjustment.IsMaxChanged += value;
                }
            }
            remove
            {
                if (_RealAdjustment != null)
                {
                    _RealAdjustment.IsMaxChanged -= value;
                }
            }
        }

        public bool IsMin => _RealAdjustment == null || _RealAdjustment.IsMin;

        public event EventHandler IsMinChanged
        {
            add
            {
                if (_RealAdjustment != null)
                {
                    _RealAdjustment.IsMinChanged += value;
                }
            }
            remove
            {
                if (_RealAdjustment != null)
                {
                    _RealAdjustment.IsMinChanged -= value;
                }
            }
        }

        public virtual string UndoText => _RealAdjustment == null ? "ZZZ" : _RealAdjustment.UndoText;

        public virtual string ToolTipTextBase => _RealAdjustment == null ? "ZZZ" : _RealAdjustment.ToolTipTextBase;

        public virtual string ToolTipTextWithSide => _RealAdjustment == null ? "ZZZ" : _RealAdjustment.ToolTipTextWithSide;

        /// <summary>
        /// Fixed at 1 and never read from the wrapped adjustment.
        /// </summary>
        public virtual int On => 1;

        /// <summary>
        /// Only memory adjustments have a parent memory; any other adjustment reports not disabled.
        /// </summary>
        public bool IsParentMemoryDisabled()
        {
            // The pattern test also fails for a null adjustment, so an unwrapped proxy reports
            // false.
            if (!(_RealAdjustment is IMemoryAdjustment memoryAdjustment))
            {
                return false;
            }

            return !memoryAdjustment.ParentMemory.Enabled;
        }

        /// <summary>
        /// Detaches the handler attached in the constructor. Without this, the wrapped adjustment
        /// keeps the proxy alive.
        /// </summary>
        public virtual void Dispose()
        {
            // Matches the constructor's null check: with nothing wrapped no handler was attached,
            // so there is nothing to remove.
            if (_RealAdjustment != null)
            {
                _RealAdjustment.PositionChangeAttempted -= RealAdjustment_PositionChangeAttempted;
            }
        }
    }
}
