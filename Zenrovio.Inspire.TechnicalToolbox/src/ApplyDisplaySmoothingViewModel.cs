/*
 * Exposes the UseDisplaySmoothing flag of the fitting model's left and right instruments as the
 * two sides of a binaural checkbox. A side counts as supported only when that side has an
 * instrument, and each side's state reads and writes the flag directly. A change to both sides at
 * once runs inside one binaural event transaction.
 */
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    public class ApplyDisplaySmoothingViewModel : BinauralCheckBoxViewModel
    {
        public ApplyDisplaySmoothingViewModel(FittingModel fittingModel)
        {
            Name = "Use Display Smoothing";
            _FittingModel = fittingModel;
            IsLeftSupported = _FittingModel.LeftFittingInstrument.Instrument != null;
            IsRightSupported= _FittingModel.RightFittingInstrument.Instrument != null;
        }

        protected override bool LeftState
        {
            get
            {
                return _FittingModel.LeftFittingInstrument.UseDisplaySmoothing;
            }
            set
            {
                _FittingModel.LeftFittingInstrument.UseDisplaySmoothing = value;
                // A null property name tells listeners that every property may have changed, so
                // IsLeftVisible and IsBinauralVisible are read again together.
                OnPropertyChanged(null);
            }
        }

        protected override bool RightState
        {
            get
            {
                return _FittingModel.RightFittingInstrument.UseDisplaySmoothing;
            }
            set
            {
                _FittingModel.RightFittingInstrument.UseDisplaySmoothing = value;
                OnPropertyChanged(null);
            }
        }

        protected override void SetBinauralState(bool value)
        {
            // Both sides' writes from the base method happen while this transaction is open, and
            // disposing it ends the grouping after the right side and then the left side are set.
            using (var transaction = _FittingModel.FittingDataManager.CreateBinauralEventTransaction(string.Empty))
            {
                base.SetBinauralState(value);
            }
        }

        private FittingModel _FittingModel;
    }
}
