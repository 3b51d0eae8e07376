/*
 * Binds an ExpertAssistantManager to a WinForms control panel for the fitting screen. It resets
 * the manager from the fitting model's current side, instrument and memory. When a binaural reset
 * is refused, it switches from the normal controls to a different-circuits message. Controls are
 * registered by key in DirectedControls, which both the event handlers and the show/hide sweeps
 * read, so subclasses must register the keys the handlers look up. Decorate must run before any
 * reset, because the visibility step uses the message container that Decorate creates. Memory,
 * instrument and best-fit events all route through ResetExpertAssistant, and memory and instrument
 * events then reapply the enable rule for the current side.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;

using Zenrovio.Framework.Logging;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Fitting.ExpertAssistant;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Main.MediaPlayer;
using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Shared.Controls.LayoutMgr;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;

using InspireStringEnums;


namespace Zenrovio.Inspire.Main.Directors
{
	public class FittingExpertAssistantDecoratorBase : IDisposable
	{
		#region Member Fields

		private InspireFittingController fittingController;
		/// <summary>
		/// Keyed by control name. Hashtable.Add throws on a duplicate key, so each key can be
		/// registered only once; Decorate checks Contains before adding its container.
		/// </summary>
		private Hashtable _DirectedControls = new Hashtable(10);
		private bool _AppliedDecoration;
		/// <summary>
		/// Set when a binaural reset is refused, then read and cleared by EnforceControlVisibility
		/// within the same ResetExpertAssistant call.
		/// </summary>
		private bool _lastResetCausedException;
		
		protected ExpertAssistantManager m_ea;
		protected TableLayoutPanel m_mainControlPanel;
		protected int m_itemSize;
		/// <summary>
		/// While true, selection changes in the category combo are not pushed back to the manager,
		/// so callers can refill or reselect the combo without changing the selected category.
		/// </summary>
		protected bool m_suppressSelectedCategoryChanged;
		protected GeneralTabUserPreferencesFacade m_generalUserPreferences = null;

		#endregion Member Fields

		#region Constructors

		public FittingExpertAssistantDecoratorBase(ExpertAssistantManager ea, TableLayoutPanel controlPanel, InspireFittingController controller)
		{
			m_ea = ea;
			m_mainControlPanel = controlPanel;
			// Registering the panel here makes it part of every ForceShow and ForceHide sweep.
			DirectedControls.Add("controlPanel", controlPanel);
			fittingController = controller;

			m_generalUserPreferences = new GeneralTabUserPreferencesFacade();
			_PFSToolTip = PFSToolTip.CreateToolTip(controlPanel);
			}
		#endregion Constructors

		
		#region Properties

		public PFSToolTip ToolTip
		{
			get
			{
				return _PFSToolTip;
			}
		}
		private PFSToolTip _PFSToolTip;

		protected InspireFittingController Controller
		{
			get
			{
				return this.fittingController;
			}
		}

		protected FittingModel State
		{
			get
			{
				return Controller.Model;
			}
		}

		protected Hashtable DirectedControls
		{
			get
			{
				return _DirectedControls;
			}
		}

		protected bool AppliedDecoration
		{
			get
			{
				return _AppliedDecoration;
			}set
			{
				_AppliedDecoration = value;
			}
		}
		public Control ContainerDiffCircuits
		{
			get
			{
				return _ContainerDiffCircuits;
			}
		}
		private LayoutControl _ContainerDiffCircuits;
		#endregion Properties

		
		#region Virtual Methods

		public virtual void Decorate()
		{
			// The container is built only on the first call. Later calls, such as the director's
			// Decorate on each Show, reuse it and only reapply the flag and the enable rule.
			if (DirectedControls.Contains("ContainerDiffCircuits") == false)
			{
				GridLayout layoutManager = new GridLayout(1, 1,
					GridLayout.LayoutStyle.Fixed, GridLayout.LayoutStyle.Fixed);
                layoutManager.DefaultCellStyle = new GridLayout.CellStyle(GridLayout.HAlign.Center, GridLayout.VAlign.Middle);
				// Pads the grid's bottom by the main panel's Top offset within its parent, so the
				// centred label sits in a cell shortened by that amount.
				layoutManager.TableStyle.BottomPadding = m_mainControlPanel.Top;
				_ContainerDiffCircuits = new LayoutControl(layoutManager);
				_ContainerDiffCircuits.Name = "ContainerDiffCircuits";
				_ContainerDiffCircuits.Dock = DockStyle.Fill;

				using (new LayoutSentry(_ContainerDiffCircuits, true))
				{
					AntiAliasLabel label = new AntiAliasLabel();
					label.Text = UITranslator.GetString(InspireStringKeys.EXPERTASSISTANT_DifferentCircuits);
					label.Name = "lblDifferentCircuits";
					label.Font = FontTheme.GetFont(ThemeFont.LARGE);
					label.ForeColor = ColorTheme.GetColor(ThemeColor.HEADER);
					label.BackColor = Color.Transparent;
					label.AutoSize = true;
					_ContainerDiffCircuits.Controls.Add(label);
					// Starts hidden. Only EnforceControlVisibility shows it, after a refused
					// binaural reset.
					_ContainerDiffCircuits.Visible = false;
				}


				// Added to the main panel's parent as a sibling filling the same area, so it can
				// stay visible while the main panel itself is hidden.
				m_mainControlPanel.Parent.Controls.Add(_ContainerDiffCircuits);
				DirectedControls.Add(_ContainerDiffCircuits.Name, _ContainerDiffCircuits);
			}
			AppliedDecoration = true;
			EnforceMemoryDisabledRules();
		}

		public virtual void UnDecorate()
		{
			AppliedDecoration = false;
		}

		#endregion Virtual Methods

		#region Methods

		protected void ResetExpertAssistant(ExpertAssistantMode mode)
		{
			// Cleared first so that a refusal from an earlier reset cannot carry over.
			_lastResetCausedException = false;
			switch (this.State.CurrentSide)
			{
				case Side.Right:
					// For a single side, the other side gets a null instrument and memory index 0.
					m_ea.Reset(State.RightContext.Instrument, null, State.RightContext.CurrentMemoryIndex, 0, mode);
					break;
				case Side.Left:
					m_ea.Reset(null, State.LeftContext.Instrument, 0, State.LeftContext.CurrentMemoryIndex, mode);
					break;
				case Side.Both:
					try
					{
						m_ea.Reset(State.RightContext.Instrument, State.LeftContext.Instrument,
						State.RightContext.CurrentMemoryIndex, State.LeftContext.CurrentMemoryIndex, mode);
					}
					catch (AidsDoNotSupportBinauralExpertAssistantException)
					{
						// A device pair that cannot run the binaural expert assistant is not
						// treated as an error here. The failure is logged, and the flag makes the
						// visibility step swap in the different-circuits message.
						BasicLogManager.GetLogger(this.GetType()).SwallowedExceptionDebug(1, "");
						_lastResetCausedException = true;
					}
					catch (Exception)
					{
						throw;
					}

					break;
			}

			// The subclass hook runs after the manager is reset but before visibility is decided.
			DoSpecialResetActivities();

			EnforceControlVisibility();
		}

		protected virtual void DoSpecialResetActivities()
		{
			// Do nothing
		}

		/// <summary>
		/// Needs Decorate to have run, since it dereferences the message container.
		/// </summary>
		private void EnforceControlVisibility()
		{
			if (!_lastResetCausedException)
			{
				// DirectedControls also holds the message container, so ForceShow shows it too.
				// The Hide that follows must come after ForceShow to leave the container hidden.
				ForceShow();
				_ContainerDiffCircuits.Hide();
			}
			else
			{
				// ForceHide also hides the message container, so the Show that follows must come
				// after it to reveal the message.
				ForceHide();
				_ContainerDiffCircuits.Show();
				_lastResetCausedException = false;
			}
		}

		private void ForceShow()
		{
			foreach (Control control in this.DirectedControls.Values)
			{
				control.Show();
			}
		}

		private void ForceHide()
		{
			foreach (Control control in this.DirectedControls.Values)
			{
				control.Hide();
			}
		}


		protected void cboCategories_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Requires a subclass to have registered its combo under the key cboCategories.
			ComboBox cboCategories = (ComboBox)DirectedControls["cboCategories"];
			if (!m_suppressSelectedCategoryChanged)
				m_ea.SelectedCategory = (Category)cboCategories.SelectedItem;
		}

		protected void ExpertCategoryListChanged(object sender, EventArgs e)
		{
			ComboBox cboCategories = (ComboBox)DirectedControls["cboCategories"];
			// Rebuilt from scratch in the manager's order each time the category list changes.
			cboCategories.Items.Clear();
			foreach (Category category in m_ea.Categories)
			{
				cboCategories.Items.Add(category);
			}

		}

		protected void ExpertHistoryListChanged(object sender, EventArgs e)
		{
			ListBox lbHistory = (ListBox)DirectedControls["lbHistory"];
			lbHistory.Items.Clear();
            //TT16535 - setting item size needs to be initializing for setting Horizontal Extent of ListBox
            m_itemSize = 0;
            // Added in reverse order, so the last entry of HistoryList appears at the top of the
            // listbox.
            for (int index = m_ea.HistoryList.Count - 1; index >= 0; --index)
			{
				lbHistory.Items.Add(m_ea.HistoryList[index]);
			}

		}

		protected void lbHistory_DrawItem(object sender, DrawItemEventArgs e1)
		{
			// Rebuilt with DrawItemState.None, so the background and focus rectangle are drawn in
			// the unselected style whatever the real state is.
			DrawItemEventArgs e = new DrawItemEventArgs(e1.Graphics, e1.Font, e1.Bounds, e1.Index, DrawItemState.None);

			using (Brush brush = new SolidBrush(e.ForeColor))
			{
				ListBox lbHistory = (ListBox)sender;
				e.DrawBackground();
				e.DrawFocusRectangle();

				// A negative index means there is no item, so the control's Text is drawn instead.
				if (e.Index < 0)
				{
                    e.Graphics.DrawString(lbHistory.Text, e.Font, brush, e.Bounds.Left, e.Bounds.Top);
				}
				else
				{
					SizeF sizeOfItem;

					if (lbHistory.Items[e.Index] is HistoryListItem)
					{
						Image itemImage;
						int imageWidth;

						HistoryListItem item = (HistoryListItem)lbHistory.Items[e.Index];

						switch (item.SidesAppliedTo)
						{
							case Side.Right:
							case Side.Left:
							case Side.Both:
                                itemImage = SideSmallImageList.GetSideImage(item.SidesAppliedTo);
								imageWidth = itemImage.Width;
								break;

							// Items with no side get no image but still reserve 16 pixels, so
							// their text lines up with the rows that have images.
							default:
								imageWidth = 16;
								itemImage = null;
								break;
						}

						if (itemImage != null)
							e.Graphics.DrawImage(itemImage, e.Bounds.Left, e.Bounds.Top, imageWidth, Math.Min(e.Bounds.Height, itemImage.Height));
						FontStyle style = FontStyle.Regular;
						if (item.StrikeThrough == true)
						{
							style |= FontStyle.Strikeout;
						}
						if (item.Bold == true)
						{
							style |= FontStyle.Bold;
						}
						using (Font font = new Font(e.Font, style))
						{
							e.Graphics.DrawString(item.Text, font, brush, e.Bounds.Left + imageWidth, e.Bounds.Top);
							sizeOfItem = e.Graphics.MeasureString(item.Text, font);
						}
						// Example: an image 16 wide and text measured at 120.4 gives 120, so
						// m_itemSize grows to 136 if it was smaller.
						int itemWidth = Convert.ToInt32(sizeOfItem.Width);

						if (m_itemSize < imageWidth + itemWidth)
							m_itemSize = imageWidth + itemWidth;
					}
					else
					{
						e.Graphics.DrawString(lbHistory.GetItemText(lbHistory.Items[e.Index]), e.Font, brush, e.Bounds.Left, e.Bounds.Top);
						sizeOfItem = e.Graphics.MeasureString(lbHistory.GetItemText(lbHistory.Items[e.Index]), e.Font);
						int itemWidth = Convert.ToInt32(sizeOfItem.Width);

						if (m_itemSize < itemWidth)
							m_itemSize = itemWidth;
					}
				} 

            

				// m_itemSize only grows while drawing and is reset to 0 when the list is rebuilt.
				// The horizontal scroll extent therefore fits the widest item drawn since the last
				// rebuild.
				lbHistory.HorizontalExtent = m_itemSize;
			}
		}

		protected void State_MemoryChanged(int memoryIndex, Side side)
		{
			// A memory switch re-runs the reset in the manager's current mode, then reapplies the
			// enable rule for the new memory.
			ResetExpertAssistant(m_ea.ExpertAssistantMode);
			EnforceMemoryDisabledRules();
		}

		protected void State_CurrentMemoryEnabledChanged(object sender, EventArgs e)
		{
			EnforceMemoryDisabledRules();
		}

		protected void EnforceSideRules()
		{
			EnforceMemoryDisabledRules();
		}

		protected void EnforceMemoryDisabledRules()
		{
			// Disables the whole main panel when the current memory is disabled on the active
			// side, using the binaural context when both sides are active. Any other Side value
			// leaves the panel unchanged.
			switch (this.State.CurrentSide)
			{
				case Side.Right:
					this.m_mainControlPanel.Enabled = State.RightContext.IsCurrentMemoryEnabled;
					break;

				case Side.Left:
					this.m_mainControlPanel.Enabled = State.LeftContext.IsCurrentMemoryEnabled;
					break;

				case Side.Both:
					m_mainControlPanel.Enabled = State.BinauralContext.IsCurrentMemoryEnabled;
					break;
			}
		}

		protected void InstrumentChanged(object sender, EventArgs e)
		{
			ResetExpertAssistant(m_ea.ExpertAssistantMode);
			EnforceMemoryDisabledRules();
		}

		protected void BestFitComplete(object sender, EventArgs e)
		{
			ResetExpertAssistant(m_ea.ExpertAssistantMode);
		}

		protected virtual void ExpertExecuteCustomFunction(object sender, ExecuteCustomFunctionEventArgs e)
		{
			// Only the feedback-cancellation custom function is handled; any other function ID
			// leaves e untouched.
			if (e.FunctionID == (int)Zenrovio.Hia.Fitting.ExpertAssistant.Functions.Custom_InitializeFeedbackCancellation)
			{
				try
				{
					// Success is reported only if the completion event fires with
					// OperationComplete before NavigateToView returns. The handler is removed in
					// finally, so a later completion is not seen.
					_LastAFICompleted = false;
					this.ActiveFeedbackInterceptManager.FeatureCommandCompleted += ActiveFeedbackInterceptFormDirector_AFICompleted;
					AppController.Instance.SessionController.FittingController.NavigateToView(FittingViewType.ActiveFeedbackIntercept);
					e.FunctionSucceeded = _LastAFICompleted;
				}
				finally
				{
					this.ActiveFeedbackInterceptManager.FeatureCommandCompleted -= ActiveFeedbackInterceptFormDirector_AFICompleted;
				}
			}
		}

		private IFeatureCommandExecutor ActiveFeedbackInterceptManager
		{
			get
			{
				return CurrentViewManager.Instance.BoundFittingState.FittingDataManager.ActiveFeedbackInterceptManager;
			}
		}

		private void ActiveFeedbackInterceptFormDirector_AFICompleted(object sender, FeatureCommandCompletedEventArgs e)
		{
			_LastAFICompleted = (e.FeatureCommandCompletedStatus == FeatureCommandCompletedStatus.OperationComplete);
		}
		private bool _LastAFICompleted = false;


		protected void RunMediaPlayer()
		{
			// Nothing is launched while an undo or redo is being replayed.
			if (UndoRedoManager.IsUndoInProcess ||
				UndoRedoManager.IsRedoInProcess)
			{
				return;
			}
			// SelectedComplaint is dereferenced here, so a complaint must already be selected.
			MediaPlayerManager.Instance.ShowFromExpertAssistant(m_ea.SelectedComplaint.AudioFileName, this.m_generalUserPreferences.LaunchMediaPlayerAutomatically);
		}

		protected static void StopTrackingAllExpertAssistantManagers()
		{
			// Matches are copied to a list first, so removal does not happen while the query is
			// still enumerating the same collection. The method is static and global: it drops
			// every tracked ExpertAssistantManager, not only this decorator's.
			List<UndoItemToTrack> eaUndoItemsTo =
				(from item in GlobalFittingData.Instance.UndoMgr.UndoItemsToTrack
				 where item.UndoItem is ExpertAssistantManager
				 select item).ToList();
			foreach (UndoItemToTrack item in eaUndoItemsTo)
			{
				GlobalFittingData.Instance.UndoMgr.UndoItemsToTrack.Remove(item);
			}
		}

		public virtual void Dispose()
		{
			StopTrackingAllExpertAssistantManagers();
		}
		#endregion Methods
	}
}
