using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using System;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingSummary
{
    /// <summary>
    /// The AutoSleepAdjustmentViewModel is special case implementation of MonauralAdjustmentViewModel. It allows us to override
    /// the setter for SelectedValue so that we can prompt the user for confirmation that this feature should be enabled when
    /// the user has set any memory on a device that has the conflicting Tinnitus function enabled in at least on memory.
    /// </summary>
    public class AutoSleepAdjustmentViewModel : MonauralAdjustmentViewModel
    {
        /// <summary>
        /// A factory is stored rather than an instance, so the prompt object is fetched whenever it
        /// is needed.
        /// </summary>
        private readonly Func<IPromptForAutoSleepTinnitusConflict> _getPromptForAutoSleepTinnitusConflict;
        private readonly IBinauralTransactionManager _binauralTxManager;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="side">The side that the adjustment will represent</param>
        /// <param name="adjustment">The adjustment that this will represent</param>
        /// <param name="getPromptForAutoSleepTinnitusConflict">This method returns an instance of the IPromptForAutoSleepTinnitusConflict
        /// interface. The method that AutoSleepAdjustmentViewModel will call to active the prompt if the scenario involving the setting
        /// being set and the conflicting setting being enabled on a memory occurs.</param>
        /// <param name="binauralTxManager"></param>
        public AutoSleepAdjustmentViewModel(Side side,
                                            IAdjustment adjustment,
                                            Func<IPromptForAutoSleepTinnitusConflict> getPromptForAutoSleepTinnitusConflict, 
                                            IBinauralTransactionManager binauralTxManager)
            : base(side, adjustment)
        {
            _getPromptForAutoSleepTinnitusConflict = getPromptForAutoSleepTinnitusConflict;
            _binauralTxManager = binauralTxManager;
        }

        /// <summary>
        /// The selected item in the ComboBox
        /// </summary>
        /// <remarks>
        /// The difference between this and the MonauralAdjustmentViewModel is that we have a colilded feature and if the Tinnitus in any memory
        /// and we're enabling the Auto Sleep (with AdjustmentValue == 1) we need to prompt the user if we really should enable it. This is
        /// implemented by calling the getPromptForAutoSleepTinnitusConflict() method on the parent.</remarks>
        public override string SelectedValue
        {
            get { return _Adjustment == null ? string.Empty : _Adjustment.PerformanceString; }
            set
            {
                // Unlike the base class, the transaction comes from the binaural transaction
                // manager and does not take a side.
                if (_Adjustment.PerformanceString != value)
                {
                    bool isBinaural = OtherSideAdjustment != null && OtherSideAdjustment._Adjustment != null;

                    int index = Array.IndexOf(_Adjustment.PerformanceStringList, value);
                    if (index < 0)
                        return;

                    // default to true (i.e. if Tinnitus is not enabled, simply pass through)
                    bool enableAutoSleep = true;
                    // Index 1 is the option that enables auto sleep. Other choices skip the
                    // prompt.
                    if(index == 1 && _getPromptForAutoSleepTinnitusConflict().IsTinnitusEnabledInAnyMemory())
                    {
                        // If the user declines, nothing is written and the adjustment keeps its
                        // previous position.
                        enableAutoSleep = _getPromptForAutoSleepTinnitusConflict().ShowPromptToAcceptAutoSleepEnable();
                    }
                    
                    if (enableAutoSleep)
                    {
                        // Both ears are changed inside one transaction, so they are undone
                        // together.
                        using (var tx = _binauralTxManager.CreateBinauralFittingDataTransaction(_Adjustment.UndoText))
                        {
                            _Adjustment.Position = index;
                            if (isBinaural)
                                OtherSideAdjustment._Adjustment.Position = index;
                        }
                    }
                }
            }
        }
    }
}
