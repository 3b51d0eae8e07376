/*
 * One warning for display: header, content and severity, per-side messages as Side and text pairs,
 * and navigation entries that each pair an ICommand with a string and a bool.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin
{
    public interface IWarning
    {
        string Header { get; }
        string Content { get; }

        WarningSeverity Severity { get; }

        IEnumerable<Tuple<Side, string>> SideSpecificWarnings { get; }

        IEnumerable<Tuple<ICommand, string, bool>> Navigations { get; }
    }
}
