/*
 * Exposes the window that hosts a popup, plus a settable flag for whether that popup is open.
 */
namespace Zenrovio.Shared.Controls.WPF
{
    using System.Windows;
    using System.Windows.Automation.Peers;
    using System.Windows.Controls;
    using System.Windows.Interop;
    using System.Windows.Markup;

    public interface IPopupWindowManager
    {
        Window PopupWindow { get; }

        bool IsPopupOpen { get; set; }

    }
}
