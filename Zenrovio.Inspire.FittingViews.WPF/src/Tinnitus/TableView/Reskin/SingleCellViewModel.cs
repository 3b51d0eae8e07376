/*
 * View model for one table cell that holds a numeric value and mirrors selection state from its
 * CellSelectionInfo. The constructor subscribes to the info's SelectedChanged, and each
 * notification re-raises Selected and HoverSelectedOnly. Dispose removes that subscription.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin
{
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Shared.Controls.WPF;
    using System;
    using System.Globalization;

    public class SingleCellViewModel : PropertyChangedViewModel, IDisposable
    {
        private readonly int _frequency;
        private double _value;
        private readonly CellSelectionInfo _cellSelectionInfo;

        public int Frequency
        {
            get { return _frequency; }
        }

        public double Value
        {
            get
            {
                // The raw value is kept and rounded only when read, using the default to-even
                // rule. Example: 2.5 reads as 2 and 3.5 as 4.
                return Math.Round(_value, 0);
            }
            set
            {
                _value = value;
                // Raised on every assignment, which a group cell listening for "Value" uses to
                // recompute its average.
                RaisePropertyChanged(() => Value);
            }
        }

        public CellSelectionInfo CellSelectionInfo
        {
            get { return _cellSelectionInfo; }
        }
        public bool Selected
        {
            get { return _cellSelectionInfo.Selected; }
        }
        public bool HoverSelectedOnly
        {
            // True only for a hover without a hard selection.
            get { return _cellSelectionInfo.IsHoverSelectedOnly(); }
        }
        /// <summary>
        /// The argument is ignored, and both properties are re-read from the info.
        /// </summary>
        public void OnSelectedChanged(bool newValue)
        {
            RaisePropertyChanged(() => Selected);
            RaisePropertyChanged(() => HoverSelectedOnly);
        }
        public SingleCellViewModel(Side side, int freq, CellSelectionInfo cellSelectionInfo)
        {
            _frequency = freq;
            _cellSelectionInfo = cellSelectionInfo;
            _cellSelectionInfo.SelectedChanged += OnSelectedChanged;
            this.AutomationId = string.Format(CultureInfo.InvariantCulture, "TinnitusSingleCell_{0}_{1}", side, freq);
        }

        public string AutomationId { get; private set; }

        public void Dispose()
        {
            _cellSelectionInfo.SelectedChanged -= OnSelectedChanged;
        }
    }
}
