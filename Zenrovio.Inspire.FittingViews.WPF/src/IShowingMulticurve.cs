/*
 * Reports whether multicurve is shown, with a change event.
 */
using System;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    public interface IShowingMulticurve
    {
        bool ShowingMultiCurve { get; }
        event EventHandler ShowingMultiCurveChanged;
    }
}
