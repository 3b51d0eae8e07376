/*
 * Binaural adjustment that wraps each step in an undo transaction on its parent
 * BinauralInstrument, so a step that moves both sides is recorded as one undoable action. Every
 * Increment/Decrement overload opens the transaction with a direction-specific description and
 * calls the base step. It then closes the transaction in finally, so an exception from the base
 * step still ends it.
 */
using Zenrovio.Hia.Audiology;
using System;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public class BinauralAdjustment : MultiAdjustmentBase
    {
        /// <summary>
        /// Must be set before any step is taken, because every overload calls it without a null
        /// check; the builder assigns it right after construction.
        /// </summary>
        private BinauralInstrument m_parentInstrument;
        internal BinauralInstrument ParentInstrument
        {
            get { return m_parentInstrument; }
            set { m_parentInstrument = value; }
        }

        private bool m_showIncreaseDecreaseSuffix = true;
        public bool ShowIncreaseDecreaseSuffix
        {
            get { return m_showIncreaseDecreaseSuffix; }
            set { m_showIncreaseDecreaseSuffix = value; }
        }

        /// <summary>
        /// The given name becomes m_name. The builder passes the adjustment name that both sides
        /// share.
        /// </summary>
        public BinauralAdjustment(string strName) : base(null)
        {
            m_name = strName;
        }

        public override void Increment()
        {
            ParentInstrument.FireUndoTransationBegin(BuildUndoTextWithDirection(InspireStringEnums.AudiologyStringKeys.UNDO_INCREASED));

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
        /// Returns the base step's result. The end event is raised even if the base step throws.
        /// </summary>
        public override bool Increment(int incrementCount)
        {
            bool bRet = false;
            ParentInstrument.FireUndoTransationBegin(BuildUndoTextWithDirection(InspireStringEnums.AudiologyStringKeys.UNDO_INCREASED));

            try
            {
                bRet = base.Increment(incrementCount);
            }
            finally
            {
                ParentInstrument.FireUndoTransactionEnd();
            }
            return bRet;
        }

        public override void Decrement()
        {
            ParentInstrument.FireUndoTransationBegin(BuildUndoTextWithDirection(InspireStringEnums.AudiologyStringKeys.UNDO_DECREASED));

            try
            {
                base.Decrement();
            }
            finally
            {
                ParentInstrument.FireUndoTransactionEnd();
            }
        }

        public override bool Decrement(int incrementCount)
        {
            bool bRet = false;
            ParentInstrument.FireUndoTransationBegin(BuildUndoTextWithDirection(InspireStringEnums.AudiologyStringKeys.UNDO_DECREASED));

            try
            {
                bRet = base.Decrement(incrementCount);
            }
            finally
            {
                ParentInstrument.FireUndoTransactionEnd();
            }
            return bRet;
        }

        /// <summary>
        /// When the suffix is on, the translated direction word is trimmed and passed as
        /// placeholder {1} of the translated UNDO_ARGS format, with UndoText as {0}, formatted in
        /// the current culture. When it is off, UndoText is returned unchanged.
        /// </summary>
        internal string BuildUndoTextWithDirection(InspireStringEnums.AudiologyStringKeys direction)
        {
            if (ShowIncreaseDecreaseSuffix)
            {
                string undoText = string.Empty;
                string tmpDirection = Zenrovio.Hia.Audiology.AudiologyTranslator.GetString(direction).Trim();
                string undoTextArgStr = Zenrovio.Hia.Audiology.AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.UNDO_ARGS);
                undoText = String.Format(CultureInfo.CurrentCulture, undoTextArgStr, UndoText, tmpDirection);
                return undoText;
            }
            else
                return UndoText;
        }
    }
}
