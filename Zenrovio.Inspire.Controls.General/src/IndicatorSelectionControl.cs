using System;
using System.Drawing;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.Widgets;

namespace Zenrovio.Inspire.Controls.General {

	/// <summary>
	/// <para>
	/// This control provides a "selection" UI for a controls that cycle through a selection.
	/// </para>
	/// <para>
    /// If you need different color themes for this control you should do the following:
    ///     1.) Get a handle to the ControlThemeProvider on your designer
    ///     2.) Find this control in the collection
    ///     3.) Modify the ControlTheme in the collection via the GetTheme -> ControlTheme -> ModifyColor methods
    /// </para>
	/// </summary>
	public partial class IndicatorSelectionControl : UserControl {
		#region Properties
		/// <summary>
		/// Gets or Sets the button behavior for the playStop button.
		/// </summary>
		public PlayStopButtonGraphicType PlayStopButtonMode {
			get {
				return _PlayStopButtonMode;
			}
			set {
				// The theme is applied only on an actual change, so setting the same mode
				// repeatedly does no theme work.
				if(_PlayStopButtonMode != value) {
					ThemeManager.Instance.ApplyTheme(this.playStopButton, value == PlayStopButtonGraphicType.Play ? ButtonTheme.PlayMedium : ButtonTheme.StopMedium);
					_PlayStopButtonMode = value;
				}
			}
		}
		private PlayStopButtonGraphicType _PlayStopButtonMode;

		/// <summary>
		/// Gets or Sets the header text.
		/// </summary>
		public string HeaderText {
			get {
				return this.headerLabel.Text;
			}
			set {
				this.headerLabel.Text = value;
			}
		}

		/// <summary>
		/// Controls whether or not the indicator is enabled.
		/// </summary>
		public bool IndicatorEnabled {
			get {
				return this.enabledCheckBox.Checked;
			}
			set {
				// Setting this from code also raises IndicatorEnabledChanged, but only when the
				// value actually changes.
				this.enabledCheckBox.Checked = value;
			}
		}
		#endregion Properties

		#region Events
		/// <summary>
		/// Raised when the indicator is enabled/disabled.
		/// </summary>
		public event EventHandler IndicatorEnabledChanged;

		/// <summary>
		/// Raised when the user clicks the play/stop button.
		/// </summary>
		public event EventHandler PlayStopButtonClick;
		#endregion Events

		#region Enumerations
		/// <summary>
		/// Defines the options for the PlayStopButtonGraphicType property.
		/// </summary>
		public enum PlayStopButtonGraphicType {
			/// <summary>
			/// The play graphic is always shown.
			/// </summary>
			Play,
			/// <summary>
			/// The stop graphic is always shown.
			/// </summary>
			Stop
		}
		#endregion Enumerations

		#region Constructor
		/// <summary>
		/// Constructor for the class.
		/// </summary>
		public IndicatorSelectionControl() {
			// The designer must run first; the theme colors below then override the designer's
			// values.
			this.InitializeComponent();

			this.headerPanel.BackColor = ColorTheme.GetColor(ThemeColor.IndicatorSelectionControlBackColor);
			this.headerPanel.GradientColor = ColorTheme.GetColor(ThemeColor.IndicatorSelectionControlGradientColor);
			// The footer takes the header's two colors swapped, so its gradient mirrors the
			// header's. This must follow the header assignments above.
			this.footerPanel.BackColor = this.headerPanel.GradientColor;
			this.footerPanel.GradientColor = this.headerPanel.BackColor;

			// These are wired after InitializeComponent, so designer setup of the check box raises
			// no IndicatorEnabledChanged.
			this.enabledCheckBox.CheckedChanged += new EventHandler(this.EnabledCheckBox_CheckedChanged);
			this.playStopButton.Click += new EventHandler(this.PlayStopButton_Click);

			// The backing field already defaults to Play, so this assignment takes the equality
			// branch and changes nothing. The Play graphic comes from the designer theme.
			this.PlayStopButtonMode = PlayStopButtonGraphicType.Play;

			//Set more stuff in the combo box
			this.comboBox.DisabledItemColor = ColorTheme.GetColor(ThemeColor.FormControlDisabled);
			this.comboBox.UnSelectedItemColor = ColorTheme.GetColor(ThemeColor.FormControlControlHighlightText);
			this.comboBox.UnSelectedItemBackgroundColor = Color.White;
			this.comboBox.SelectedItemColor = Color.White;
			this.comboBox.SelectedItemBackgroundColor = ColorTheme.GetColor(ThemeColor.BannerLink);
			this.comboBox.AutoSize = true;
		}
		#endregion Constructor

		#region Methods
		/// <summary>
		/// Adds an item to the control.
		/// </summary>
		public void AddItem(DistinctEnableItem item) {
			// Contains uses the item's equality, so an equal item already in the list is not added
			// twice.
			if(!this.comboBox.Items.Contains(item))
				this.comboBox.Items.Add(item);
		}

		/// <summary>
		/// Removes an item from the control.
		/// </summary>
		public void RemoveItem(DistinctEnableItem item) {
			// Removing an item that is not present is ignored.
			if(this.comboBox.Items.Contains(item))
				this.comboBox.Items.Remove(item);
		}

		/// <summary>
		/// Removes all items from the control.
		/// </summary>
		public void ClearItems(bool dispose) {
			if(!dispose)
				this.comboBox.Items.Clear();
			else while(this.comboBox.Items.Count > 0) {
				// This always takes the first item and removes it after disposing it, so the loop
				// ends once the list is empty. Disposing happens before removal, while the item is
				// still listed.
				object o = this.comboBox.Items[0];
				if(o is IDisposable) ((IDisposable)o).Dispose();
				this.comboBox.Items.Remove(o);
			}
		}

		private void EnabledCheckBox_CheckedChanged(object sender, System.EventArgs e) {
			// The sender is re-raised as this control rather than the inner check box. Nothing is
			// raised when there are no subscribers.
			if(this.IndicatorEnabledChanged != null)
				this.IndicatorEnabledChanged(this, System.EventArgs.Empty);
		}

		private void PlayStopButton_Click(object sender, System.EventArgs e) {
			if(this.PlayStopButtonClick != null)
				this.PlayStopButtonClick(this, System.EventArgs.Empty);
		}
		#endregion Methods
	}
}
