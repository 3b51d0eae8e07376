/*
 * Builds the advanced memory-management panel and relays user actions on it to
 * MemoryOperationManager. The left column holds a Copy row and a Move row, each with from/to combo
 * boxes and a button; the right column holds one link checkbox per visible memory, plus up to two
 * optional side checkboxes. While the panel is built, the combos, buttons, link checkboxes and
 * picture boxes are stored in two hashtables under composed names, so later event handlers can
 * find them from a sender's name or a memory index. Copy, move and link requests go out to
 * MemoryOperationManager, and its LinkedMemoriesChanged event comes back to refresh check states
 * and side images. Show and Hide keep the WPF modal state manager's count of open WinForms windows
 * in step.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

using InspireStringEnums;

using Zenrovio.Hia.Audiology;
using Zenrovio.Shared.Controls.LayoutMgr;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.DataTracking;

namespace Zenrovio.Inspire.Main.Directors
{
	public class FittingMemoryManagerAdvancedFormDirector : FittingActivityMemoryManagerFormDirector
	{
		#region Constants

		/// <summary>
		/// Prefixes for the link controls; the memory index is appended to form each control name,
		/// which is also its key in _MemMgrControls.
		/// </summary>
		private const string baseLinkCheckboxName			= "chkLink";
		private const string baseLinkPictureBoxName			= "pbxLink";
		/// <summary>
		/// Prefixes for the combos and button of a row; the CopyMoveIndicator name is appended, so
		/// the Copy row's from combo is "cboFrom" + "Copy" = "cboFromCopy".
		/// </summary>
		private const string baseFromComboBoxName			= "cboFrom";
		private const string baseToComboBoxName				= "cboTo";
		private const string baseCopyMoveButtonName			= "btn";

		#endregion Constants

		#region Enumerations

		/// <summary>
		/// Its ToString() value ("Copy" or "Move") is the name suffix of a row's controls and that
		/// row's key in _CopyMoveControls.
		/// </summary>
		private enum CopyMoveIndicator
		{
			Copy,
			Move
		}

		/// <summary>
		/// Groups the two combos and the action button of one Copy or Move row, so the selection
		/// and click handlers can reach them all with one hashtable lookup.
		/// </summary>
		private struct CopyMoveControls
		{
			public System.Windows.Forms.ComboBox _cboFrom;
			public System.Windows.Forms.ComboBox _cboTo;
            public Zenrovio.Shared.Controls.Widgets.RoundButton _button;

			public CopyMoveControls(System.Windows.Forms.ComboBox cboFrom, System.Windows.Forms.ComboBox cboTo, Zenrovio.Shared.Controls.Widgets.RoundButton button)
			{
				_cboFrom = cboFrom;
				_cboTo = cboTo;
				_button = button;
			}
		}

		#endregion Enumerations

		#region Data Members
		
		/// <summary>
		/// Link checkboxes and picture boxes keyed by their composed names; Hashtable.Add throws on
		/// a duplicate key, so this is cleared before every rebuild.
		/// </summary>
		private Hashtable	_MemMgrControls		= new Hashtable();
		/// <summary>
		/// CopyMoveControls values keyed by "Copy" or "Move".
		/// </summary>
		private Hashtable	_CopyMoveControls	= new Hashtable();

		#endregion Data Members

		#region Constructors

		public FittingMemoryManagerAdvancedFormDirector(InspireFittingController controller) : base(controller)
		{
		}

		#endregion Constructors

		#region Public Interface

		public override void Show()
		{
			// Question for anyone wondering why this extra bit of code is necessary: 
			// Why couldn't the WPF Modal Window Manager just listen to and track when WinForms forms change their IWizardForm.CurrentWizardState? 
			// Because the state isn't being changed from within an existing Form already being managed by WPF Modal Window Manager. The state is 
			// being changed from within an entirely new Form which the WPF Modal Window Manager does not manage at all.
			// So whenever a managed WinForms form is shown, it has to just blindly assume that a currently managed WPF window is going to get 
			// covered by it and become unresponsive. That's why it has to manually track when managed WinForms forms get shown and hidden, so it 
			// can blindly restrict all managed WPF windows when it assumes that a managed WinForms form is about to cover them.
			CustomWindowModalStateManager.Instance.IncrementIncompatibleWindowCount();

			base.Show();
		}

		public override void Hide()
		{
			// Undoes the increment made in Show before the form is hidden.
			CustomWindowModalStateManager.Instance.DecrementIncompatibleWindowCount();

			base.Hide();
		}

		#endregion Public Interface

		#region Protected API

		/// <summary>
		/// Label text and wrapper come from the environment manager and the current side; the
		/// displayed side is then set from the argument, and the only caller here passes
		/// State.CurrentSide.
		/// </summary>
		private SelfManagedSideImagedCheckBox CreateIncludeLastMemoryInRotationCheckboxManager(Side side)
		{
			SelfManagedSideImagedCheckBox checkBox = new SelfManagedSideImagedCheckBox(
				InspireStringKeys.Memories_IncludeLastMemoryInHearingLossRotationCheckBoxText,
				State.CurrentSide,
				MemoryOperationManager.EnvironmentManager.IncludeLastMemoryInRotationWrapper);

            // The font is set after construction, so it overrides whatever font
            // SelfManagedSideImagedCheckBox gives its label.
            checkBox.Label.Font = FontTheme.GetFont(ThemeFont.NarrowWindowConfirmationText);
			checkBox.SideDisplaying = side;

			return checkBox;
		}

		/// <summary>
		/// Built the same way as the rotation checkbox above, but bound to the push-and-hold
		/// wrapper and its own text key.
		/// </summary>
		private SelfManagedSideImagedCheckBox CreateEnablePushAndHoldChangeMemoriesCheckboxManager(Side side)
		{
			SelfManagedSideImagedCheckBox checkBox = new SelfManagedSideImagedCheckBox(
				InspireStringKeys.Memories_EnableEasyChangeMemoriesinEnvironmentScreenslabelText16,
				State.CurrentSide,
				MemoryOperationManager.EnvironmentManager.EnablePushAndHoldChangeMemoriesWrapper);

            checkBox.Label.Font = FontTheme.GetFont(ThemeFont.NarrowWindowConfirmationText);
			checkBox.SideDisplaying = side;

			return checkBox;
		}

		/// <summary>
		/// Rebuilds the whole panel from scratch: a holder goes in the middle row of MainPanel, and
		/// the two hashtables are cleared before the left and right builders add entries to them
		/// again.
		/// </summary>
		protected override void CreateMultiMemoryBaseControls()
		{
			Zenrovio.Shared.Controls.Widgets.DoubleBufferedPanel holder = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedPanel();
			holder.MinimumSize = new Size(0, 150);
			holder.Dock = DockStyle.Fill;

			using (new LayoutSentry(MainPanel, true))
			{
				MainPanel.ColumnCount = 1;
				MainPanel.RowCount = 3;
				MainPanel.RowStyles.Clear();
				// The two 50% rows around the auto-sized middle row split the leftover height
				// equally, so the holder stays centred vertically.
				MainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50));
				MainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
				MainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50));
				MainPanel.Controls.Add(holder, 0, 1);
			}

			// Clearing here is needed because CreateLinkComposite and CreateMoveCopyControls use
			// Hashtable.Add, which would throw on the names left from an earlier build.
			_MemMgrControls.Clear();
			_CopyMoveControls.Clear();

			// One row and two columns: the copy/move controls go on the left and the link controls
			// on the right.
			GridLayout		mainLayout		= new GridLayout(1, 2, GridLayout.LayoutStyle.FillAvailable, GridLayout.LayoutStyle.FillAvailable);
			mainLayout.TableStyle.HorizontalCellSpacing = 2;
			LayoutControl	mainControl	= new LayoutControl(mainLayout);
			mainControl.BackColor = Color.Transparent;

			using (new LayoutSentry(mainControl, true))
			{
				mainControl.Dock = DockStyle.Fill;

				Control	temp	= CreateLeftControls();
				mainControl.Controls.Add(temp);
				mainLayout.SetCellStyle(temp, GridLayout.HAlign.Left, GridLayout.VAlign.Top);

				temp	= CreateRightControls();
				mainControl.Controls.Add(temp);
				mainLayout.SetCellStyle(temp, GridLayout.HAlign.Left, GridLayout.VAlign.Top);
			}

			holder.Controls.Add(mainControl);
		}

		/// <summary>
		/// Stacks four rows in one column: the copy instruction, the Copy row, a second
		/// instruction, and the Move row.
		/// </summary>
		private LayoutControl CreateLeftControls()
		{
			GridLayout		gridLayout		= new GridLayout(4, 1, GridLayout.LayoutStyle.IndividualCell, GridLayout.LayoutStyle.IndividualCell);
			gridLayout.AutoSize = true;
			gridLayout.TableStyle.HorizontalCellSpacing = 1;
			gridLayout.TableStyle.VerticalCellSpacing = 3;
			LayoutControl	control			= new LayoutControl(gridLayout);

			using (new LayoutSentry(control, true))
			{
				control.BackColor = Color.Transparent;

				Label	instructionLabel	= new AntiAliasLabel();
				instructionLabel.Text = UITranslator.GetString(InspireStringKeys.Memories_AdvancedTabCopyOrMoveInstruction);
				instructionLabel.Font = FontTheme.GetFont(ThemeFont.MemoryButtonSmall);
				instructionLabel.BackColor = Color.Transparent;
				instructionLabel.TextAlign = ContentAlignment.MiddleLeft;
				instructionLabel.AutoSize = true;
				control.Controls.Add(instructionLabel);
				gridLayout.SetCellStyle(instructionLabel, GridLayout.HAlign.Right, GridLayout.VAlign.Middle);

				// Also registers the Copy row in _CopyMoveControls under "Copy".
				Control	copyControls	= CreateMoveCopyControls(CopyMoveIndicator.Copy, InspireStringKeys.Memories_CopyMemoriesText, InspireStringKeys.Memories_CopyMemoriesTooltip);
				control.Controls.Add(copyControls);
				gridLayout.SetCellStyle(copyControls, GridLayout.HAlign.Right, GridLayout.VAlign.Middle);

				Label	tChangeLabel	= new AntiAliasLabel();
				tChangeLabel.Text = UITranslator.GetString(InspireStringKeys.Memories_AdvancedTabLineBreakInstruction);
				tChangeLabel.Font = FontTheme.GetFont(ThemeFont.MemoryButtonSmall);
				tChangeLabel.BackColor = Color.Transparent;
				tChangeLabel.TextAlign = ContentAlignment.MiddleLeft;
				tChangeLabel.AutoSize = true;
				control.Controls.Add(tChangeLabel);
				gridLayout.SetCellStyle(tChangeLabel, GridLayout.HAlign.Right, GridLayout.VAlign.Middle);

				// Registers the Move row under "Move"; the button click handler finds it with that
				// key.
				Control	moveControls	= CreateMoveCopyControls(CopyMoveIndicator.Move, InspireStringKeys.Memories_MoveMemoriesText, InspireStringKeys.Memories_MoveMemoriesTooltip);
				control.Controls.Add(moveControls);
				gridLayout.SetCellStyle(moveControls, GridLayout.HAlign.Right, GridLayout.VAlign.Middle);
			}

			return control;
		}

		/// <summary>
		/// Three rows: the link composite, then each optional checkbox only when its wrapper
		/// reports Visible, so zero, one or two checkboxes follow the links.
		/// </summary>
		private LayoutControl CreateRightControls()
		{
			GridLayout		gridLayout		= new GridLayout(3, 1, GridLayout.LayoutStyle.IndividualCell, GridLayout.LayoutStyle.IndividualCell);
			gridLayout.AutoSize = true;
			gridLayout.TableStyle.HorizontalCellSpacing = 1;
			gridLayout.TableStyle.VerticalCellSpacing = 5;
			LayoutControl	control			= new LayoutControl(gridLayout);
			control.BackColor = Color.Transparent;

			using (new LayoutSentry(control, true))
			{
				Control	linkComposite	= CreateLinkComposite();
				control.Controls.Add(linkComposite);
				gridLayout.SetCellStyle(linkComposite, GridLayout.HAlign.Right, GridLayout.VAlign.Middle);

				if (MemoryOperationManager.EnvironmentManager.IncludeLastMemoryInRotationWrapper.Visible)
				{
					SelfManagedSideImagedCheckBox selfManagedControl = CreateIncludeLastMemoryInRotationCheckboxManager(State.CurrentSide);
					// Only the wrapped Control is added; the SelfManagedSideImagedCheckBox object
					// itself is not stored by this class.
					control.Controls.Add(selfManagedControl.Control);
					gridLayout.SetCellStyle(selfManagedControl.Control, GridLayout.HAlign.Right, GridLayout.VAlign.Middle);
				}

				if (MemoryOperationManager.EnvironmentManager.EnablePushAndHoldChangeMemoriesWrapper.Visible)
				{
					SelfManagedSideImagedCheckBox selfManagedControl = CreateEnablePushAndHoldChangeMemoriesCheckboxManager(State.CurrentSide);
					control.Controls.Add(selfManagedControl.Control);
					gridLayout.SetCellStyle(selfManagedControl.Control, GridLayout.HAlign.Right, GridLayout.VAlign.Middle);
				}
			}

			return control;
		}

		/// <summary>
		/// Builds one row with an instruction label followed by a checkbox/picture pair for each
		/// visible memory, so four visible memories give 1 + 4 = 5 columns.
		/// </summary>
		private LayoutControl CreateLinkComposite()
		{
			GridLayout		gridLayout		= new GridLayout(1, MemoryOperationManager.VisibleMemoryIndexList.Count + 1, GridLayout.LayoutStyle.IndividualCell, GridLayout.LayoutStyle.IndividualCell);
			gridLayout.AutoSize = true;
			gridLayout.TableStyle.HorizontalCellSpacing = 3;
			LayoutControl	control			= new LayoutControl(gridLayout);
			control.BackColor = Color.Transparent;

			using (new LayoutSentry(control, true))
			{
				Label	instructionLabel	= new AntiAliasLabel();
				instructionLabel.Text = UITranslator.GetString(InspireStringKeys.Memories_AdvancedTabLinkMemoriesInstruction);
				instructionLabel.Font = FontTheme.GetFont(ThemeFont.MemoryButtonSmall);
				instructionLabel.BackColor = Color.Transparent;
				instructionLabel.TextAlign = ContentAlignment.BottomLeft;
				instructionLabel.AutoSize = true;
				control.Controls.Add(instructionLabel);
				gridLayout.SetCellStyle(instructionLabel, GridLayout.HAlign.Right, GridLayout.VAlign.Middle);
					
				foreach (int index in MemoryOperationManager.VisibleMemoryIndexList)
				{
					GridLayout tinyLayout = new GridLayout(1, 2, GridLayout.LayoutStyle.IndividualCell, GridLayout.LayoutStyle.IndividualCell);
					tinyLayout.AutoSize = true;
					gridLayout.TableStyle.HorizontalCellSpacing = 0;
					LayoutControl tinyControl = new LayoutControl(tinyLayout);
					tinyControl.BackColor = Color.Transparent;

					using (new LayoutSentry(tinyControl, true))
					{
						// The item is stored in the checkbox Tag; chkLink_Click reads its
						// MemoryIndex, and the refresh handler replaces it with a fresh item.
						MemoryOperationItem item = MemoryOperationManager.GetMemoryLinkItem(index);

						AntiAliasCheckBox checkBox = new AntiAliasCheckBox();
						ToolTip.SetToolTip(checkBox, UITranslator.GetString(InspireStringKeys.Memories_LinkMemoriesToolTip));
						// The name is built from the index so
						// MemoryOperationManager_LinkedMemoriesChanged can find this checkbox
						// again by index alone.
						checkBox.Name = ComposeMemoryControlName(baseLinkCheckboxName, index);
						checkBox.Text = item.ToString();
						checkBox.Font = FontTheme.GetFont(ThemeFont.MemoryButtonSmall);
						checkBox.BackColor = Color.Transparent;
						checkBox.CheckAlign = ContentAlignment.MiddleRight;
						checkBox.TextAlign = ContentAlignment.MiddleRight;
						checkBox.Width = 32;
						checkBox.Click += new EventHandler(chkLink_Click);
						checkBox.Tag = item;
						tinyControl.Controls.Add(checkBox);
						tinyLayout.SetCellStyle(checkBox, GridLayout.HAlign.Right, GridLayout.VAlign.Middle);
						// Add throws if this name is already present, which is why the tables are
						// cleared before each rebuild.
						_MemMgrControls.Add(checkBox.Name, checkBox);

						// Stays blank until a link refresh assigns a side image; the size is fixed
						// because the picture box has no image when it is created.
						PictureBox	linkedImage	= new PictureBox();
						linkedImage.Name = ComposeMemoryControlName(baseLinkPictureBoxName, index);
						linkedImage.Height = 22;
						linkedImage.Width = 20;
						tinyControl.Controls.Add(linkedImage);
						tinyLayout.SetCellStyle(linkedImage, GridLayout.HAlign.Right, GridLayout.VAlign.Middle);
						_MemMgrControls.Add(linkedImage.Name, linkedImage);
					}

					control.Controls.Add(tinyControl);
					gridLayout.SetCellStyle(tinyControl, GridLayout.HAlign.Right, GridLayout.VAlign.Middle);
				}
			}

			return control;
		}

		/// <summary>
		/// Builds one from/to/button row for either Copy or Move; both combos receive the same
		/// items for each visible memory, and the indicator chooses the item factory and the click
		/// handler.
		/// </summary>
		private Control CreateMoveCopyControls(CopyMoveIndicator copyMoveIndicator, InspireStringKeys buttonTextID, InspireStringKeys buttonToolTipID)
		{
			// This string ("Copy" or "Move") becomes the suffix of every control name in the row
			// and the row's hashtable key.
			string						controlIndicator	= copyMoveIndicator.ToString();

			System.Windows.Forms.ComboBox cboFrom				= new System.Windows.Forms.ComboBox();
			System.Windows.Forms.ComboBox cboTo				= new System.Windows.Forms.ComboBox();          
            Zenrovio.Shared.Controls.Widgets.RoundButton button = new Zenrovio.Shared.Controls.Widgets.RoundButton();

            if ((int)copyMoveIndicator == (int)CopyMoveIndicator.Copy)
			{
				foreach (int index in MemoryOperationManager.VisibleMemoryIndexList)
				{
					cboFrom.Items.Add(MemoryOperationManager.GetMemoryCopyItem(index));
					cboTo.Items.Add(MemoryOperationManager.GetMemoryCopyItem(index));
				}
                button.Click += new EventHandler(btnCopy_Click);
            }
			else
			{
				foreach (int index in MemoryOperationManager.VisibleMemoryIndexList)
				{
					cboFrom.Items.Add(MemoryOperationManager.GetMemoryMoveItem(index));
					cboTo.Items.Add(MemoryOperationManager.GetMemoryMoveItem(index));
				}
                button.Click += new EventHandler(btnMove_Click);
            }

			// Five cells left to right: from label, from combo, to label, to combo, action button.
			GridLayout		gridLayout		= new GridLayout(1, 5, GridLayout.LayoutStyle.IndividualCell, GridLayout.LayoutStyle.IndividualCell);
			gridLayout.AutoSize = true;
			gridLayout.TableStyle.HorizontalCellSpacing = 4;
			LayoutControl	control			= new LayoutControl(gridLayout);
			control.BackColor = Color.Transparent;
			
			using (new LayoutSentry(control, true))
			{
				Label	fromLabel	= new AntiAliasLabel();
				fromLabel.Text = UITranslator.GetString(InspireStringKeys.Memories_MemoryFromText);
				fromLabel.Font = FontTheme.GetFont(ThemeFont.NarrowWindowConfirmationText);
				fromLabel.BackColor = System.Drawing.Color.Transparent;
				fromLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
				fromLabel.AutoSize = true;
				gridLayout.SetCellStyle(fromLabel, GridLayout.HAlign.Right, GridLayout.VAlign.Middle);
				control.Controls.Add(fromLabel);

				ToolTip.SetToolTip(cboFrom, UITranslator.GetString(InspireStringKeys.Memories_MemorySelectionTooltip));
				cboFrom.Name = baseFromComboBoxName + controlIndicator;
				cboFrom.Width = 38;
				// DropDownList lets the user pick only listed items, so a selected item is always
				// one of the MemoryOperationItems added above.
				cboFrom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
				// Both combos of both rows share one handler each; the handlers work out the row
				// from the suffix of the sender's name.
				cboFrom.SelectedIndexChanged += new EventHandler(cboFrom_SelectedIndexChanged);
				gridLayout.SetCellStyle(cboFrom, GridLayout.HAlign.Left, GridLayout.VAlign.Middle);
				control.Controls.Add(cboFrom);

				Label	toLabel	= new AntiAliasLabel();
				toLabel.Text = UITranslator.GetString(InspireStringKeys.Memories_MemoryToText);
				toLabel.Font = FontTheme.GetFont(ThemeFont.NarrowWindowConfirmationText);
				toLabel.BackColor = System.Drawing.Color.Transparent;
				toLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
				toLabel.AutoSize = true;
				gridLayout.SetCellStyle(toLabel, GridLayout.HAlign.Left, GridLayout.VAlign.Middle);
				control.Controls.Add(toLabel);

				ToolTip.SetToolTip(cboTo, UITranslator.GetString(InspireStringKeys.Memories_SelectedMemoryPositionToolTip));
				cboTo.Name = baseToComboBoxName + controlIndicator;
                cboTo.Width = 38;
                cboTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
				cboTo.SelectedIndexChanged += new EventHandler(cboTo_SelectedIndexChanged);
				gridLayout.SetCellStyle(cboTo, GridLayout.HAlign.Left, GridLayout.VAlign.Middle);
				control.Controls.Add(cboTo);


				ToolTip.SetToolTip(button, UITranslator.GetString(buttonToolTipID));
				button.Name = baseCopyMoveButtonName + controlIndicator;
                button.Width = 85;
                button.Text = UITranslator.GetString(buttonTextID);
                ThemeManager.Instance.ApplyTheme(button, RoundButtonTheme.Memory);
                // Starts disabled; EnableCopyMoveButton turns it on only once both combos have a
                // selection, and it never turns it off again.
                button.Enabled = false;
				gridLayout.SetCellStyle(button, GridLayout.HAlign.Right, GridLayout.VAlign.Middle);
				control.Controls.Add(button);

				// Registered only after all three controls are created; the selection handlers
				// look the row up by this key.
				_CopyMoveControls.Add(controlIndicator, new CopyMoveControls(cboFrom, cboTo, button));
			}

			return control;
		}

		/// <summary>
		/// Joins a base name and a suffix; GetAppendageFromControlName below is its inverse.
		/// </summary>
		private string ComposeControlName(string baseName, string appendage)
		{
			return (baseName + appendage);
		}

		private string GetAppendageFromControlName(string baseName, string controlName)
		{
			// Strips the base name's length from the front, e.g. ("cboTo", "cboToMove") gives
			// "Move"; Substring throws if the control name is shorter than the base name.
			return controlName.Substring(baseName.Length);
		}

		protected override void BindMemoryManagerEvents()
		{
			// Remove in UnbindMemoryManagerEvents works on new delegate instances because delegate
			// removal matches on target and method, not on the instance.
			MemoryOperationManager.LinkedMemoriesChanged += new EventHandler(MemoryOperationManager_LinkedMemoriesChanged);
			MemoryOperationManager.MemoryEnvironmentChangeFailure += new MemoryOperationManager.MemoryEnvironmentChangeFailureHandler(EnvironmentManager_MemoryEnvironmentChangeFailure);
		}

		protected override void UnbindMemoryManagerEvents()
		{
			MemoryOperationManager.LinkedMemoriesChanged -= new EventHandler(MemoryOperationManager_LinkedMemoriesChanged);
			MemoryOperationManager.MemoryEnvironmentChangeFailure -= new MemoryOperationManager.MemoryEnvironmentChangeFailureHandler(EnvironmentManager_MemoryEnvironmentChangeFailure);
		}

		/// <summary>
		/// Resyncs every link checkbox and picture box with the manager's current link state; a
		/// control must exist in _MemMgrControls for each index now in the visible list, otherwise
		/// the lookup returns null and the Click detach below throws.
		/// </summary>
		private void MemoryOperationManager_LinkedMemoriesChanged(object sender, EventArgs e)
		{
			foreach (int index in MemoryOperationManager.VisibleMemoryIndexList)
			{
				// Get the names of the controls.
				string checkBoxName		= ComposeMemoryControlName(baseLinkCheckboxName, index);
				string pictureBoxName	= ComposeMemoryControlName(baseLinkPictureBoxName, index);

				// Cast the controls to their respective types using the names in the hashtable.
				AntiAliasCheckBox	checkBox	= (AntiAliasCheckBox)	_MemMgrControls[checkBoxName];
				PictureBox			picture		= (PictureBox)			_MemMgrControls[pictureBoxName];

				// Create item to be placed in the Tag
				MemoryOperationItem operationItem = MemoryOperationManager.GetMemoryLinkItem(index);

				// Unsubscribe the click event, change Tag to a new MemoryOperationItem
				checkBox.Click -= new EventHandler(chkLink_Click);
				// Replaces the Tag so chkLink_Click later reads an item with the current link
				// state.
				checkBox.Tag = operationItem;

				// If the Operation Side is set to Both, Monaural or Binaural
				if (operationItem.SelectedSide == Side.Both || operationItem.SelectedSide == Side.Binaural || operationItem.SelectedSide == Side.Monaural)
				{
					// Check the checkbox, then is the Current Side is Both...
					checkBox.Checked = true;
					// With both sides in view the image shows which side the link applies to; on a
					// single side no image is needed.
					if (State.CurrentSide == Side.Both)
					{
						// ...set the image respective to the Operation Side.
						picture.Image = SideImagedCheckBox.GetSideImage(operationItem.SelectedSide);
					}
					else
					{
						// ...no picture is needed because the memory can only be linked on the current side.
						picture.Image = null;
					}
				}
				else
				{	
					// Uncheck the checkbox because the memory isn't linked.
					checkBox.Checked = false;
					// Clearing the image keeps an earlier side picture from staying on a memory
					// that is no longer linked.
					picture.Image = null;
				}

				// Subscribe to the click event
				checkBox.Click += new EventHandler(chkLink_Click);

			}
		}

		/// <summary>
		/// Removes the "cboFrom" prefix to get the row key, e.g. "cboFromMove" becomes "Move".
		/// </summary>
		private void cboFrom_SelectedIndexChanged(object sender, EventArgs e)
		{
			EnableCopyMoveButton(((Control)sender).Name.Substring(baseFromComboBoxName.Length));
		}

		private void cboTo_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Same as the from handler, but strips the "cboTo" prefix.
			EnableCopyMoveButton(((Control)sender).Name.Substring(baseToComboBoxName.Length));
		}

		private void EnableCopyMoveButton(string indicatorText)
		{
			// The key is always "Copy" or "Move" because every combo name was built from the
			// prefix plus the indicator.
			CopyMoveControls ctrl = (CopyMoveControls)_CopyMoveControls[indicatorText];

			// SelectedIndex is -1 when nothing is picked, so the button comes on only when both
			// ends are chosen; this also lets the click handlers cast SelectedItem without a null
			// check.
			if (ctrl._cboFrom.SelectedIndex >= 0 && ctrl._cboTo.SelectedIndex >= 0)
			{
				ctrl._button.Enabled = true;
			}
		}

		private void btnCopy_Click(object sender, EventArgs e)
		{
			// The action is recorded before the copy is requested, so it is recorded even if
			// CopyMoveMemory later fails.
			TrackData.MemoriesAdvancedActionTaken("Copy");
			CopyMoveControls ctrl	= (CopyMoveControls)_CopyMoveControls[CopyMoveIndicator.Copy.ToString()];

			// Only the MemoryIndex of each selected item is passed on; source and target may be
			// the same index, since nothing here prevents it.
			int fromValue			= ((MemoryOperationItem)ctrl._cboFrom.SelectedItem).MemoryIndex;
			int toValue				= ((MemoryOperationItem)ctrl._cboTo.SelectedItem).MemoryIndex;

			MemoryOperationManager.CopyMemory(fromValue, toValue);
		}

		private void btnMove_Click(object sender, EventArgs e)
		{
			// Mirrors btnCopy_Click, but records "Move" and calls MoveMemory.
			TrackData.MemoriesAdvancedActionTaken("Move");
			CopyMoveControls ctrl	= (CopyMoveControls)_CopyMoveControls[CopyMoveIndicator.Move.ToString()];

			int fromValue			= ((MemoryOperationItem)ctrl._cboFrom.SelectedItem).MemoryIndex;
			int toValue				= ((MemoryOperationItem)ctrl._cboTo.SelectedItem).MemoryIndex;

			MemoryOperationManager.MoveMemory(fromValue, toValue);
		}

		/// <summary>
		/// Passes only the memory index to LinkMemory; the checkbox is not read here, and its
		/// checked state and picture change when the manager raises LinkedMemoriesChanged.
		/// </summary>
		private void chkLink_Click(object sender, EventArgs e)
		{
			int memoryIndex = ((MemoryOperationItem)((AntiAliasCheckBox)sender).Tag).MemoryIndex;
			MemoryOperationManager.LinkMemory(memoryIndex);
		}

		#endregion Protected API

	}
}
