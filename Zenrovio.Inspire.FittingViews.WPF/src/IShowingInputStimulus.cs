/*
 * Reports whether input stimulus is shown, with a change event.
 */
using System;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    public interface IShowingInputStimulus
    {
        bool ShowingInputStimulus { get; }
        event EventHandler ShowingInputStimulusChanged;
    }
}
