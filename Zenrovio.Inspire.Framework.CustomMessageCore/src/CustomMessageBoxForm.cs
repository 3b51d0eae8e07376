using System;
using System.Collections.Generic;
using System.Drawing;
using System.Media;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Framework.CustomMessageCore {
   /// <summary>
   /// The display form of a CustomMessageBox: the message with its icon or image, the buttons in
   /// the order they were added, and optionally a save-response check box and a detailed response
   /// text box. Result holds the Value of the clicked button (null until one is chosen) and stays
   /// readable after the form is disposed. A close by the user gives the cancel button's value;
   /// when buttons are shown and none is a cancel button, an answer is required and only
   /// ForceClose (or a timeout) closes the box without one.
   /// </summary>
   internal class CustomMessageBoxForm : Form {
      private readonly List<CustomMessageBoxButton> _buttons = new List<CustomMessageBoxButton>();
      private readonly TableLayoutPanel _layout = new TableLayoutPanel();
      private readonly PictureBox _iconPicture = new PictureBox();
      private readonly Label _messageLabel = new Label();
      private readonly Label _detailedResponsePromptLabel = new Label();
      private readonly TextBox _detailedResponseTextBox = new TextBox();
      private readonly CheckBox _saveResponseCheckBox = new CheckBox();
      private readonly FlowLayoutPanel _buttonPanel = new FlowLayoutPanel();
      private readonly ToolTip _toolTip = new ToolTip();
      private readonly Timer _timeoutTimer = new Timer();

      private CustomMessageBoxButton _customCancelButton;
      private MessageBoxIcon _standardIcon = MessageBoxIcon.None;
      private Icon _customIcon;
      private Image _customImage;
      private bool _allowSaveResponse;
      private bool _saveResponse;
      private bool _requestDetailedResponse;
      private string _detailedResponse = string.Empty;
      private bool _buttonless;
      private bool _isForceClosing;
      private string _result;

      public CustomMessageBoxForm() {
         FormBorderStyle = FormBorderStyle.FixedDialog;
         MaximizeBox = false;
         MinimizeBox = false;
         ShowInTaskbar = false;
         StartPosition = FormStartPosition.CenterParent;
         AutoSize = true;
         AutoSizeMode = AutoSizeMode.GrowAndShrink;

         _layout.AutoSize = true;
         _layout.ColumnCount = 2;
         _layout.RowCount = 5;
         _layout.Padding = new Padding(10);

         _iconPicture.SizeMode = PictureBoxSizeMode.AutoSize;
         _iconPicture.Margin = new Padding(0, 0, 10, 0);
         _messageLabel.AutoSize = true;
         _messageLabel.MaximumSize = new Size(450, 0);
         _detailedResponsePromptLabel.AutoSize = true;
         _detailedResponseTextBox.Width = 300;
         _detailedResponseTextBox.TextChanged += (sender, e) => _detailedResponse = _detailedResponseTextBox.Text;
         _saveResponseCheckBox.AutoSize = true;
         _saveResponseCheckBox.CheckedChanged += (sender, e) => _saveResponse = _saveResponseCheckBox.Checked;
         _buttonPanel.AutoSize = true;
         _buttonPanel.FlowDirection = FlowDirection.RightToLeft;
         _buttonPanel.Dock = DockStyle.Fill;
         _buttonPanel.Margin = new Padding(0, 10, 0, 0);

         _layout.Controls.Add(_iconPicture, 0, 0);
         _layout.Controls.Add(_messageLabel, 1, 0);
         _layout.Controls.Add(_detailedResponsePromptLabel, 1, 1);
         _layout.Controls.Add(_detailedResponseTextBox, 1, 2);
         _layout.Controls.Add(_saveResponseCheckBox, 1, 3);
         _layout.Controls.Add(_buttonPanel, 0, 4);
         _layout.SetColumnSpan(_buttonPanel, 2);
         Controls.Add(_layout);

         _timeoutTimer.Tick += OnTimeout;
      }

      public string Caption {
         set { Text = value; }
      }

      public string Message {
         set { _messageLabel.Text = value; }
      }

      public MessageBoxIcon StandardIcon {
         set { _standardIcon = value; }
      }

      public Icon CustomIcon {
         set { _customIcon = value; }
      }

      public Image CustomImage {
         set { _customImage = value; }
      }

      public bool AllowSaveResponse {
         get { return _allowSaveResponse; }
         set { _allowSaveResponse = value; }
      }

      public string SaveResponseText {
         set { _saveResponseCheckBox.Text = value; }
      }

      public bool SaveResponse {
         get { return _saveResponse; }
         set {
            _saveResponse = value;
            _saveResponseCheckBox.Checked = value;
         }
      }

      public bool RequestDetailedResponse {
         get { return _requestDetailedResponse; }
         set { _requestDetailedResponse = value; }
      }

      public string DetailedResponsePrompt {
         set { _detailedResponsePromptLabel.Text = value; }
      }

      public string DetailedResponse {
         get { return _detailedResponse; }
      }

      public string DefaultDetailedResponse {
         set { _detailedResponseTextBox.Text = value ?? string.Empty; }
      }

      public int DetailedResponseMaxLength {
         set { _detailedResponseTextBox.MaxLength = value; }
      }

      public bool PlayAlertSound { get; set; }

      /// <summary>
      /// Milliseconds after which the box closes by itself; zero or less means never.
      /// </summary>
      public int Timeout { get; set; }

      public TimeoutResult TimeoutResult { get; set; }

      public bool Buttonless {
         set { _buttonless = value; }
      }

      /// <summary>
      /// The buttons in display order (the first added is the leftmost).
      /// </summary>
      public List<CustomMessageBoxButton> Buttons {
         get { return _buttons; }
      }

      /// <summary>
      /// The button whose value a close by the user (title bar close box, Esc) returns.
      /// </summary>
      public CustomMessageBoxButton CustomCancelButton {
         set { _customCancelButton = value; }
      }

      /// <summary>
      /// Value of the button that closed the box, CustomMessageBoxResult.Timeout (or the cancel
      /// value) after a timeout, or null when the box closed without an answer.
      /// </summary>
      public string Result {
         get { return _result; }
      }

      /// <summary>
      /// Closes the box even when an answer is required, leaving Result as it is; may be called
      /// from any thread.
      /// </summary>
      public void ForceClose() {
         if (InvokeRequired) {
            BeginInvoke(new MethodInvoker(ForceClose));
            return;
         }

         _isForceClosing = true;
         try {
            Close();
         } finally {
            _isForceClosing = false;
         }
      }

      /// <summary>
      /// Each time the box is shown its content is laid out again from the current settings, so
      /// a kept (named) box shows the values set since its last display.
      /// </summary>
      protected override void OnVisibleChanged(EventArgs e) {
         if (Visible) {
            _result = null;
            LayoutContent();

            if (PlayAlertSound) {
               AlertSound().Play();
            }

            if (Timeout > 0) {
               _timeoutTimer.Interval = Timeout;
               _timeoutTimer.Start();
            }
         }

         base.OnVisibleChanged(e);
      }

      protected override void OnFormClosing(FormClosingEventArgs e) {
         if (!_isForceClosing && _result == null && e.CloseReason == CloseReason.UserClosing) {
            if (_customCancelButton != null) {
               _result = _customCancelButton.Value;
            } else if (!_buttonless && _buttons.Count > 0) {
               e.Cancel = true;
            }
         }

         base.OnFormClosing(e);

         if (!e.Cancel) {
            _timeoutTimer.Stop();
         }
      }

      protected override void Dispose(bool disposing) {
         if (disposing) {
            _timeoutTimer.Dispose();
            _toolTip.Dispose();
         }

         base.Dispose(disposing);
      }

      private void OnTimeout(object sender, EventArgs e) {
         _timeoutTimer.Stop();

         if (TimeoutResult == TimeoutResult.Cancel) {
            _result = _customCancelButton != null ? _customCancelButton.Value : CustomMessageBoxResult.Cancel;
         } else {
            _result = CustomMessageBoxResult.Timeout;
         }

         ForceClose();
      }

      private void LayoutContent() {
         _layout.SuspendLayout();

         Image image = _customImage;
         if (image == null) {
            Icon icon = _customIcon ?? StandardSystemIcon();
            image = icon != null ? icon.ToBitmap() : null;
         }
         _iconPicture.Image = image;
         _iconPicture.Visible = image != null;

         _detailedResponsePromptLabel.Visible = _requestDetailedResponse;
         _detailedResponseTextBox.Visible = _requestDetailedResponse;
         _saveResponseCheckBox.Visible = _allowSaveResponse;
         _saveResponseCheckBox.Checked = _saveResponse;

         foreach (Control control in _buttonPanel.Controls) {
            _toolTip.SetToolTip(control, null);
         }
         while (_buttonPanel.Controls.Count > 0) {
            Control control = _buttonPanel.Controls[0];
            _buttonPanel.Controls.RemoveAt(0);
            control.Dispose();
         }

         AcceptButton = null;
         CancelButton = null;

         // The panel flows right to left, so the buttons are added last first to keep their order.
         for (int i = _buttons.Count - 1; i >= 0; i--) {
            CustomMessageBoxButton messageBoxButton = _buttons[i];
            Button button = new Button();
            button.Text = messageBoxButton.Text;
            button.AutoSize = true;
            button.MinimumSize = new Size(75, 23);
            button.Tag = messageBoxButton;
            button.Click += OnMessageBoxButtonClick;
            if (!string.IsNullOrEmpty(messageBoxButton.HelpText)) {
               _toolTip.SetToolTip(button, messageBoxButton.HelpText);
            }
            _buttonPanel.Controls.Add(button);

            if (messageBoxButton.IsDefaultButton) {
               AcceptButton = button;
               ActiveControl = button;
            }
            if (messageBoxButton == _customCancelButton) {
               CancelButton = button;
            }
         }

         _buttonPanel.Visible = !_buttonless;

         _layout.ResumeLayout(true);
      }

      private void OnMessageBoxButtonClick(object sender, EventArgs e) {
         _result = ((CustomMessageBoxButton)((Button)sender).Tag).Value;
         Close();
      }

      private Icon StandardSystemIcon() {
         switch (_standardIcon) {
            case MessageBoxIcon.Hand:
               return SystemIcons.Hand;
            case MessageBoxIcon.Question:
               return SystemIcons.Question;
            case MessageBoxIcon.Exclamation:
               return SystemIcons.Exclamation;
            case MessageBoxIcon.Asterisk:
               return SystemIcons.Asterisk;
            default:
               return null;
         }
      }

      private SystemSound AlertSound() {
         switch (_standardIcon) {
            case MessageBoxIcon.Hand:
               return SystemSounds.Hand;
            case MessageBoxIcon.Question:
               return SystemSounds.Question;
            case MessageBoxIcon.Exclamation:
               return SystemSounds.Exclamation;
            case MessageBoxIcon.Asterisk:
               return SystemSounds.Asterisk;
            default:
               return SystemSounds.Beep;
         }
      }
   }
}
