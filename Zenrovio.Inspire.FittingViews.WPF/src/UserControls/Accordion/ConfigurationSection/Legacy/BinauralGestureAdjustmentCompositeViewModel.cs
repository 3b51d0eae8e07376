/*
 * Wraps a left and right pair of gestures and exposes each side on its own, plus one combined
 * flag. The pair is stored as given and read again on each property access.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    public class BinauralGestureAdjustmentCompositeViewModel
    {

        private readonly GenericPair<IGesture> _gestures;

        public IGesture LeftGesture
        {
            get { return _gestures.GetValue(Side.Left); }
        }

        public IGesture RightGesture
        {
            get { return _gestures.GetValue(Side.Right); }
        }

        public bool HasGesture
        {
            get
            {
                // True when either ear reports a gesture; both LeftGesture and RightGesture must
                // be non-null, since each is read without a check.
                return LeftGesture.HasGesture ||
                       RightGesture.HasGesture;
            }
        }

        public BinauralGestureAdjustmentCompositeViewModel( GenericPair<IGesture> gestures )
        {
            _gestures = gestures;
            
        }

    }
}
