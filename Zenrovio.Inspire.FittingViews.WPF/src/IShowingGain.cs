/*
 * Reports whether gain is shown, with a change event.
 */
using System;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    public interface IShowingGain
    {
        bool ShowingGain { get; }
        event EventHandler ShowingGainChanged;
    }
}
