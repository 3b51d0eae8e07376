// The proxy credentials prompt, which no file held: written from its caller (CredentialsManager), which fills in the stored
// values and keeps what the user enters when the form closes with OK.
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main.ProxyCredentials
{
	/// <summary>
	/// Asks for the user name and password of a proxy host (the host is the caption).
	/// </summary>
	public class CredentialsForm : Form
	{
		private readonly TextBox _UsernameTextBox;
		private readonly TextBox _PasswordTextBox;

		public CredentialsForm(string hostName)
		{
			Text = hostName;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			MinimizeBox = false;
			MaximizeBox = false;
			ClientSize = new Size(320, 110);

			Label usernameLabel = new Label { Text = "User name:", Bounds = new Rectangle(12, 15, 80, 20) };
			Label passwordLabel = new Label { Text = "Password:", Bounds = new Rectangle(12, 44, 80, 20) };
			_UsernameTextBox = new TextBox { Name = "txtUsername", Bounds = new Rectangle(96, 12, 212, 20) };
			_PasswordTextBox = new TextBox { Name = "txtPassword", Bounds = new Rectangle(96, 41, 212, 20), UseSystemPasswordChar = true };
			Button ok = new Button { Name = "btnOK", Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.str_OK), Bounds = new Rectangle(152, 75, 75, 25), DialogResult = DialogResult.OK };
			Button cancel = new Button { Name = "btnCancel", Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.str_Cancel), Bounds = new Rectangle(233, 75, 75, 25), DialogResult = DialogResult.Cancel };
			Controls.AddRange(new Control[] { usernameLabel, _UsernameTextBox, passwordLabel, _PasswordTextBox, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public string Username
		{
			get { return _UsernameTextBox.Text; }
			set { _UsernameTextBox.Text = value; }
		}

		public string Password
		{
			get { return _PasswordTextBox.Text; }
			set { _PasswordTextBox.Text = value; }
		}
	}
}
