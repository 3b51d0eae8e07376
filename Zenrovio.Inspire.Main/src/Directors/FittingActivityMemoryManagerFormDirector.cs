using System;
using System.Collections.Generic;
using System.Text;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System.Windows.Forms;

using Zenrovio.Shared.Controls.Widgets;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using System.Drawing;
using System.Globalization;

namespace Zenrovio.Inspire.Main.Directors
{
	/// <summary>
	/// Base director for the various directors that manage the Compression/Memory tabs.
	/// </summary>
	public abstract class FittingActivityMemoryManagerFormDirector : FittingMainDirector
	{
		/// <summary>
		/// Memory Operation Manager that orchestrates memory operations between the left and right sides.
		/// </summary>
		private MemoryOperationManager m_memoryOperationManager;
		/// <summary>
		/// Panel that holds the view elements of the compress.
		/// </summary>
		private DoubleBufferedTableLayoutPanel _MainPanel;
		/// <summary>
		/// Flag used to keep track of if the director is handling content events.
		/// </summary>
		private bool m_handlingContentEvents;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="controller"></param>
		public FittingActivityMemoryManagerFormDirector(InspireFittingController controller)
			: base(controller)
		{
		}

		/// <summary>
		/// Shared memory operation manager instance.
		/// </summary>
		protected MemoryOperationManager MemoryOperationManager
		{
			get { return m_memoryOperationManager; }
		}

		/// <summary>
		/// Accesses the private variable that holds the main panel.
		/// Note that this will also ensure it's initialized.
		/// </summary>
		protected DoubleBufferedTableLayoutPanel MainPanel
		{
			get
			{
				if (_MainPanel == null)
				{
					// The panel is created lazily and added to ControlPanel exactly once, so any
					// first access, even from Dispose, attaches it.
					_MainPanel = new DoubleBufferedTableLayoutPanel();
					_MainPanel.Dock = DockStyle.Fill;
					ControlPanel.Controls.Add(_MainPanel);
				}
				return _MainPanel;
			}
		}

		/// <summary>
		/// Gets the title for this panel.
		/// </summary>
		/// <returns></returns>
		protected override string GetTitle()
		{
			return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Modes);
		}

		/// <summary>
		/// Determines if the instrument is compatible for this director or not.
		/// </summary>
		/// <returns></returns>
		protected override bool AreCircuitsIncompatible()
		{
			// This screen is never treated as incompatible with the connected circuits.
			return false;
		}

		/// <summary>
		/// Finish initializing the director.  This should be called before the first use of the
		/// director after it's constructed.
		/// </summary>
		protected override void InitializeDirector()
		{
			// Instrument and side listeners are hooked before the manager exists;
			// State_SideChanged checks _Initialized so it does not call ResetManager too early.
			ForceDirectorToListenToInstrumentChanged();
			EnforceSideRules();

			m_memoryOperationManager = new MemoryOperationManager();
			m_memoryOperationManager.EnvironmentManager.EnvironmentChangeObserver = (IEnvironmentChangeObserver)Controller.EnvironmentChangeObserver;
			// The handler is subscribed before the first ResetManager so the first count change
			// builds the panel content.
			m_memoryOperationManager.MemoryCountChanged += new EventHandler(MemoryOperationManager_MemoryCountChanged);

			ResetManager();

			// This is set last, so a side change during setup skips the manager reset.
			_Initialized = true;
		}

		/// <summary>
		/// Shows this instance.
		/// </summary>
		public override void Show()
		{
			if (null != State && State.CurrentSide == Side.Binaural)
			{
				// Note the crossed names: lefTMemoryCount holds the right instrument's count and
				// rightMemoryCount the left's. If exactly one side has a single memory, the view
				// moves to one side instead of showing binaural.
				int lefTMemoryCount = State.RightContext.Instrument.Memories.Count;
				int rightMemoryCount = State.LeftContext.Instrument.Memories.Count;

				if (lefTMemoryCount == 1 && rightMemoryCount != 1)
				{
					this.State.CurrentSide = Side.Left;
				}
				else if (rightMemoryCount == 1 && lefTMemoryCount != 1)
				{
					this.State.CurrentSide = Side.Right;
				}
			}

			// Initialization is deferred to the first Show; the side adjustment above runs before
			// it so the manager is first reset with the adjusted side.
			if (!Initialized)
			{
				InitializeDirector();
			}

			// Reset on every show so the content reflects any instrument change made while the
			// panel was hidden.
			ResetManager();
			base.Show();
			MainPanel.Show();
		}

		/// <summary>
		/// Sent after the instrument has changed (hearing loss screen changes, general setting changes, etc.)
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void InstrumentChanged(object sender, EventArgs e)
		{
			ResetManager();
		}

		/// <summary>
		/// Hides this instance.
		/// </summary>
		public override void Hide()
		{
			MainPanel.Hide();
			base.Hide();
		}

		/// <summary>
		/// Handles disposing of the director.
		/// </summary>
		public override void Dispose()
		{
			UnbindMemoryManagerEvents();
			ClearControls();
			base.Dispose();
		}

		/// <summary>
		/// Raised when the current side changes.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void State_SideChanged(object sender, EventArgs e)
		{
			base.State_SideChanged(sender, e);
			if (_Initialized)
			{
				ResetManager();
			}
		}

		/// <summary>
		/// Resets the memory manager with the current instrument settings.
		/// </summary>
		private void ResetManager()
		{
			// Reset takes (right, left); a null argument leaves that side out of memory
			// operations.
			switch (State.CurrentSide)
			{
				case Side.Right:
					m_memoryOperationManager.Reset(State.RightContext.Instrument, null);
					break;
				case Side.Left:
					m_memoryOperationManager.Reset(null, State.LeftContext.Instrument);
					break;
				case Side.Binaural:
					m_memoryOperationManager.Reset(State.RightContext.Instrument, State.LeftContext.Instrument);
					break;
			}
		}

		/// <summary>
		/// Clears the controls.
		/// </summary>
		private void ClearControls()
		{
			// Layout is suspended while child controls are removed. Removing index 0 until empty
			// avoids changing the collection while iterating, and each removed control is
			// disposed.
			using (new LayoutSentry(MainPanel, true))
			{
				while (MainPanel.Controls.Count > 0)
				{
					Control pnl = MainPanel.Controls[0];
					MainPanel.Controls.Remove(pnl);
					pnl.Dispose();
				}
			}
		}

		/// <summary>
		/// Create the memory not available part
		/// </summary>
		/// <param name="notAvailableMessage">The message when it's not available</param>
		private void CreateMemoryManagerNotAvailable(string notAvailableMessage)
		{
			Label lblNotAvailable = new AntiAliasLabel();
			lblNotAvailable.Text = notAvailableMessage;
			lblNotAvailable.Name = "lblNotAvailableMessage";
			lblNotAvailable.Font = FontTheme.GetFont(ThemeFont.Message);
			lblNotAvailable.ForeColor = ColorTheme.GetColor(ThemeColor.ManualSectionHeadingText);
			lblNotAvailable.Dock = DockStyle.Fill;
			lblNotAvailable.TextAlign = ContentAlignment.MiddleCenter;
			MainPanel.RowCount = 1;
			MainPanel.ColumnCount = 1;
			MainPanel.Controls.Add(lblNotAvailable, 0, 0);
		}

		/// <summary>
		/// Name of memory control minus "memory index on the end.
		/// </summary>
		/// <param name="baseName"></param>
		/// <param name="memoryIndex"></param>
		/// <returns></returns>
		protected string ComposeMemoryControlName(string baseName, int memoryIndex)
		{
			// Example: base "btnMemory" with index 3 gives "btnMemory3";
			// GetMemoryIndexFromControlName reverses this.
			return baseName + memoryIndex.ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Get the memory's index by the controls name.
		/// </summary>
		/// <param name="baseName">The base name the list provided to build the controls.</param>
		/// <param name="controlName">The name of the control.</param>
		/// <returns></returns>
		protected int GetMemoryIndexFromControlName(string baseName, string controlName)
		{
			// controlName must start with baseName followed only by digits; otherwise
			// Convert.ToInt32 throws a FormatException.
			return (Convert.ToInt32(controlName.Substring(baseName.Length), CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Have the director either handle or not handle the events.
		/// </summary>
		private void HandleContentEvents(bool enable)
		{
			// The flag keeps binding and unbinding idempotent, so repeated count changes never
			// attach the handlers twice.
			if (enable)
			{
				if (!m_handlingContentEvents)
				{
					BindMemoryManagerEvents();
					m_handlingContentEvents = true;
				}
			}
			else
			{
				if (m_handlingContentEvents)
				{
					UnbindMemoryManagerEvents();
					m_handlingContentEvents = false;
				}
			}
		}

		/// <summary>
		/// Raised when the memory operation manager changes the memory count.
		/// </summary>
		private void MemoryOperationManager_MemoryCountChanged(object sender, EventArgs e)
		{
			// The whole panel is rebuilt on every memory-count change.
			ClearControls();

			//If we have one memory, or If we have binaural with so one other side has one memory Do something
			string notAvailableMessage = string.Empty;
			// A single visible memory gives the product-not-applicable notice. In binaural mode
			// with one side at one memory, the one-ear notice is shown instead.
			if (m_memoryOperationManager.VisibleMemoryIndexList.Count == 1)
			{
				notAvailableMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ProductNotApplicable);
			}
			else if (State.CurrentSide == Side.Binaural
				&& (State.RightContext.Instrument.Memories.Count == 1 || State.LeftContext.Instrument.Memories.Count == 1))
			{
				notAvailableMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.OneEarSingleMemory);
			}

			if (notAvailableMessage != string.Empty)
			{
				// Control events are unbound while the notice is shown, so no memory handlers run
				// against a panel without memory controls.
				HandleContentEvents(false);
				CreateMemoryManagerNotAvailable(notAvailableMessage);
			}
			else
			{
				HandleContentEvents(true);
				CreateMultiMemoryBaseControls();
			}
		}

		/// <summary>
		/// Error occurred within the memory operation manager.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="eventArgs"></param>
		protected virtual void EnvironmentManager_MemoryEnvironmentChangeFailure(object sender, MemoryEnvironmentChangeFailureEventArgs eventArgs)
		{
			string strError = string.Empty;
			// Each side contributes a line only when its message is non-empty; when both are empty
			// the box is shown with empty text.
			if ((eventArgs.RightMessage != null) && (eventArgs.RightMessage.Length > 0))
			{
				strError = UITranslator.GetString(InspireStringEnums.InspireStringKeys.RightEar) + 
					": " + eventArgs.RightMessage + "\n";
			}
			if ((eventArgs.LeftMessage != null)  && (eventArgs.LeftMessage.Length > 0))
			{
				strError = strError + UITranslator.GetString(InspireStringEnums.InspireStringKeys.LeftEar) + 
					": " + eventArgs.LeftMessage;
			}

			CustomMessageBox cmb = new CustomMessageBox(strError, 
				UITranslator.GetString(InspireStringEnums.InspireStringKeys.NoChange), System.Windows.Forms.MessageBoxButtons.OK, 
				CustomMessageBoxIcon.Warning);
			cmb.Show();
		}

		/// <summary>
		/// Create the base collection of controls for the version/age of Inspire.
		/// </summary>
		protected abstract void CreateMultiMemoryBaseControls();

		/// <summary>
		/// Hook up the events for the controls.
		/// </summary>
		protected abstract void BindMemoryManagerEvents();

		/// <summary>
		/// Unhook the events for the controls.
		/// </summary>
		protected abstract void UnbindMemoryManagerEvents();
	}
}
