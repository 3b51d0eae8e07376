using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    /// <summary>
    /// The base class for the sound manager details ViewModels.
    /// </summary>
    public abstract class SoundManagerDetailsViewModelBase : AcousticAnalyzerDetailsViewModelBase
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context">The aggregation of various objects shared in the Fitting ViewModels.</param>
        /// <param name="rtm">The real time manager, if any.</param>
        /// <param name="wtsp">The winning translated synonym provider.</param>
        public SoundManagerDetailsViewModelBase(IFittingViewModelContext context, RealTimeManager rtm, IWinningTranslatedSynonymProvider wtsp)
            : base(context, rtm, wtsp)
        {
        }

        /// <summary>
        /// Refreshes the list of comfort sound class (enhancement) ViewModels.
        /// </summary>
        protected override void RefreshComfortSoundClasses()
        {            
            // The old collection is cleared in place before it is replaced, so anything still
            // holding the old list also sees it empty.
            if (_comfortSoundClasses != null)
            {
                _comfortSoundClasses.Clear();
            }
   
            SoundClassList soundClasses = new SoundClassList();

            if (SoundClasses != null)
            {
                foreach (SoundClassViewModel vm in SoundClasses)
                {
                    // Only these four class types are shown as sound enhancements, and every other
                    // class type is skipped. Adding a new enhancement class needs a case here.
                    switch (vm.ClassType)
                    {
                        case AdjustmentClassType.BinauralNoiseReduction: // The BNR comfort class has a special ViewModel.
                        case AdjustmentClassType.SignalEnhancementV2:
                        case AdjustmentClassType.SignalEnhancementV4:
                        case AdjustmentClassType.TransientNoiseReduction:
                            soundClasses.Add(vm);
                            break;
                    }
                }
            }

            ComfortSoundClasses = soundClasses;
        }
    }
}
