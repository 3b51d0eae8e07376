/*
 * Holds one editable table cell, identified by a curve input level and a frequency that never
 * change, plus a value and an in-range flag. Each setter raises the shared ValueChanged event only
 * when its stored state really changes, so listeners cannot tell which one changed and must reread
 * both.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System;

namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView
{
    public class SingleCellModel : IFrequencyAndValue
    {
        private readonly CurveInputLevel curveInputLevel;
        private readonly int frequency;
        private double value;
        private bool _inOclPlusRange;

        public event EventHandler ValueChanged;

        public SingleCellModel(CurveInputLevel curveInputLevel, int frequency)
        {
            this.curveInputLevel = curveInputLevel;
            this.frequency = frequency;
        }

        public CurveInputLevel CurveInputLevel
        {
            get { return curveInputLevel; }
        }

        public int Frequency
        {
            get { return frequency; }
        }

        public double Value
        {
            get
            {
                return value;
            }
            set
            {
                // Equals treats two NaN values as equal, so setting NaN again raises no event,
                // while any exact difference, even 1.0 against 1.0000001, does.
                if (this.value.Equals(value))
                {
                    return;
                }
                this.value = value;
                OnValueChanged();
            }
        }

        public bool InOclPlusRange
        {
            get
            {
                return _inOclPlusRange;
            }
            set
            {
                bool isChanged = _inOclPlusRange != value;
                _inOclPlusRange = value;
                if (isChanged)
                {
                    OnValueChanged();
                }
            }
        }

        private void OnValueChanged()
        {
            // Copying the delegate first means an unsubscribe between the null check and the call
            // cannot cause a null invocation.
            var handler = ValueChanged;
            if (handler != null)
            {
                handler(this, new EventArgs());
            }
        }
    }
}
