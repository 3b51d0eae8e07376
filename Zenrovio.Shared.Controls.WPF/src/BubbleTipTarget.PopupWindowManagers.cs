using System.Collections.Generic;

namespace Zenrovio.Shared.Controls.WPF
{
    public partial class BubbleTipTarget
    {
        /// <summary>
        /// Bubbles that are open, the most recently shown on top (nested bubbles close top-down).
        /// </summary>
        private static readonly Stack<IPopupWindowManager> PopupWindowManagers = new Stack<IPopupWindowManager>();
    }
}
