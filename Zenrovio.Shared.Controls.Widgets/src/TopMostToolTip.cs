using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
    /// <summary>
    /// Tool tip whose window is raised above topmost windows each time it pops up, so it is not
    /// hidden behind a topmost form. It also passes a maximum width to the native tool tip, which
    /// makes long captions wrap.
    /// </summary>
    public class TopMostToolTip : ToolTip
    {
        private const int SWP_NOSIZE = 0x0001;
        private const int SWP_NOMOVE = 0x0002;
        private const int SWP_NOACTIVATE = 0x0010;
        private const int TTM_SETMAXTIPWIDTH = 0x0400 + 24;

        /// <summary>
        /// The native tool tip window is held by the base class and not exposed; it is read
        /// through its non-public Handle property. Where the runtime has no such property the
        /// window is left as the base class shows it.
        /// </summary>
        private static readonly PropertyInfo HandleProperty =
            typeof(ToolTip).GetProperty("Handle", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// -1 is the native default: no limit, so a caption stays on one line.
        /// </summary>
        private int maxToolTipWidth = -1;

        public TopMostToolTip()
        {
            this.Popup += new PopupEventHandler(this.TopMostToolTip_Popup);
        }

        public TopMostToolTip(IContainer container)
            : base(container)
        {
            this.Popup += new PopupEventHandler(this.TopMostToolTip_Popup);
        }

        public int MaxToolTipWidth
        {
            get
            {
                return this.maxToolTipWidth;
            }

            set
            {
                if (this.maxToolTipWidth != value)
                {
                    this.maxToolTipWidth = value;

                    IntPtr handle = this.ToolTipHandle;
                    if (handle != IntPtr.Zero)
                    {
                        NativeMethods.SendMessage(handle, TTM_SETMAXTIPWIDTH, 0, value);
                    }
                }
            }
        }

        private IntPtr ToolTipHandle
        {
            get
            {
                if (HandleProperty == null)
                {
                    return IntPtr.Zero;
                }

                return (IntPtr)HandleProperty.GetValue(this, null);
            }
        }

        /// <summary>
        /// The window may be created after MaxToolTipWidth was set, so the width is passed again
        /// before every showing, together with the topmost placement.
        /// </summary>
        private void TopMostToolTip_Popup(object sender, PopupEventArgs e)
        {
            IntPtr handle = this.ToolTipHandle;
            if (handle == IntPtr.Zero)
            {
                return;
            }

            NativeMethods.SendMessage(handle, TTM_SETMAXTIPWIDTH, 0, this.maxToolTipWidth);
            NativeMethods.SetWindowPos(handle, NativeMethods.HWND_TOPMOST, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | SWP_NOACTIVATE);
        }
    }
}
