/*
 * Builds and maintains a memory-selection panel in which each memory index gets a toggle button,
 * an environment combo box and a music-transition checkbox, laid out in a table grid.
 * CreateMultiMemoryBaseControls fills two hashtables that the later event handlers use to find
 * controls by memory index or by composed control name. Model events refresh combo contents and
 * keep the current memory's button active, and handlers are detached around these programmatic
 * changes so they are not sent back to the model. User actions flow the other way: committing a
 * combo selection sets that memory's environment, and activating a button switches the current
 * memory under a wait cursor. Show and Hide adjust a shared incompatible-window counter, so the
 * two calls must stay paired.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using static Zenrovio.Inspire.Framework.MVC.FittingModel;
using Zenrovio.Shared.Controls.Widgets;
using CustomWindowModalStateManager = Zenrovio.Shared.Controls.WPF.CustomWindowModalStateManager;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;

namespace Zenrovio.Inspire.Main.Directors
{
	public class FittingMemoryManagerStandardFormDirector : FittingActivityMemoryManagerFormDirector
	{
		/// <summary>
		/// Each base name is joined with a memory index by ComposeMemoryControlName, and
		/// cboEnvironment_SelectionChangeCommitted recovers the index with
		/// GetMemoryIndexFromControlName and the same base, so both sides must use the same
		/// constant.
		/// </summary>
		private const string baseEnvironmentComboName = "cboEnvironmentCombo";
		private const string baseEnableMTCheckboxName = "chkEnableMT";                

		#region Private Fields

		/// <summary>
		/// Keyed by composed combo name and rebuilt by CreateMultiMemoryBaseControls;
		/// EnvironmentListItemsChanged looks up every index in AllMemoryIndices here.
		/// </summary>
		private Hashtable _ComboControls = new Hashtable();
		/// <summary>
		/// Keyed by memory index; State_MemoryChanged finds the button to activate here.
		/// </summary>
		private Hashtable _MemoryButtons = new Hashtable();

		#endregion

		public FittingMemoryManagerStandardFormDirector(InspireFittingController controller) : base(controller)
		{
		}

		public override void Show()
		{
			// Incremented before showing; Hide decrements it again.
			CustomWindowModalStateManager.Instance.IncrementIncompatibleWindowCount();
			base.Show();
		}

		public override void Hide()
		{
			CustomWindowModalStateManager.Instance.DecrementIncompatibleWindowCount();
			base.Hide();
		}
		
		private SelfManagedSideImagedCheckBox CreateEnableMTCheckboxManager(int memoryIndex)
		{
			// The checkbox is bound to the wrapper for this memory, and its name is made unique
			// per memory.
			SelfManagedSideImagedCheckBox manager = new SelfManagedSideImagedCheckBox(InspireStringKeys.IV_ENABLE_MUSIC_TRANSITION,
				State.CurrentSide,
				MemoryOperationManager.EnvironmentManager.GetEnableMTWrapper(memoryIndex));
			manager.CheckBox.Name = ComposeMemoryControlName(baseEnableMTCheckboxName, memoryIndex);
			manager.Label.Font = FontTheme.GetFont(ThemeFont.Small);

			return manager;
		}

		protected override void CreateMultiMemoryBaseControls()
		{
			// Hashtable.Add throws on a duplicate key, so entries from an earlier build must be
			// cleared first.
			_ComboControls.Clear();
			_MemoryButtons.Clear();

			int totalMemories = MemoryOperationManager.EnvironmentManager.AllMemoryIndices.Count;

			using (new LayoutSentry(MainPanel, true))
			{
				// These give the program expectation on what the width of the controls created below
				// will be. Being able to set this to 'Percent, 50' would be much better than using
				// 'AutoSize'.
				//
				const int controlWidth = 3;

				// Need to make sure that we have the correct number of columns and rows
				MainPanel.RowCount = 4;
				MainPanel.RowStyles.Clear();
				// Rows are a 50 percent top spacer, an AutoSize row for even indices, one for odd
				// indices and a 50 percent bottom spacer; the header sits in the top spacer row.
				MainPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50));
				MainPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
				MainPanel.RowStyles.Add(new RowStyle(SizeType.AutoSize));
				MainPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 50));

				MainPanel.ColumnStyles.Clear();
				MainPanel.ColumnCount = 1;
				MainPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));

				// Each pair of memories adds three AutoSize columns for button, combo and checkbox
				// plus a 50 percent spacer. An odd memory count gets a group of columns for its
				// last memory, whose controls are placed at the column computed below.
				for (int i = 0; i < (totalMemories + 1) / 2; ++i)
				{
					// With three memories the loop runs twice, so ColumnCount grows from 1 to 5 to
					// 9.
					MainPanel.ColumnCount = MainPanel.ColumnCount + controlWidth + 1;

					MainPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
					MainPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
					MainPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
					MainPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
				}

				// ------------------ CREATE HEADER VALUES ------------------
				DoubleBufferedTableLayoutPanel memoryLayout = new DoubleBufferedTableLayoutPanel();
				memoryLayout.ColumnCount = 3;
				memoryLayout.ColumnStyles.Clear();
				// The 20/60/20 split keeps the header label in the centre column.
				memoryLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20));
				memoryLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60));
				memoryLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 20));
				memoryLayout.Dock = DockStyle.Fill;
				
				Label lbl = new AntiAliasLabel();
				lbl.Text = UITranslator.GetString(InspireStringKeys.IV_ENVIRONMENT);
				lbl.TextAlign = ContentAlignment.TopLeft;
				lbl.Font = FontTheme.GetFont(ThemeFont.MediumBold);
				lbl.Dock = DockStyle.Top;
				// This later alignment replaces the TopLeft set above.
				lbl.TextAlign = ContentAlignment.MiddleCenter;
				memoryLayout.Controls.Add(lbl, 1, 0);

				MainPanel.Controls.Add(memoryLayout, 0, 0);
				// The span uses the final ColumnCount, so it must follow the column loop.
				MainPanel.SetColumnSpan(memoryLayout, MainPanel.ColumnCount);
				
				// ------------------ CREATE MEMORY DETAIL VALUES ------------------

				#region Add Buttons And ComboBoxes
				foreach (int index in MemoryOperationManager.EnvironmentManager.AllMemoryIndices)
				{
					int row = 1 + (index % 2);
					// Even indices go to row 1 and odd ones to row 2, and each pair shifts four
					// columns: index 0 is row 1 col 1, index 1 row 2 col 1, index 2 row 1 col 5,
					// index 3 row 2 col 5; the fourth column of each group is the spacer.
					int col = 1 + (controlWidth + 1) * (index / 2);

					//first column is the memory button
					GraphicToggleButton newButton = new GraphicToggleButton();

					ThemeManager.Instance.ApplyTheme(newButton, ButtonTheme.PrimaryOutlined);
					newButton.Text = (index + 1).ToString(CultureInfo.CurrentCulture);
					// btnMemory_Toggled reads this index back with an (int) cast.
					newButton.Tag = index;
					newButton.TextAlign = ContentAlignment.MiddleCenter;

					if (State.CurrentMemoryIndex == index)
					{
						newButton.Active = true;
					}

					// The handler is attached only after Active is set above, so the initial state
					// cannot reach btnMemory_Toggled.
					newButton.Toggled += btnMemory_Toggled;
					_MemoryButtons.Add(index, newButton);
					//second column is the environment combo box
					DoubleComboBox comboBox = new DoubleComboBox();
					ToolTip.SetToolTip(comboBox, UITranslator.GetString(InspireStringKeys.IV_ENVIRONMENT_TOOLTIP));
					comboBox.Name = ComposeMemoryControlName(baseEnvironmentComboName, index);
					comboBox.Width = 180;
					comboBox.DropDownStyle = ComboBoxStyle.DropDownList;
					comboBox.SelectionChangeCommitted += cboEnvironment_SelectionChangeCommitted;
					comboBox.ImageList = null;
					comboBox.DrawMode = DrawMode.OwnerDrawFixed;
					// The key equals the name EnvironmentListItemsChanged composes for its lookup.
					_ComboControls.Add(comboBox.Name, comboBox);

					//third column is the Music Transition checkbox
					SelfManagedSideImagedCheckBox musicTransitionCheckBox = CreateEnableMTCheckboxManager(index);
					musicTransitionCheckBox.SideDisplaying = State.CurrentSide;

					Control[] memoryControls = new Control[] {newButton, comboBox, musicTransitionCheckBox.Control};

					#region Set up controls for memory item
					// Controls are centred vertically on the tallest one: with heights 30 and 21,
					// the 21 one gets top margin 3 + (30 - 21) / 2 = 7.
					int maxControlHeight = 0;
					foreach (Control item in memoryControls)
					{
						if (item.Height > maxControlHeight)
						{
							maxControlHeight = item.Height;
						}

						// col++ moves the three controls into consecutive columns.
						MainPanel.Controls.Add(item, col++, row);
					}

					foreach (Control item in memoryControls)
					{
						int targetTopMargin = (maxControlHeight - item.Height) / 2;
						item.Margin = new Padding(3, 3 + targetTopMargin, 3, 3);
					}
					#endregion // Set up controls for memory item
				}
				#endregion
			}
		}

		//register memory manager events here with Fitting Model
		protected override void BindMemoryManagerEvents()
		{
			// UnbindMemoryManagerEvents must detach exactly these three handlers.
			MemoryOperationManager.EnvironmentManager.EnvironmentListItemsChanged += EnvironmentManager_EnvironmentListItemsChanged;
			State.MemoryChanged += State_MemoryChanged;
			MemoryOperationManager.EnvironmentManager.MemoryEnvironmentChangeFailure += EnvironmentManager_MemoryEnvironmentChangeFailure;
		}

		protected override void UnbindMemoryManagerEvents()
		{
			MemoryOperationManager.EnvironmentManager.EnvironmentListItemsChanged -= EnvironmentManager_EnvironmentListItemsChanged;
			State.MemoryChanged -= State_MemoryChanged;
			MemoryOperationManager.EnvironmentManager.MemoryEnvironmentChangeFailure -= EnvironmentManager_MemoryEnvironmentChangeFailure;
		}

		/// <summary>
		/// For each memory, writes the environment list into its combo, reusing items where
		/// possible, then selects the entries whose SelectedSide fits the displayed side.
		/// </summary>
		private void EnvironmentManager_EnvironmentListItemsChanged(object sender, EventArgs e)
		{
			foreach (int index in MemoryOperationManager.EnvironmentManager.AllMemoryIndices)
			{
				EnvironmentListItems items = MemoryOperationManager.EnvironmentManager.GetEnvironmentListItems(index);
				int itemsCount = items.Count;

				/* 
				 * Updates the selected memory program name
				 */
				string comboName = ComposeMemoryControlName(baseEnvironmentComboName, index);
				DoubleComboBox comboBox = (DoubleComboBox)_ComboControls[comboName];
				// Detached so the selection changes below are not sent back through
				// SetSelectedEnvironment; it is reattached after the indices are set.
				comboBox.SelectionChangeCommitted -= cboEnvironment_SelectionChangeCommitted;

				// The secondary selection is cleared before the items may be cleared.
				comboBox.SelectedIndex2 = -1;

				bool addNewItems = false;

				// Verify that the combo box has the correct number of items
				// Otherwise, recreate the items
				if (itemsCount != comboBox.Items.Count)
				{
					comboBox.Items.Clear();
					addNewItems = true;
				}

				// Update the index of the correct memory to display
				int indexSideOrBoth = -1, indexOtherSide = -1;
				for (int i = 0; i < itemsCount; ++i)
				{
					EnvironmentListItem item = items[i];
					string displayedValue = "";

					// An item whose SupportedSide is none of the three cases keeps an empty text.
					switch (item.SupportedSide)
					{
						case Side.Right:
							displayedValue = item.RightText;
							break;

						case Side.Left:
							displayedValue = item.LeftText;
							break;

						case Side.Both:
							// For RightText "A" and LeftText "B" selected for Both or None this
							// shows "A/B"; with equal texts one side's text is shown.
							if (item.RightText != item.LeftText)
							{
								if (item.SelectedSide == Side.Both || item.SelectedSide == Side.None)
									displayedValue = item.RightText + "/" + item.LeftText;
								else if (item.SelectedSide == Side.Right)
									displayedValue = item.RightText;
								else
									displayedValue = item.LeftText;
							}
							else if (item.SelectedSide == Side.Right)
								displayedValue = item.RightText;
							else
								displayedValue = item.LeftText;

							break;
					}
					DoubleComboBoxItem boxItem;
					if (addNewItems)
					{
						boxItem = new DoubleComboBoxItem(displayedValue);
						comboBox.Items.Add(boxItem);
					}
					else
					{
						boxItem = (DoubleComboBoxItem)comboBox.Items[i];
						boxItem.Text = displayedValue;
					}

					// cboEnvironment_SelectionChangeCommitted reads this item back from the Tag.
					boxItem.Tag = item;

					// An exact side match counts here, and with one side shown an item
					// selected for Both is also picked as that side's selection.
					if (item.SelectedSide == State.CurrentSide
						|| (item.SelectedSide == Side.Both
							&& (State.CurrentSide == Side.Right || State.CurrentSide == Side.Left)))
					{
						indexSideOrBoth = i;
					}

					// With both sides shown, a right selection goes to the primary index and a
					// left one to the secondary, each marked by a side image; since later items
					// overwrite earlier ones, the last match wins, and an item selected for Both
					// also matched the primary test above.
					if (State.CurrentSide == Side.Both)
					{
						switch (item.SelectedSide)
						{
							case Side.Right:
								indexSideOrBoth = i;
								boxItem.Image = SideImagedCheckBox.GetSideImage(Side.Right);
								break;

							case Side.Left:
								indexOtherSide = i;
								boxItem.Image = SideImagedCheckBox.GetSideImage(Side.Left);
								break;

							case Side.Both:
								boxItem.Image = SideImagedCheckBox.GetSideImage(Side.Both);
								break;

							default:
								boxItem.Image = null;
								break;
						}
					}
				}

				// Either index stays -1, meaning no selection, when no item matched.
				comboBox.SelectedIndex = indexSideOrBoth;
				comboBox.SelectedIndex2 = indexOtherSide;

				// Reset selection change logic
				comboBox.SelectionChangeCommitted += cboEnvironment_SelectionChangeCommitted;
			}
		}

		#region Overriding Base Class Methods

		protected override void EnvironmentManager_MemoryEnvironmentChangeFailure(object sender,
			MemoryEnvironmentChangeFailureEventArgs eventArgs)
		{
			// The base handling runs first, then the combos are rebuilt so they show the
			// environment manager's current selection rather than the failed choice.
			base.EnvironmentManager_MemoryEnvironmentChangeFailure(sender, eventArgs);
			//updating the combo boxes
			EnvironmentManager_EnvironmentListItemsChanged(this, EventArgs.Empty);
		}

		#endregion

		/// <summary>
		/// Only memoryIndex is used; the side argument is ignored.
		/// </summary>
		private void State_MemoryChanged(int memoryIndex, Side side)
		{
			// Make this button active
			GraphicToggleButton newButton = (GraphicToggleButton)_MemoryButtons[memoryIndex];

			if (!newButton.Active)
			{
				// Detached so the programmatic activation does not run btnMemory_Toggled and
				// change memory again.
				newButton.Toggled -= btnMemory_Toggled;
				newButton.Active = true;
				newButton.Toggled += btnMemory_Toggled;
			}

			// Make all other buttons inactive
			foreach (GraphicToggleButton button in _MemoryButtons.Values)
			{
				// All other active buttons are switched off the same way, leaving only the new
				// memory's button active.
				if (!button.Equals(newButton) && button.Active)
				{
					button.Toggled -= btnMemory_Toggled;
					button.Active = false;
					button.Toggled += btnMemory_Toggled;
				}
			}
		}

		private void cboEnvironment_SelectionChangeCommitted(object sender, EventArgs e)
		{
			// Both the memory index and the chosen item come from data set up by
			// CreateMultiMemoryBaseControls and EnvironmentListItemsChanged.
			int memoryIndex = GetMemoryIndexFromControlName(
				baseEnvironmentComboName, ((DoubleComboBox)sender).Name);
			EnvironmentListItem item =
				(EnvironmentListItem)((DoubleComboBoxItem)((DoubleComboBox)sender).SelectedItem).Tag;

			MemoryOperationManager.EnvironmentManager.SetSelectedEnvironment(memoryIndex, item);
		}

		private void btnMemory_Toggled(object sender, EventArgs e)
		{
			GraphicToggleButton button = (GraphicToggleButton)sender;
			int targetMemoryIndex = (int)button.Tag;
			
			// Active here means the user selected this memory, so the model is switched to it on
			// the current side.
			if (button.Active)
			{
				InspireController.Instance.View.SetCursor(CursorType.Wait);

				try
				{
					// this time consuming operation should be shown by a wait-cursor
					State.SetCurrentMemoryWithMediation(State.CurrentSide, targetMemoryIndex);
				}
				finally
				{
					// Restored in finally so the wait cursor is cleared even if the memory change
					// throws.
					InspireController.Instance.View.RestoreCursor(CursorType.Wait);
				}
			}
			// toggle back to inactive not allowed
			else if (State.CurrentMemoryIndex == targetMemoryIndex)
			{
				// The user tried to deactivate the current memory's button, so it is switched back
				// on without raising the handler; deactivating any other button needs no action.
				button.Toggled -= btnMemory_Toggled;
				button.Active = true;
				button.Toggled += btnMemory_Toggled;
			}
		}
	}
}
