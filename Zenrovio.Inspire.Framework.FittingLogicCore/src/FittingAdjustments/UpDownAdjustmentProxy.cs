/*
 * Wraps an up/down adjustment and forwards stepping, the min/max limit flags, undo text and
 * tooltip text to it. The proxy keeps no state besides the wrapped reference, so every read
 * reflects the wrapped adjustment at that moment, and most members are virtual so a subclass can
 * change single behaviours.
 */
using System;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    /// <summary>
    /// Passes every member through to the wrapped adjustment, including event add and remove.
    /// Handlers are therefore attached to the real adjustment's events.
    /// </summary>
    public class UpDownAdjustmentProxy : IUpDownAdjustment, IToolTipAdjustment
    {
        /// <summary>
        /// Set once in the constructor and not checked for null; with null, each member throws
        /// NullReferenceException when used.
        /// </summary>
        private IUpDownAdjustment _RealAdjustment; 

        public UpDownAdjustmentProxy(IUpDownAdjustment adj)
        {
            _RealAdjustment = adj;
        }
        
        /// <summary>
        /// The proxy caches nothing, so IsMin and IsMax read after a step already show the wrapped
        /// adjustment's new state.
        /// </summary>
        public virtual void Decrement()
        {
            _RealAdjustment.Decrement();
        }

        public virtual void Increment()
        {
            _RealAdjustment.Increment();
        }

        public virtual bool IsMax
        {
            get
            {
                return _RealAdjustment.IsMax;
            }
        }

        /// <summary>
        /// Handlers receive whatever sender the wrapped adjustment passes, which need not be this
        /// proxy.
        /// </summary>
        public virtual event EventHandler IsMaxChanged
        {
            add { _RealAdjustment.IsMaxChanged += value; }
            remove { _RealAdjustment.IsMaxChanged -= value; }
        }

        public virtual bool IsMin
        {
            get
            {
                return _RealAdjustment.IsMin;
            }
        }

        public virtual event EventHandler IsMinChanged
        {
            add { _RealAdjustment.IsMinChanged += value; }
            remove { _RealAdjustment.IsMinChanged -= value; }
        }

        public virtual string UndoText
        {
            get { return _RealAdjustment.UndoText; }
        }

        #region IToolTipAdjustment Members

        public string ToolTipTextBase
        {
            // Throws InvalidCastException if the wrapped adjustment does not also implement
            // IToolTipAdjustment.
            get { return _RealAdjustment.ToolTipTextBase; }
        }

        public string ToolTipTextWithSide
        {
            get { return _RealAdjustment.ToolTipTextWithSide; }
        }

        #endregion
    }
}
