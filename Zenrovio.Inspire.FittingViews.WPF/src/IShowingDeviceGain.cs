/*
 * Reports whether device gain is shown, with a change event.
 */
using System;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    public interface IShowingDeviceGain
    {
        bool ShowingDeviceGain { get; }
        event EventHandler ShowingDeviceGainChanged;
    }
}
