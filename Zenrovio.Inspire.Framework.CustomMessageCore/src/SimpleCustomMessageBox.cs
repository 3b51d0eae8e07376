/*
 * Offers static Show calls that display a CustomMessageBox and return the result string of the
 * button pressed. Every call reuses one lazily created instance held in a static field. Before
 * showing it with the given owner, each call sets its text, caption, icon or custom image, and
 * buttons. Overloads without an owner pass null, and those without buttons use OK with no icon.
 * The private constructor keeps the class from being instantiated.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Framework.CustomMessageCore
{
    // NOTE:  This class is now obsolete as of the Istanbul release, SimpleCustomWpfMessageBox should replace it.
    public class SimpleCustomMessageBox
    {
        /// <summary>
        /// Shared by every Show call and created on first use through the SimpleMessageBox
        /// property.
        /// </summary>
        private static CustomMessageBox _SimpleMessageBox;

        private SimpleCustomMessageBox()
        {
        }

        private static CustomMessageBox SimpleMessageBox
        {
            get
            {
                // Created with an empty string only on the first access, so all later calls get
                // the same box.
                if (_SimpleMessageBox == null)
                {
                    _SimpleMessageBox = new CustomMessageBox(string.Empty);
                    _SimpleMessageBox.Name = "SimpleMessageBox";
                }

                return _SimpleMessageBox;
            }
        }

        [Obsolete("This method is Obsolete in Istanbul and should be removed in Jackson.  Use SimpleCustomWpfMessageBox.Show instead.")]
        public static string Show(string message, string caption)
        {
            return Show(null, message, caption, MessageBoxButtons.OK, CustomMessageBoxIcon.None);
        }

        [Obsolete("This method is Obsolete in Istanbul and should be removed in Jackson.  Use SimpleCustomWpfMessageBox.Show instead.")]
        public static string Show(IWin32Window owner, string message, string caption)
        {
            return Show(owner, message, caption, MessageBoxButtons.OK, CustomMessageBoxIcon.None);
        }

        [Obsolete("This method is Obsolete in Istanbul and should be removed in Jackson.  Use SimpleCustomWpfMessageBox.Show instead.")]
        public static string Show(string message, string caption, MessageBoxButtons buttons, CustomMessageBoxIcon icon)
        {
            return Show(null, message, caption, buttons, icon);
        }
        
        [Obsolete("This method is Obsolete in Istanbul and should be removed in Jackson.  Use SimpleCustomWpfMessageBox.Show instead.")]
        public static string Show(string message, string caption, MessageBoxButtons buttons, Image customImage)
        {
            return Show(null, message, caption, buttons, customImage);
        }

        [Obsolete("This method is Obsolete in Istanbul and should be removed in Jackson.  Use SimpleCustomWpfMessageBox.Show instead.")]
        public static string Show(IWin32Window owner, string message, string caption, MessageBoxButtons buttons, CustomMessageBoxIcon icon)
        {
            SimpleMessageBox.Text = message;
            SimpleMessageBox.Caption = caption;
            SimpleMessageBox.Icon = icon;
            // The buttons are applied right before Show, once text, caption and icon are in place,
            // so the box is fully configured when it opens.
            SimpleMessageBox.AddButtons(buttons, true);
            return SimpleMessageBox.Show(owner);
        }

        [Obsolete("This method is Obsolete in Istanbul and should be removed in Jackson.  Use SimpleCustomWpfMessageBox.Show instead.")]
        public static string Show(IWin32Window owner, string message, string caption, MessageBoxButtons buttons, Image customImage)
        {
            SimpleMessageBox.Text = message;
            SimpleMessageBox.Caption = caption;
            // Follows the same steps as the icon overload, except that the image is set through
            // CustomImage instead of Icon.
            SimpleMessageBox.CustomImage = customImage;
            SimpleMessageBox.AddButtons(buttons, true);
            return SimpleMessageBox.Show(owner);
        }
    }
}
