/*
 * Reports whether the RMS value is shown, with a change event.
 */
using System;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    public interface IShowingRMSValue
    {
        bool ShowingRMSValue { get; }
        event EventHandler ShowingRMSValueChanged;
    }
}
