namespace Zenrovio.Hia.Audiology.Instrument
{
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology.Instrument;
    using System;
    using System.Globalization;

    /// <summary>
    /// This class represents Compression Ratio.
    /// </summary>
    public class CompressionRatioAdjustment : IUpDownAdjustment, IToolTipAdjustment
    {
        /// <summary>
        /// loud side adjustment which dirves the compression
        /// </summary>
        private IAdjustment gLoudAdjustment;

        /// <summary>
        /// soft side adjustment which is follower
        /// </summary>
        private IAdjustment gSoftAdjustment;

        /// <summary>
        /// reference to the channel
        /// </summary>
        private IChannel parentChannel;

        /// <summary>
        ///  IsMax value for compression ratio
        /// </summary>
        private bool m_isMax;

        /// <summary>
        /// Is Min value for compression ratio.
        /// </summary>
        private bool m_isMin;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompressionRatioAdjustment"/> class.
        /// </summary>
        /// <param name="gLoud">gLoud adjustment.</param>
        /// <param name="gSoft">gSoft adjustment.</param>
        /// <param name="channel">parent channel</param>
        public CompressionRatioAdjustment(
            IAdjustment gLoud,
            IAdjustment gSoft,
            IChannel channel)
        {
            // Both adjustments must be stored before subscribing, because either handler reads
            // both fields when it runs.
            this.gLoudAdjustment = gLoud;
            this.gSoftAdjustment = gSoft;
            this.parentChannel = channel;
            // The same handler serves both sides, since moving either one can change both IsMax
            // and IsMin.
            this.gLoudAdjustment.PositionChangeAttempted += this.GLoudOrGSoftPositionChangeAttempted;
            this.gSoftAdjustment.PositionChangeAttempted += this.GLoudOrGSoftPositionChangeAttempted;

            // calculate if gLoud or gSoft is currently at an extreme limit and set the local storage variables 
            // with this information.
            this.RecalculateAndSetIsMaxAndIsMin();
        }

        /// <summary>
        /// IsMaxChanged Event.
        /// </summary>
        public event EventHandler IsMaxChanged;

        /// <summary>
        /// IsMinChanged Event.
        /// </summary>
        public event EventHandler IsMinChanged;

        /// <summary>
        /// gLoud or gSoft change attempted handler.
        /// </summary>
        /// <param name="sender">event host.</param>
        /// <param name="e">unused.</param>
        private void GLoudOrGSoftPositionChangeAttempted(object sender, EventArgs e)
        {
            // recalculate, store and propegate
            this.RecalculateAndSetIsMaxAndIsMin();
        }

        /// <summary>
        /// recalculates the IsMin and Ismax property values
        /// </summary>
        private void RecalculateAndSetIsMaxAndIsMin()
        {
            // The old flags are captured first so that change events fire only on a real
            // transition, not on every attempted move.
            bool wasMax, wasMin;
            wasMax = this.m_isMax;
            wasMin = this.m_isMin;

            // These casts throw if either adjustment does not implement
            // ICompressionRatioSupportingAdjustment, so the constructor fails for such
            // adjustments.
            ICompressionRatioSupportingAdjustment gLoud = (ICompressionRatioSupportingAdjustment)this.gLoudAdjustment;
            ICompressionRatioSupportingAdjustment gSoft = (ICompressionRatioSupportingAdjustment)this.gSoftAdjustment;

            // internal calculation
            // IsMax is when _BOTH_ gLoud and gSoft cannot compress further
            this.m_isMax = !gLoud.CanCompressFurther()
                           && !gSoft.CanCompressFurther();

            // internal calculation
            // IsMin is when both gLoud and gSoft are at the same value
            this.m_isMin = this.gSoftAdjustment.Position == this.gLoudAdjustment.Position;

            // propegate events
            if (this.m_isMax != wasMax)
            {
                // The event field is read twice here, so the null check and the call are not
                // atomic if a handler unsubscribes on another thread.
                if (this.IsMaxChanged != null)
                {
                    this.IsMaxChanged(this, System.EventArgs.Empty);
                }
            }

            // IsMax and IsMin are checked separately, so one recalculation can raise both events,
            // IsMax first.
            if (this.m_isMin != wasMin)
            {
                if (this.IsMinChanged != null)
                {
                    this.IsMinChanged(this, System.EventArgs.Empty);
                }
            }
        }

        /// <summary>
        ///  Gets a value indicating whether gets it is there is max value.
        /// </summary>
        public bool IsMax
        {
            get
            {
                return this.m_isMax;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the adjustment is min
        /// </summary>
        public bool IsMin
        {
            get
            {
                return this.m_isMin;
            }
        }

        /// <summary>
        /// Increments the compression ratio
        /// </summary>
        public virtual void Increment()
        {
            // is it possible to further increment this adjustment (?)
            if (this.IsMax)
            {
                // no, it is not possible to increment
                return;
            }

           // begin the adjustment transaction
           // begin and end the undo transaction
            AudiologyInstrumentBase parentInstrument = (AudiologyInstrumentBase)this.parentChannel.ParentMemory.ParentInstrument;

            // don't begin undo if either gloud or gsoft are suppressed completely
            bool undoTransactionBegun = !((AdjustmentBase)this.gLoudAdjustment).m_suppressPositionChangeAttemptedEvent
                &&
                !((AdjustmentBase)this.gSoftAdjustment).m_suppressPositionChangeAttemptedEvent;
            if (undoTransactionBegun)
            {
                // The final true selects the increase wording of the undo text; Decrement passes
                // false for the decrease wording.
                string undoText = AdjustmentBase.FormatUndoText(this.UndoText, UndoTextType.IncreaseDecreaseWithColon, true);
                parentInstrument.FireUndoTransactionBegin(undoText);
            }

            // The try starts after the undo begin, so the end is still fired on a throw; it is
            // fired only when the begin was.
            try
            {
                // The transaction is disposed before the finally block runs, so the adjustment
                // change is closed before the undo end is signalled.
                using (parentInstrument.BeginAdjustmentChangeTransaction())
                {
                    // increment the gLound or gSoft depending on where it is in the taper
                    if (this.gLoudAdjustment.Position == (this.gLoudAdjustment.Taper.Count - 1))
                    {
                        // if gLoud is already max, decrement gSoft rather than increment gLoud
                        this.gSoftAdjustment.Position--;
                    }
                    else
                    {
                        // otherwise, increment Loud rather than decrement gSoft
                        this.gLoudAdjustment.Position++;
                    }
                }
            }
            finally
            {
                // signal undo transaction end
                if (undoTransactionBegun)
                {
                    parentInstrument.FireUndoTransactionEnd();
                }
            }
        }

        /// <summary>
        /// Decrements the compression ratio
        /// </summary>
        public virtual void Decrement()
        {
            // Is it possibel to further decrement? 
            if (this.IsMin)
            {
                // no, it is not possible to decrement
                return;
            }

            // begin the adjustment transaction
            // begin and end the undo transaction
            AudiologyInstrumentBase parentInstrument = (AudiologyInstrumentBase)this.parentChannel.ParentMemory.ParentInstrument;

            // don't begin undo if either gloud or gsoft are suppressed completely
            bool undoTransactionBegun = !((AdjustmentBase)this.gLoudAdjustment).m_suppressPositionChangeAttemptedEvent
                &&
                !((AdjustmentBase)this.gSoftAdjustment).m_suppressPositionChangeAttemptedEvent;
            if (undoTransactionBegun)
            {
            // The same undo text key is used as in Increment, with false selecting the decrease
            // form.
            string undoText = AdjustmentBase.FormatUndoText(this.UndoText, UndoTextType.IncreaseDecreaseWithColon, false);
            parentInstrument.FireUndoTransactionBegin(undoText);
            }

            try
            {
                // Decrement only ever moves gLoud down; gSoft is left where it is, so IsMin is
                // reached when gLoud meets gSoft's position.
                using (parentInstrument.BeginAdjustmentChangeTransaction())
                {
                    // decrement gLoud
                    this.gLoudAdjustment.Position--;
                }
            }
            finally
            {
                // signal undo transaction end
                if (undoTransactionBegun)
                {
                    parentInstrument.FireUndoTransactionEnd();
                }
            }
        }

        /// <summary>
        /// Gets the undo text of the adjustment
        /// </summary>
        public string UndoText
        {
            get
            {
                return AudiologyTranslator.GetString(
                    AudiologyStringKeys.UNDO_COMPRESSION_RATIO);
            }
        }

        /// <summary>
        /// Gets Compression Ratio tool tip with side information.
        /// </summary>
        public string ToolTipTextWithSide
        {
            get
            {
                // The side is read through the channel's memory and instrument on every call, so
                // the text follows the instrument's current side.
                string translatedSide = SideEnumTranslator.GetTranslatedAudiologySide(parentChannel.ParentMemory.ParentInstrument.Side);
                // The side is lower-cased with the invariant culture and trimmed, so a translated
                // side with padding still gives a single space, e.g. base text plus " left".
                return this.ToolTipTextBase + " " + translatedSide.ToLower(CultureInfo.InvariantCulture).Trim();
            }
        }

        /// <summary>
        /// Gets Compression Ratio tool tip without side information
        /// </summary>
        public string ToolTipTextBase
        {
            get
            {
                return AudiologyTranslator.GetString(AudiologyStringKeys.TOOLTIP_HELP_TEXT_COMPRESSION_RATIO);
            }
        }
    }
}
