/*
 * Raises ViewChanged with plain EventArgs when the view changes.
 */
using System;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    public interface IViewChanged
    {
        event EventHandler<EventArgs> ViewChanged;
    }
}
