using System.Globalization;

namespace Zenrovio.Hia.Audiology.Instrument
{
    using Audiology;
    using InspireStringEnums;

    /// <summary>
    /// Summary description for BinauralMultiAdjustment.
    /// </summary>
    public class BinauralMultiAdjustment : BinarualMultiAdjustmentBase
    {
        #region  Member Variable Declarations

        BinauralInstrument m_parentInstrument;

        #endregion

        #region Constructors

        /// <summary>
        /// standard constructor.
        /// </summary>
        /// <param name="strName">Name of the multi adjustment.</param>
        public BinauralMultiAdjustment(string strName)
        {
            m_name = strName;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Must be set before any Increment or Decrement call, because every step dereferences it
        /// to raise the undo events.
        /// </summary>
        internal BinauralInstrument ParentInstrument
        {
            get { return m_parentInstrument; }
            set { m_parentInstrument = value; }
        }

        #endregion

        #region Interface Methods

        /// <summary>
        /// Applies the next setting in sequence to each instrument in the multi-adjustments collection.
        /// </summary>
        public override void Increment()
        {
            // Opens one undo transaction around the whole base step, so stepping both ears is
            // undone as a single action labelled with the adjustment name and direction.
            ParentInstrument.FireUndoTransationBegin(BuildUndoTextWithDirection(AudiologyStringKeys.CmdSimulatePresetIncrement));

            // The transaction is closed in finally, so an exception in the base step cannot leave
            // it open and fold later changes into this undo entry.
            try
            {
                base.Increment();
            }
            finally
            {
                ParentInstrument.FireUndoTransactionEnd();
            }
        }

        /// <summary>
        /// Applies the next setting in sequence to each instrument in the multi-adjustments collection.
        /// </summary>
        /// <param name="incrementCount"></param>
        /// <returns>Boolean indicating if one or more instruments in the collection was successfully incremented.</returns>
        public override bool Increment(int incrementCount)
        {
            // Stays false if the base call throws; the exception still propagates once the
            // transaction is closed.
            var result = false;

            // Same begin/end pairing as the single-step overload, so a multi-step jump is also
            // undone in one action.
            ParentInstrument.FireUndoTransationBegin(BuildUndoTextWithDirection(AudiologyStringKeys.CmdSimulatePresetIncrement));

            try
            {
                result = base.Increment(incrementCount);
            }
            finally
            {
                ParentInstrument.FireUndoTransactionEnd();
            }

            return result;
        }

        /// <summary>
        /// Applies the previous setting in sequence to each instrument in the multi-adjustments collection.
        /// </summary>
        public override void Decrement()
        {
            ParentInstrument.FireUndoTransationBegin(BuildUndoTextWithDirection(AudiologyStringKeys.CmdSimulatePresetDecrement));
            
            try
            {
                base.Decrement();
            }
            finally
            {
                ParentInstrument.FireUndoTransactionEnd();
            }
        }

        /// <summary>
        /// Applies the previous setting in sequence to each instrument in the multi-adjustments collection.
        /// </summary>
        /// <param name="incrementCount"></param>
        /// <returns>Boolean indicating if one or more instruments in the collection was successfully decremented.</returns>
        public override bool Decrement(int incrementCount)
        {
            var result = false;

            // The Decrement direction key labels the undo entry; the step count does not appear in
            // the label.
            ParentInstrument.FireUndoTransationBegin(BuildUndoTextWithDirection(AudiologyStringKeys.CmdSimulatePresetDecrement));

            try
            {
                result = base.Decrement(incrementCount);
            }
            finally
            {
                ParentInstrument.FireUndoTransactionEnd();
            }

            return result;
        }

        /// <summary>
        /// Composes the undo label from the translated UndoToolTip format, with UndoText as
        /// argument 0 and the trimmed direction text as argument 1.
        /// </summary>
        private string BuildUndoTextWithDirection(AudiologyStringKeys direction)
        {
            var result = string.Empty;
            // Trimmed so padding in the translated direction text does not end up inside the
            // formatted label.
            var directionString = AudiologyTranslator.GetString(direction).Trim();
            var undoText = AudiologyTranslator.GetString(AudiologyStringKeys.UndoToolTip);
            
            // CurrentCulture is used because the result is user-facing text.
            result = string.Format(CultureInfo.CurrentCulture, undoText, UndoText, directionString);
            return result;
        }
        #endregion
    }
}
