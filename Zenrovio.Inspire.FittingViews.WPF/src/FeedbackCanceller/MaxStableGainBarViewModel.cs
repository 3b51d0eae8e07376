/*
 * Turns one max stable gain bar into chart geometry. Each bar is 0.85 units wide and centred on
 * its index, and it extends vertically between zero and the bar's value. The geometry setters
 * raise change notifications.
 */
using System;
using System.Linq.Expressions;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.FittingViews.WPF.FeedbackCanceller
{
    public class MaxStableGainBarViewModel : Zenrovio.Shared.Controls.WPF.PropertyChangedViewModel
    {
        private double _x;
        private double _y;
        private double _width;
        private double _height;

        public MaxStableGainBarViewModel(MaxStableGainBar maxStableGainBar)
        {
            Side = maxStableGainBar.Side;
            HasData = maxStableGainBar.HasData;
            Frequency = maxStableGainBar.Frequency;
            // Leaves 15% of each unit slot as a gap. For example, index 3 gives X = 2.575 and a
            // width of 0.85, so the bar spans 2.575 to 3.425.
            const double barPercentOfSpace = 0.85;
            _x = maxStableGainBar.Index - barPercentOfSpace/2;
            _width = barPercentOfSpace;
            double value = maxStableGainBar.Value;
            // Y is the top edge and Height is the magnitude, so the bar runs from Y - Height up to
            // Y. A value of 10 gives Y 10 and height 10. A value of -6 gives Y 0 and height 6,
            // spanning -6 to 0.
            if (value < 0)
            {
                _y = 0;
            }
            else
            {
                _y = value;
            }
            _height = Math.Abs(value);
        }

        public Side Side { get; private set; }

        public bool HasData { get; private set; }

        public double Frequency { get; private set; }

        public double X
        {
            get { return _x; }
            set
            {
                _x = value;
                RaisePropertyChanged(() => X);
            }
        }

        public double Y
        {
            get { return _y; }
            set
            {
                _y = value;
                RaisePropertyChanged(() => Y);
            }
        }

        public double Width
        {
            get { return _width; }
            set
            {
                _width = value;
                RaisePropertyChanged(() => Width);
            }
        }

        public double Height
        {
            get { return _height; }
            set
            {
                _height = value;
                RaisePropertyChanged(() => Height);
            }
        }
    }
}
