using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// TextBlock that UI automation sees as a control element even inside a template, where a
    /// plain TextBlock is hidden from the control view; its automation name is its text.
    /// </summary>
    public class AutomationTextBlock : TextBlock
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new AutomationTextBlockAutomationPeer(this);
        }

        private sealed class AutomationTextBlockAutomationPeer : TextBlockAutomationPeer
        {
            public AutomationTextBlockAutomationPeer(TextBlock owner) : base(owner)
            {
            }

            protected override bool IsControlElementCore()
            {
                return true;
            }

            protected override string GetNameCore()
            {
                return ((TextBlock)Owner).Text;
            }
        }
    }
}
