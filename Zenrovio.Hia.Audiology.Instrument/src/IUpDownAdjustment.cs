using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Provides access to the methods and properties of a continuous hearing instrument adjustment.
    /// </summary>
    public interface IUpDownAdjustment : IToolTipAdjustment
    {
        #region Properties
        /// <summary>
        /// :&gt;<c>Returns true if adjustment is max.</c>
        /// &lt;:
        /// </summary>
        bool IsMax { get; }

        /// <summary>
        /// :&gt;<c>Returns true if adjustment is min.</c>
        /// &lt;:
        /// </summary>
        bool IsMin { get; }

        /// <summary>
        /// Provides a string that describes the action for undo within an adjustment contract.
        /// </summary>
        string UndoText { get; }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Increments adjustment one position.
        /// </summary>
        void Increment();

        /// <summary>
        /// Decrements adjustment one position.
        /// </summary>
        void Decrement();

        #endregion

        #region Events

        /// <summary>
        /// Raised when the IsMax flag changes, either when the adjustment reaches its maximum or
        /// when it leaves it.
        /// </summary>
        event EventHandler IsMaxChanged;

        /// <summary>
        /// This event is triggered when the Is Min flag is set as the increment or decrement amount has reached the
        /// lower threshold so it is now clamped to the min position
        /// </summary>
        event EventHandler IsMinChanged;
        #endregion
    }
}
