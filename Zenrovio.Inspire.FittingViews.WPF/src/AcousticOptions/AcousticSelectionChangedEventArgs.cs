/*
 * Event data carrying two public fields, the option that changed and a selection element, both
 * assigned by the constructor, which takes the option first.
 */
using System;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticOptions
{
    public class AcousticSelectionChangedEventArgs : EventArgs
    {
        public AcousticOptionsElement Selection;
        public DisplayedAcousticOption OptionChanged;

        public AcousticSelectionChangedEventArgs(DisplayedAcousticOption optionChanged, AcousticOptionsElement Selection)
        {
            this.Selection = Selection;
            this.OptionChanged = optionChanged;
        }

    }
}
