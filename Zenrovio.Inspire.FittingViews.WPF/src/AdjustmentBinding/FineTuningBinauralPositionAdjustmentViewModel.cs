using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.FrequencyRangeSelection;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    public class FineTuningBinauralPositionAdjustmentViewModel: BinauralPositionMemoryAdjustmentViewModel
    {

        
        #region Public Properties
        /// <summary>
        /// Gets the up down binaural adjustment context.
        /// </summary>
        /// <value>The up down binaural adjustment context.</value>
        public UpDownBinauralAdjustmentViewModel UpDownBinauralAdjustmentContext { get; private set; }

        /// <summary>
        /// Gets the frequency range selectable base.
        /// </summary>
        /// <value>The frequency range selectable base.</value>
        public FrequencyRange FrequencyRangeSelectableBase { get; private set; }

        /// <summary>
        /// Gets the adjustment prefix.
        /// </summary>
        /// <value>The adjustment prefix.</value>
        public string AdjustmentPrefix { get; private set; }
        /// <summary>
        /// Gets the automation index.
        /// </summary>
        /// <value>
        /// The automation index.
        /// </value>
        public int AutomationIndex { get; private set; }
        #endregion
        /// <summary>
        /// Initializes a new instance of the <see cref="FineTuningBinauralPositionAdjustmentViewModel" /> class.
        /// </summary>
        /// <param name="leftVM">The left context.</param>
        /// <param name="rightVM">The right context.</param>
        public FineTuningBinauralPositionAdjustmentViewModel(
            PositionAdjustmentViewModel leftVM, 
            PositionAdjustmentViewModel rightVM, 
            UpDownBinauralAdjustmentViewModel upDownBinauralAdjustmentViewModel, 
            FrequencyRange frequencyRangeSelectableBase,
            string adjustmentPrefix,
            int automationIndex) :
            base(leftVM, rightVM)
        {
            this.UpDownBinauralAdjustmentContext = upDownBinauralAdjustmentViewModel;
            this.FrequencyRangeSelectableBase = frequencyRangeSelectableBase;
            this.AdjustmentPrefix = adjustmentPrefix;
            AutomationIndex = automationIndex;
        }

        /// <summary>
        /// The shared up/down context is disposed before the base releases the left and right view
        /// models.
        /// </summary>
        public override void Dispose()
        {
            // AttemptDispose is used because the up/down context may not be disposable.
            this.UpDownBinauralAdjustmentContext.AttemptDispose();
            base.Dispose();
        }
    }
}
