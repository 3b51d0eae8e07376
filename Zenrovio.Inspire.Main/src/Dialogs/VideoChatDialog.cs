/*
 * CustomWindow implementing IWindowOperations so callers can show it modelessly without keeping it
 * on top, or close it.
 */
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main.Dialogs
{
    public class VideoChatDialog : CustomWindow, IWindowOperations
    {
        #region Public Methods
        public void ShowNonModal()
        {
            IsModal = false;
            Topmost = false;
            Show();
        }

        public void PerformClose()
        {
            Close();
        }
        #endregion
    }
}
