/*
 * Tracks the hearing aid test mode of each ear separately and answers queries for a left, right or
 * binaural view. Setting writes only to the ears that the given side includes. Removing resets an
 * ear to Default only when that ear holds the named mode. GetMode combines both ears into one
 * value for a binaural view.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.HearingAidTest
{
    public class BinauralHearingAidTestMode
    {
        private Side _supportedSide;
        private HearingAidTestMode _leftMode;
        private HearingAidTestMode _rightMode;

        public BinauralHearingAidTestMode(HearingAidTestMode initialMode, Side supportedSide)
        {
            _leftMode = initialMode;
            _rightMode = initialMode;
            _supportedSide = supportedSide;
        }

        /// <summary>
        /// Writes mode to every ear that currentSide includes.
        /// </summary>
        public void SetMode(Side currentSide, HearingAidTestMode mode)
        {
            if (currentSide.IsSideIncluded(Side.Left)) 
            { 
                _leftMode = mode;
            }
            if (currentSide.IsSideIncluded(Side.Right))
            {
                _rightMode = mode;
            }
        }

        /// <summary>
        /// Resets an included ear to Default only if it currently holds mode. An ear in another
        /// mode is left alone, so turning off FullOnGain never clears UserGain.
        /// </summary>
        public void RemoveMode(Side currentSide, HearingAidTestMode mode)
        {
            if (currentSide.IsSideIncluded(Side.Left) && _leftMode == mode)
            {
                _leftMode = HearingAidTestMode.Default;
            }
            if (currentSide.IsSideIncluded(Side.Right) && _rightMode == mode)
            {
                _rightMode = HearingAidTestMode.Default;
            }
        }

        public HearingAidTestMode GetMode(Side currentSide)
        {
            if (currentSide == Side.Left)
            {
                return _leftMode;
            }
            if (currentSide == Side.Right)
            {
                return _rightMode;
            }
            // In a binaural view, equal ears give their shared mode, and a Default ear defers to
            // the other ear: left FullOnGain with right Default gives FullOnGain. Two different
            // non-Default modes give Mixed.
            if (currentSide == Side.Binaural)
            {
                if (_leftMode == _rightMode)
                {
                    return _leftMode;
                }
                if (_leftMode == HearingAidTestMode.Default)
                {
                    return _rightMode;
                }
                if (_rightMode == HearingAidTestMode.Default)
                {
                    return _leftMode;
                }
                return HearingAidTestMode.Mixed;
            }
            // Any other side value yields Unknown.
            return HearingAidTestMode.Unknown;
        }

        /// <summary>
        /// True only in a binaural view, for a single indicator side whose ear holds mode, while
        /// the two ears differ. For example, left UserGain with right FullOnGain shows the left
        /// UserGain indicator.
        /// </summary>
        public bool ShowSideIndicator(Side currentSide, Side indicatorSide, HearingAidTestMode mode)
        {
            if (currentSide != Side.Binaural || !indicatorSide.IsSingleSide())
            {
                return false;
            }
            if ((indicatorSide == Side.Left && _leftMode != mode) ||
                (indicatorSide == Side.Right && _rightMode != mode))
            {
                return false;
            }
            return _leftMode != _rightMode;
        }

        /// <summary>
        /// True when any ear that currentSide includes holds mode.
        /// </summary>
        public bool ContainsMode(HearingAidTestMode mode, Side currentSide)
        {
            return (currentSide.IsSideIncluded(Side.Left) && _leftMode == mode) || 
                   (currentSide.IsSideIncluded(Side.Right) && _rightMode == mode);
        }
    }
}
