/*
 * Sets the vertical range of a max stable gain chart from the right and left data providers. The
 * constructor subscribes to both providers' change events and works out the range straight away.
 * Every curve change repeats the calculation. The top of the range is the highest value shown
 * across both sides, never below 60 and capped at 90, and the bottom is always 80 below the top.
 * AutoCenterChanged fires only when the top value changes. Dispose raises Disposing and then
 * detaches from the providers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Framework;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public class MaxStableGainAutoCenter : IDisposable
    {
        private WeakMulticastDelegate<EventHandler> _AutoCenterChanged;
        private WeakMulticastDelegate<EventHandler> _Disposing;

        public const int MAXIMUM_Y_AXIS_MSG = 90;
        public const int MINIMUM_Y_AXIS_MSG = -20;
        public const int Y_GRID_SPAN_MSG = 80;
        /// <summary>
        /// Both the lowest possible top value and the starting top. With the starting bottom of
        /// -20, the first range already spans 80.
        /// </summary>
        private const int DEFAULT_MAXIMUM_Y_AXIS_MSG = 60;

        private MaxStableGainDataProvider _RightMaxStableGainDataProvider;
        private MaxStableGainDataProvider _LeftMaxStableGainDataProvider;
        
        private int _YAxisMax = DEFAULT_MAXIMUM_Y_AXIS_MSG;
        private int _YAxisMin = MINIMUM_Y_AXIS_MSG;

        public MaxStableGainAutoCenter(MaxStableGainDataProvider rightMSGDataProvider, MaxStableGainDataProvider leftMSGDataProvider)
        {
            _RightMaxStableGainDataProvider = rightMSGDataProvider;
            _LeftMaxStableGainDataProvider = leftMSGDataProvider;

            _LeftMaxStableGainDataProvider.MaxStableGainCurvesChanged += new EventHandler(MaxStableGainDataProvider_MaxStableGainCurvesChanged);
            _RightMaxStableGainDataProvider.MaxStableGainCurvesChanged += new EventHandler(MaxStableGainDataProvider_MaxStableGainCurvesChanged);
            _LeftMaxStableGainDataProvider.FOGCurveChanged += new EventHandler(MaxStableGainDataProvider_FOGCurveChanged);
            _RightMaxStableGainDataProvider.FOGCurveChanged += new EventHandler(MaxStableGainDataProvider_FOGCurveChanged);

            // Runs before any subscriber can attach, so a change found here sets the fields but
            // reaches no handler.
            PerformAutoCenter();
        }

        [WeakEvent("_AutoCenterChanged")]
        public event EventHandler AutoCenterChanged
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _AutoCenterChanged, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _AutoCenterChanged, value); }
        }

        public void Dispose()
        {
            if (_Disposing != null)
            {
                _Disposing.Invoke(null, EventArgs.Empty);
            }

            // A new delegate with the same target and method compares equal to the one added in
            // the constructor, so this removes that subscription.
            _LeftMaxStableGainDataProvider.MaxStableGainCurvesChanged -= new EventHandler(MaxStableGainDataProvider_MaxStableGainCurvesChanged);
            _RightMaxStableGainDataProvider.MaxStableGainCurvesChanged -= new EventHandler(MaxStableGainDataProvider_MaxStableGainCurvesChanged);
            _LeftMaxStableGainDataProvider.FOGCurveChanged -= new EventHandler(MaxStableGainDataProvider_FOGCurveChanged);
            _RightMaxStableGainDataProvider.FOGCurveChanged -= new EventHandler(MaxStableGainDataProvider_FOGCurveChanged);
        }

        [WeakEvent("_Disposing")]
        public event EventHandler Disposing
        {
            add { WeakMulticastDelegate<EventHandler>.Add(ref _Disposing, value); }
            remove { WeakMulticastDelegate<EventHandler>.Remove(ref _Disposing, value); }
        }

        /// <summary>
        /// The setters store the value as given: setting the top does not move the bottom. The next
        /// calculation compares its result against whatever top was stored last.
        /// </summary>
        public int YAxixMax
        {
            get { return _YAxisMax; }
            set { _YAxisMax = value; }
        }

        public int YAxisMin
        {
            get { return _YAxisMin; }
            set { _YAxisMin = value; }
        }

        /// <summary>
        /// Example: right-side curves peak at 72.3 and the left side is lower. max(60, 72.3) =
        /// 72.3, rounded up to 73, which is under 90, so the top is 73 and the bottom is 73 - 80 =
        /// -7. A peak of 95 is capped to a top of 90 and a bottom of 10. Peaks under 60 give 60 and
        /// -20.
        /// </summary>
        private void PerformAutoCenter()
        {
            double maximumVisibleValue = DEFAULT_MAXIMUM_Y_AXIS_MSG;

            maximumVisibleValue = Math.Max(maximumVisibleValue, GetSingleSideMaxY(_RightMaxStableGainDataProvider));
            maximumVisibleValue = Math.Max(maximumVisibleValue, GetSingleSideMaxY(_LeftMaxStableGainDataProvider));

            int yMaxValue = Convert.ToInt32(Math.Ceiling(maximumVisibleValue));

            yMaxValue = Math.Min(yMaxValue, MAXIMUM_Y_AXIS_MSG);

            // When the result equals the stored top, neither field changes and no event fires.
            if (yMaxValue != _YAxisMax)
            {
                _YAxisMax = yMaxValue;
                _YAxisMin = _YAxisMax - Y_GRID_SPAN_MSG;

                // Inform subscribers that new values are available
                if (_AutoCenterChanged != null)
                {
                    _AutoCenterChanged.Invoke(this, EventArgs.Empty);
                }
            }
        }

        private double GetSingleSideMaxY(MaxStableGainDataProvider maxStableGainDataProvider)
        {
            double singleSideMaxY = Double.MinValue;

            singleSideMaxY = Math.Max(singleSideMaxY, GetCurveMaxY(maxStableGainDataProvider.GetFOGCurve(Coupler.HA1)));
            // The margin of error is added to the directional and omni curves but not to the FOG
            // curve. A missing curve gives Double.MinValue, which stays far below the default of
            // 60 and so has no effect.
            singleSideMaxY = Math.Max(singleSideMaxY, GetCurveMaxY(maxStableGainDataProvider.GetDirectionalOnCurve(Coupler.HA1)) + maxStableGainDataProvider.MaxStableGainMarginOfError);
            singleSideMaxY = Math.Max(singleSideMaxY, GetCurveMaxY(maxStableGainDataProvider.GetOmniOnCurve(Coupler.HA1)) + maxStableGainDataProvider.MaxStableGainMarginOfError);

            return singleSideMaxY;
        }

        private double GetCurveMaxY(Curve curve)
        {
            double singleCurveMaxY = Double.MinValue;

            if (curve != null)
            {
                singleCurveMaxY = Math.Max(singleCurveMaxY, curve.GetMaxValue());
            }

            return singleCurveMaxY;
        }
        
        private void MaxStableGainDataProvider_FOGCurveChanged(object sender, EventArgs e)
        {
            PerformAutoCenter();
        }

        private void MaxStableGainDataProvider_MaxStableGainCurvesChanged(object sender, EventArgs e)
        {
            PerformAutoCenter();
        }
    }
}
