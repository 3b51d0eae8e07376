/*
 * Holds the display state of one bar in the tinnitus graph: its lower frequency, its frequency
 * width, its stimulus level (also exposed as the bar height) and the selected, hovered and visible
 * flags. Every setter stores the value and raises a change notification by property expression, so
 * bound views redraw when the owning view model writes these properties as band settings change.
 */
using System;
using System.Linq.Expressions;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    public class TinnitusBar : PropertyChangedViewModel
    {
        private double _freqMin;
        private double _width;
        private double _stimulusLevel;
        private bool _selected;
        private bool _hovered;
        private bool _isVisible;

        public TinnitusBar(double freqMin, double width, double stimulusLevel, bool isVisible)
        {
            this._freqMin = freqMin;
            this._width = width;
            // The level is rounded to whole units here and in the setter, so 12.4 becomes 12;
            // Math.Round with no mode rounds halves to even, so 12.5 gives 12 and 13.5 gives 14.
            this._stimulusLevel = Math.Round(stimulusLevel,0);
            this._isVisible = isVisible;
        }

        public double FreqMin
        {
            get
            {
                return _freqMin;
            }
            set
            {
                _freqMin = value;
                RaisePropertyChanged(() => FreqMin);
            }
        }

        public double Width
        {
            get
            {
                return _width;
            }
            set
            {
                _width = value;
                RaisePropertyChanged(() => Width);
            }
        }

        public double StimulusLevel
        {
            get
            {
                return _stimulusLevel;
            }
            set
            {
                _stimulusLevel = Math.Round(value, 0);
                RaisePropertyChanged(() => StimulusLevel);
                    // Height returns the same stored level, so it must be notified too or bindings
                    // to Height would keep showing the old value.
                    RaisePropertyChanged(() => Height);
            }
        }

        public double Height
        {
            get
            {
                return _stimulusLevel;
            }
        }

        public bool Selected
        {
            get
            {
                return _selected;
            }
            set
            {
                _selected = value;
                RaisePropertyChanged(() => Selected);
            }
        }

        public bool Hovered
        {
            get
            {
                return _hovered;
            }
            set
            {
                _hovered = value;
                RaisePropertyChanged(() => Hovered);
            }
        }

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                RaisePropertyChanged(() => IsVisible);
            }
        }
    }
}
