/*
 * Builds IMessageUI objects from plain text, caption, button and icon values. Each call converts
 * the framework enums to WinForms buttons and custom icons, creates a SimpleCustomWpfMessageBox,
 * and wraps it in a private adapter that forwards the IMessageUI members.
 */
using System;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Provides a custom message UI element using simple paramters.
    /// </summary>
    public class SimpleCustomMessageProvider : IMessageUIProvider
    {
        /// <summary>
        /// Both conversions run before the box is created, so an unsupported button or icon value
        /// throws ArgumentException and no message box is built. With only text given, the call
        /// yields an OK box with the Attention icon.
        /// </summary>
        public IMessageUI GetUIObject(string text, string caption = "", MessageButtons buttons = MessageButtons.OK, MessageIcon icon = MessageIcon.None)
        {
            MessageBoxButtons mbButtons = ToMessageBoxButtons(buttons);
            CustomMessageBoxIcon mbIcon = ToCustomMessageBoxIcon(icon);

            return new CustomMessageBoxAdapter(
                new SimpleCustomWpfMessageBox(text, caption, mbButtons, mbIcon));
        }

        /// <summary>
        /// The icon names do not line up one-to-one. Exclamation maps to Inform, Warning to
        /// NotAllowed and None to Attention. Any other value throws.
        /// </summary>
        private static CustomMessageBoxIcon ToCustomMessageBoxIcon(Framework.Communications.MessageIcon icon)
        {
            switch (icon)
            {
                case Framework.Communications.MessageIcon.Error:
                    return CustomMessageBoxIcon.Error;
                case Framework.Communications.MessageIcon.Exclamation:
                    return CustomMessageBoxIcon.Inform;
                case Framework.Communications.MessageIcon.Warning:
                    return CustomMessageBoxIcon.NotAllowed;
                case Framework.Communications.MessageIcon.None:
                    return CustomMessageBoxIcon.Attention;
                default:
                    throw new ArgumentException("Unable to convert to CustomMessageBoxIcon: " + icon);
            }
        }

        /// <summary>
        /// Only OK and YesNo are supported; any other button set throws ArgumentException naming
        /// the value.
        /// </summary>
        private static MessageBoxButtons ToMessageBoxButtons(Framework.Communications.MessageButtons buttons)
        {
            switch (buttons)
            {
                case Framework.Communications.MessageButtons.OK:
                    return MessageBoxButtons.OK;
                case Framework.Communications.MessageButtons.YesNo:
                    return MessageBoxButtons.YesNo;
                default:
                    throw new ArgumentException("Unable to convert to MessageBoxButtons: " + buttons);
            }
        }

        /// <summary>
        /// Adapts SimpleCustomWpfMessageBox to the IMessageUI interface
        /// </summary>
        private class CustomMessageBoxAdapter : IMessageUI
        {
            private readonly SimpleCustomWpfMessageBox _messageBox;

            /// <summary>
            /// Rejects null so every forwarded call has a box to act on.
            /// </summary>
            public CustomMessageBoxAdapter(SimpleCustomWpfMessageBox messageBox)
            {
                if (messageBox == null)
                {
                    throw new ArgumentNullException("messageBox");
                }

                _messageBox = messageBox;
            }
            /// <summary>
            /// Returns whatever string the wrapped box's Show returns, unchanged.
            /// </summary>
            public string Show()
            {
                return _messageBox.Show();
            }

            public void Close()
            {
                _messageBox.Close();
            }

            public void ForceClose()
            {
                _messageBox.ForceClose();
            }

            /// <summary>
            /// Write-only; the new text is set straight on the wrapped box.
            /// </summary>
            public string Text
            {
                set { _messageBox.Text = value; }
            }
        }
    }
}
