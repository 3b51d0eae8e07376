/*
 * A Grid whose UI Automation peer, which WPF requests through OnCreateAutomationPeer, is a
 * GenericAutomationPeer wrapping this grid.
 */
using System.Windows.Controls;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public class AutomationGrid : Grid
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new GenericAutomationPeer(this);
        }
    }
}
