using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenrovio.nFusionUpdater.Common
{
    /// <summary>
    /// Asks the user for the user name and password of a proxy host.
    /// </summary>
    public class CredentialsForm : Form
    {
        private readonly TextBox userNameBox = new TextBox();
        private readonly TextBox passwordBox = new TextBox { UseSystemPasswordChar = true };

        public CredentialsForm(string hostName, bool showPasswordError)
        {
            Text = hostName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            // The dialog grows by 25 pixels when the error line is shown, the same amount that top
            // is moved down below.
            ClientSize = new Size(320, showPasswordError ? 150 : 125);

            // Every row is placed relative to top, so the optional error line shifts all controls
            // down together.
            var top = 10;
            if (showPasswordError)
            {
                Controls.Add(new Label { Text = "The user name or password is incorrect.", ForeColor = Color.Red, Location = new Point(10, top), AutoSize = true });
                top += 25;
            }
            Controls.Add(new Label { Text = "User name:", Location = new Point(10, top + 3), AutoSize = true });
            userNameBox.SetBounds(100, top, 210, 20);
            Controls.Add(userNameBox);
            Controls.Add(new Label { Text = "Password:", Location = new Point(10, top + 33), AutoSize = true });
            passwordBox.SetBounds(100, top + 30, 210, 20);
            Controls.Add(passwordBox);

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(154, top + 65) };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(235, top + 65) };
            Controls.Add(ok);
            Controls.Add(cancel);
            // Enter presses OK and Esc presses Cancel. When the form is shown with ShowDialog, the
            // buttons' DialogResult values close it and set its result.
            AcceptButton = ok;
            CancelButton = cancel;
        }

        public string Username
        {
            get { return userNameBox.Text; }
            set { userNameBox.Text = value; }
        }

        public string Password
        {
            // The password is handed back as a plain string.
            get { return passwordBox.Text; }
            set { passwordBox.Text = value; }
        }
    }
}
