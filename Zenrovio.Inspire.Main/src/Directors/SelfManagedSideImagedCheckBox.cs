namespace Zenrovio.Inspire.Main.Directors
{

	using Zenrovio.Hia.Audiology;
	using Zenrovio.Inspire.Framework.FittingLogicCore;
	using Zenrovio.Inspire.Framework.GlobalResources;
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// An extension of the SideImagedCheckBox class that has the
	/// BooleanAdjustmentWrapper associated with it.
	/// </summary>
	class SelfManagedSideImagedCheckBox : SideImagedCheckBox, IDisposable
	{

		#region attDecl

		/// <summary>
		/// Checkbox bound to a two-ear boolean setting; when showing both ears it wraps a click in
		/// one undo transaction per ear.
		/// </summary>
		private BooleanAdjustmentWrapper _BooleanAdjustmentWrapper;
		private Side _SideDisplaying;

		#endregion

		#region constructors

		/// <summary>
		/// Constructor (triple-parm.)
		/// </summary>
		/// <param name="textKey">text key for UITranslator</param>
		/// <param name="sideDisplaying">side displaying via enum</param>
		/// <param name="adjustmentWrapper">BooleanAdjustmentWrapper</param>
		public SelfManagedSideImagedCheckBox(
			InspireStringEnums.InspireStringKeys textKey,
			Side sideDisplaying,
			BooleanAdjustmentWrapper adjustmentWrapper) :
			this(UITranslator.GetString(textKey), sideDisplaying, adjustmentWrapper)
		{ }

		/// <summary>
		/// Constructor (triple-parm.)
		/// </summary>
		/// <param name="text">check-box text</param>
		/// <param name="sideDisplaying">side displaying via enum</param>
		/// <param name="adjustmentWrapper">BooleanAdjustmentWrapper</param>
		public SelfManagedSideImagedCheckBox(
			String text,
			Side sideDisplaying,
			BooleanAdjustmentWrapper adjustmentWrapper) :
			base(text, sideDisplaying == Side.Both ? adjustmentWrapper.CheckedSide : Side.None)
		{

			this._BooleanAdjustmentWrapper = adjustmentWrapper;
			this._SideDisplaying = sideDisplaying;

			// Checked whenever either ear is on; only Neither leaves it unchecked.
			this.CheckBox.Checked = (
				adjustmentWrapper.CheckedSide == Side.None ? false : true);

			this.CheckBox.Click += new EventHandler(CheckBox_Click);

			this.Label.Visible = this._BooleanAdjustmentWrapper.Visible;
			this.CheckBox.Visible = this._BooleanAdjustmentWrapper.Visible;
			this.Control.Enabled = this._BooleanAdjustmentWrapper.Enabled;

			// Disposing the control unhooks StatusChanged so the wrapper stops calling into this
			// object.
			this.Control.Disposed += new EventHandler(Control_Disposed);

			this._BooleanAdjustmentWrapper.StatusChanged +=
				new EventHandler(BooleanAdjustmentWrapper_StatusChanged);

		}

		private void Control_Disposed(object sender, EventArgs e)
		{
			this.Dispose();
		}

		#endregion

		#region aux. methods

		public Side SideDisplaying
		{
			get { return this._SideDisplaying; }
			set
			{
				this._SideDisplaying = value;
				this.UpdateCheckboxAndImage();
			}
		}

		#endregion

		/// <summary>
		/// The handler "sink" for control the change in state of the BooleanAdjustment.
		///
		/// This funtion is only called when the user checks/unchecks the checkbox.
		/// </summary>
		private void CheckBox_Click(object sender, EventArgs e)
		{

			// Undo transactions are opened per ear only in two-ear mode so one toggle of both ears
			// records a single step; the end calls below must use the same sides and texts.
			if (this.SideDisplaying == Side.Both)
			{
				if (this._BooleanAdjustmentWrapper._LeftAdjustment != null)
				{
					GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(
						this._BooleanAdjustmentWrapper._LeftAdjustment.UndoText,
						Side.Both);
				}

				if (this._BooleanAdjustmentWrapper._RightAdjustment != null)
				{
					GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(
						this._BooleanAdjustmentWrapper._RightAdjustment.UndoText,
						Side.Both);
				}
			}

			// Runs in both modes; in single-ear mode no undo transaction is opened here.
			this._BooleanAdjustmentWrapper.ToggleStatus();

			if (this.SideDisplaying == Side.Both)
			{

				if (this._BooleanAdjustmentWrapper._LeftAdjustment != null)
				{
					GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(
						Side.Both,
						this._BooleanAdjustmentWrapper._LeftAdjustment.UndoText);
				}

				if (this._BooleanAdjustmentWrapper._RightAdjustment != null)
				{
					GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(
						Side.Both,
						this._BooleanAdjustmentWrapper._RightAdjustment.UndoText);
				}

			}

		}

		/// <summary>
		/// Handler "sink" for updating the control contained within the class.  This handler will update
		/// the visibility of the label, and the state of the checkbox to reflect the adjustment.
		/// </summary>
		private void BooleanAdjustmentWrapper_StatusChanged(object sender, EventArgs e)
		{
			this.Label.Visible = this._BooleanAdjustmentWrapper.Visible;
			this.CheckBox.Visible = this._BooleanAdjustmentWrapper.Visible;
			this.Control.Enabled = this._BooleanAdjustmentWrapper.Enabled;
			UpdateCheckboxAndImage();
		}

		/// <summary>
		/// Updates the check-box.
		/// </summary>
		private void UpdateCheckboxAndImage()
		{

			// While the control is hidden, the checkbox and image are left stale until the next
			// status change or SideDisplaying change.
			if (this.Control.Visible == false) return;

			Side checkedSide = this._BooleanAdjustmentWrapper.CheckedSide;

			// removing this code causes redundant calls between the two CheckedChanged events
			this.CheckBox.Click -= new EventHandler(CheckBox_Click);

			this.CheckBox.Checked = (checkedSide == Side.None ? false : true);

			// In single-ear mode the image cell always shows the empty placeholder.
			if (this.SideDisplaying == Side.Both) ReplaceImage(checkedSide);
			else ReplaceImage(Side.None);

			// re-add the listener
			this.CheckBox.Click += new EventHandler(CheckBox_Click);

		}

		public void Dispose()
		{
			if (this._BooleanAdjustmentWrapper != null)
			{
				this._BooleanAdjustmentWrapper.StatusChanged -= new EventHandler(BooleanAdjustmentWrapper_StatusChanged);
			}
		}
	}
}
