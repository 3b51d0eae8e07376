/*
 * Holds the max stable gain bars shown for one side in a binaural fitting view. The bar collection
 * is supplied from outside, and assigning it raises a change notification so that a replacement
 * collection reaches bound views.
 */
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Shared = Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.FeedbackCanceller
{
    public class MaxStableGainBarsViewModel : BinauralFittingViewModel
    {
        /// <summary>
        /// Stays null until Bars is assigned.
        /// </summary>
        private ObservableCollection<MaxStableGainBarViewModel> _bars;

        public MaxStableGainBarsViewModel(IFittingViewModelContext context,
                                          ICurrentMemoryIndexProvider currentMemoryIndexProvider,
                                          Side side)
            : base(context)
        {
            Side = side;
        }

        public Side Side { get; private set; }

        public ObservableCollection<MaxStableGainBarViewModel> Bars
        {
            get { return _bars; }
            set
            {
                _bars = value;
                RaisePropertyChanged(() => Bars);
            }
        }
    }
}
