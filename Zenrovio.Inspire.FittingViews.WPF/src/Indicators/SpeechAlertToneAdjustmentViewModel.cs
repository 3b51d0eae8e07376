/*
 * A view model for a speech alert tone option inside a composite indicator. It derives
 * availability, enabled state and selection from a list of adjustments. Enabled state and
 * selection also require the parent view model's category to count as selected. Setting the
 * selection writes position 1 or 0 to each enabled adjustment inside a single binaural
 * transaction, then raises a change notification.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Shared.Controls.WPF;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    public class SpeechAlertToneAdjustmentViewModel : PropertyChangedViewModel
    {
        /// <summary>
        /// Entries may be null, and every member skips null entries.
        /// </summary>
        List<IAdjustment> _adjustments;
        CompositeIndicatorViewModel _parentVM;
        IBinauralTransactionManager _transactionManager;

        public SpeechAlertToneAdjustmentViewModel(IBinauralTransactionManager transactionManager, List<IAdjustment> adjustments, CompositeIndicatorViewModel parentVM)
        {
            _transactionManager = transactionManager;
            _adjustments = adjustments;
            _parentVM = parentVM;
        }


        /// <summary>
        /// This does not check category selection, so the option can be available while it is
        /// disabled.
        /// </summary>
        public bool IsAvailable => _adjustments.Any(a => a != null);

        public bool IsEnabled => IsCategorySelected && _adjustments.Any( (a) => a != null && a.Enabled );

        public bool IsSelected
        {
            // Reads false whenever the category is not selected, even if some position is
            // non-zero.
            get => IsCategorySelected && _adjustments.Any(a => a != null && a.Position != 0);
            set
            {
                // The comparison uses the gated getter. With the category unselected, setting
                // false does nothing, while setting true still writes positions.
                if ( IsSelected != value )
                {
                    // All position writes happen within one transaction, which is disposed when
                    // the block ends.
                    using ( _transactionManager.CreateBinauralFittingDataTransaction(UITranslator.GetString(InspireStringKeys.StimulusIndicatorSpeechAlertTone__TransactionText)) )
                    {
                        foreach (IAdjustment adjustment in _adjustments)
                        {
                            // Null and disabled adjustments keep their current position.
                            if (adjustment != null && adjustment.Enabled)
                            {
                                adjustment.Position = value ? 1 : 0;
                            }
                        }
                    }
                }
                // This is raised even when nothing was written.
                RaisePropertyChanged(() => IsSelected);
            }
        }

        /// <summary>
        /// checks the nullables to see if they are selected if it is indeterminate, determinate if there is something, and default false if null and not available.
        /// </summary>
        private bool IsCategorySelected
        {
            get
            {
                // The null-conditional chain yields null when the parent or its state is missing.
                var leftAdj = _parentVM?.EnabledAdjustmentWithIndeterminateState?.LeftAdjustment;
                var rightAdj = _parentVM?.EnabledAdjustmentWithIndeterminateState?.RightAdjustment;
                // The left side is checked first. A null IsSelected counts as selected. If left is
                // false, the right side decides: right null gives true, right false gives false.
                if (leftAdj != null && (leftAdj.IsSelected ?? true))
                {
                    return true;
                }
                else if(rightAdj != null)
                {
                    return rightAdj.IsSelected ?? true;
                }
                // Neither side has an adjustment.
                return false;
            }
        }
    }
}
