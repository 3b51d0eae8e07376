/*
 * Supplies fitting warnings on request and announces changes through WarningsChanged.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin
{
    public interface IWarningProvider
    {
        IEnumerable<IWarning> GetFittingWarnings();

        event EventHandler WarningsChanged;
    }
}
