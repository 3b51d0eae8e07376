// The dialog that adds or renames one shipping preference option for ShippingPreferenceEditableOptionsDialog,
// which checks the new text through the delegate it hands in.
using System;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// One text box under the preference's name, with OK and Cancel. OK closes the dialog only when the text is new and
	/// the caller's check accepts it; IsDirty tells whether the text differs from the initial value.
	/// </summary>
	public class ShippingPreferenceEditingDialog : Form
	{
		public delegate bool VerifyPreferenceValidityDelegate(string proposedPreferenceValue);

		private readonly string _InitialPreferenceValue;
		private readonly VerifyPreferenceValidityDelegate _VerifyPreferenceValidity;
		private readonly TextBox _TextBox;

		public ShippingPreferenceEditingDialog(string preferenceName, string initialPreferenceValue, VerifyPreferenceValidityDelegate verifyPreferenceValidity)
		{
			_InitialPreferenceValue = initialPreferenceValue;
			_VerifyPreferenceValidity = verifyPreferenceValidity;

			Text = preferenceName;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			ClientSize = new Size(320, 90);

			_TextBox = new TextBox { Name = "txtPreference", Text = initialPreferenceValue, Bounds = new Rectangle(12, 12, 296, 20) };
			Button ok = new Button { Name = "btnOK", Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.str_OK), Bounds = new Rectangle(152, 52, 75, 25) };
			Button cancel = new Button { Name = "btnCancel", Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.str_Cancel), Bounds = new Rectangle(233, 52, 75, 25), DialogResult = DialogResult.Cancel };
			ok.Click += OkButton_Click;
			Controls.AddRange(new Control[] { _TextBox, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public string PreferenceValue
		{
			get { return _TextBox.Text.Trim(); }
		}

		public bool IsDirty
		{
			get { return PreferenceValue != _InitialPreferenceValue; }
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			if (!IsDirty)
			{
				DialogResult = DialogResult.Cancel;
				return;
			}
			if (_VerifyPreferenceValidity == null || _VerifyPreferenceValidity(PreferenceValue))
			{
				DialogResult = DialogResult.OK;
			}
		}
	}
}
