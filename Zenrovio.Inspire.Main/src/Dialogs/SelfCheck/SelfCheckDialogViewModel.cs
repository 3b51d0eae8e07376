/*
 * Coordinates the self-check dialog: it connects the buttons view model, the self-diagnosis panel
 * and the SelfDiagnosisManager's baseline and test executors. The owner assigns SelfCheckManager,
 * Controller and ChildPanel. SetActive then wires all events and computes the initial button
 * state, and SetInactive unwires them. A Begin click runs either the baseline or the test
 * executor, depending on the panel's IsSetBaselineSelected; a Cancel click cancels the matching
 * executor. While an executor runs, the button is in cancel mode and side changes are blocked;
 * completion restores both. Close clicks are passed on as the CloseSelfCheck event.
 */
using System;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Zenrovio.DataTracking;
using Zenrovio.DataTracking.DataTrackingObjects;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.Main.FittingPanels;
using Zenrovio.Shared.Controls.WPF;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Dialogs.SelfCheck
{
	/// <summary>
	/// NonShared makes each MEF import receive its own instance, so every dialog gets fresh event
	/// wiring and state.
	/// </summary>
	[Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class SelfCheckDialogViewModel : BinauralFittingViewModel
	{
		private SelfCheckButtonsViewModel _ButtonsViewModel;
		private SelfDiagnosisPanel childPanel;
		private bool _SideCHangeAllowed;
		private SelfDiagnosisManager _SelfCheckManager;
		/// <summary>
		/// Cached from Controller.Model by the Controller setter; it is passed to the panel's
		/// Initialize and Update.
		/// </summary>
		private FittingModel _Model;
		private InspireFittingController _Controller;

		[ImportingConstructor()]
		public SelfCheckDialogViewModel(IFittingViewModelContext context)
			: base(context)
		{
			// Live fitting means at least one present instrument has source RTM. For example, a
			// null left and an RTM right give true, and two null instruments give false. The
			// result sets the run command's initial enablement.
			bool isLiveFitting = ((context.LeftInstrument != null &&
								   context.LeftInstrument.Source ==
								   FittingInstrumentSource.RTM) ||
								  (context.RightInstrument != null &&
								   context.RightInstrument.Source ==
								   FittingInstrumentSource.RTM));
			this.ButtonsViewModel = new SelfCheckButtonsViewModel(isLiveFitting);
			this.SideChangeAllowed = true;
		}

		public SelfCheckButtonsViewModel ButtonsViewModel
		{
			get { return this._ButtonsViewModel; }
			set
			{
				this._ButtonsViewModel = value;
				this.RaisePropertyChanged(() => this.ButtonsViewModel);
			}
		}

		public SelfDiagnosisPanel ChildPanel
		{
			get { return this.childPanel; }
			set
			{
				this.childPanel = value;
				this.RaisePropertyChanged(() => this.ChildPanel);
			}
		}

		public bool SideChangeAllowed
		{
			get { return this._SideCHangeAllowed; }
			set
			{
				this._SideCHangeAllowed = value;
				this.RaisePropertyChanged(() => this.SideChangeAllowed);
			}
		}

		/// <summary>
		/// No change notification. The manager must be assigned before SetActive, or its events are
		/// never subscribed.
		/// </summary>
		public SelfDiagnosisManager SelfCheckManager
		{
			get { return this._SelfCheckManager; }
			set { this._SelfCheckManager = value; }
		}

		/// <summary>
		/// Keeps _Model in step with the controller, and clears it when the controller is set to
		/// null.
		/// </summary>
		public InspireFittingController Controller
		{
			get { return this._Controller; }
			set
			{
				this._Controller = value;
				if (this._Controller != null)
				{
					this._Model = this.Controller.Model;
				}
				else
				{
					this._Model = null;
				}
			}
		}

		/// <summary>
		/// Both context instruments are dereferenced without checks, so both must be present.
		/// Controller should be set before activation, because _Model and _Controller are handed to
		/// ChildPanel.Initialize here.
		/// </summary>
		protected override void SetActive()
		{
			base.SetActive();
			this.SideChanged += this.State_SideChanged;
			this.ViewModelContext.LeftInstrument.SameInstrumentConnectedChanged +=
				this.Instrument_SameInstrumentConnectedChanged;
			this.ViewModelContext.RightInstrument.SameInstrumentConnectedChanged +=
				this.Instrument_SameInstrumentConnectedChanged;

			if (this.ButtonsViewModel != null)
			{
				// Wire up the view model events and set the initial button state.
				this.ButtonsViewModel.CancelSelfCheckClicked +=
					this.ButtonsViewModel_CancelSelfCheckClicked;
				this.ButtonsViewModel.CloseSelfCheckClicked +=
					this.ButtonsViewModel_CloseSelfCheckClicked;
				this.ButtonsViewModel.ExecuteSelfCheckClicked +=
					this.ButtonsViewModel_BeginSelfCheckClicked;

				// ORs the dialog-status result over each side that SideHelper yields for
				// CurrentSide, so Begin/Cancel is enabled if any yielded side can show the dialog.
				bool canRunSelfCheck = false;

				// for consistency with how the panel initially sets the disabled/enabled state, set the 
				// button state the same way
				foreach (Side iSide in new SideHelper(CurrentSide).SingleSideIterator)
				{
					FittingInstrument instrument = (iSide == Side.Left)
													   ? this.ViewModelContext.LeftInstrument
													   : this.ViewModelContext.RightInstrument;

					canRunSelfCheck |= instrument.SelfDiagnosisSideManager.GetSelfDiagnosisStatus(false, null).canShowDialog;
				}

				this.ButtonsViewModel.BeginCancelEnabled = canRunSelfCheck;
			}

			if (this.ChildPanel != null)
			{
				this.ChildPanel.Initialize(_Model, this._Controller);

				this.ChildPanel.SelfCheckRoutineChanged += this.selfDiagnosisPanel_SelfCheckRoutineChanged;

				this.ChildPanel.AttachToSelfDiagnosisManagerFeatureCommandInitiated();
			}

			// Both executors share one initiated handler; the completion and error handlers are
			// attached per run, in that handler.
			if (this.SelfCheckManager != null)
			{
				this.SelfCheckManager.StatusChanged += this.SelfDiagnosisManager_StatusChanged;
				this.SelfCheckManager.BaselineCommandManager.FeatureCommandInitiated +=
					this.SelfDiagnosisManager_FeatureCommandInitiated;
				this.SelfCheckManager.TestCommandManager.FeatureCommandInitiated +=
					this.SelfDiagnosisManager_FeatureCommandInitiated;
			}
		}

		/// <summary>
		/// Mirrors SetActive. Completion and exception handlers attached during a run are removed
		/// only by the completed handler.
		/// </summary>
		protected override void SetInactive()
		{
			base.SetInactive();
			this.SideChanged -= this.State_SideChanged;
			this.ViewModelContext.LeftInstrument.SameInstrumentConnectedChanged -=
				this.Instrument_SameInstrumentConnectedChanged;
			this.ViewModelContext.RightInstrument.SameInstrumentConnectedChanged -=
				this.Instrument_SameInstrumentConnectedChanged;

			if (this.ButtonsViewModel != null)
			{
				this.ButtonsViewModel.CancelSelfCheckClicked -=
					this.ButtonsViewModel_CancelSelfCheckClicked;
				this.ButtonsViewModel.CloseSelfCheckClicked -=
					this.ButtonsViewModel_CloseSelfCheckClicked;
				this.ButtonsViewModel.ExecuteSelfCheckClicked -=
					this.ButtonsViewModel_BeginSelfCheckClicked;
			}

			if (this.ChildPanel != null)
			{
				this.ChildPanel.SelfCheckRoutineChanged -= this.selfDiagnosisPanel_SelfCheckRoutineChanged;

				this.ChildPanel.DetachFromSelfDiagnosisManagerFeatureCommandInitiated();
			}

			if (this.SelfCheckManager != null)
			{
				this.SelfCheckManager.StatusChanged -= this.SelfDiagnosisManager_StatusChanged;
				this.SelfCheckManager.BaselineCommandManager.FeatureCommandInitiated -=
					this.SelfDiagnosisManager_FeatureCommandInitiated;
				this.SelfCheckManager.TestCommandManager.FeatureCommandInitiated -=
					this.SelfDiagnosisManager_FeatureCommandInitiated;
			}
		}

		/// <summary>
		/// Completion and error handlers are attached to the sender only for the duration of a run.
		/// The as-cast requires the sender to be a FeatureCommandExecutor, otherwise the next line
		/// throws.
		/// </summary>
		private void SelfDiagnosisManager_FeatureCommandInitiated(
			object sender, SideEventArgs e)
		{
			FeatureCommandExecutor featureCommandExecutor = sender as FeatureCommandExecutor;
			featureCommandExecutor.FeatureCommandCompleted +=
				this.SelfDiagnosisManager_FeatureCommandCompleted;
			featureCommandExecutor.UnexpectedExceptionEaten +=
				this.SelfDiagnosisManager_UnexpectedExceptionEaten;
			this.ButtonsViewModel.Handle_SelfDiagnosisManager_FeatureCommandInitiated();
			this.SideChangeAllowed = false;
		}

		/// <summary>
		/// Reports a swallowed executor exception in a modal box that names the current side and
		/// the translated Execute label.
		/// </summary>
		private void SelfDiagnosisManager_UnexpectedExceptionEaten(
			object sender, UnexpectedExceptionEatenEventArgs e)
		{
			SimpleCustomWpfMessageBox.Show(
				string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.SelfCheckUnexpectedErrorFormat),
							  SideEnumTranslator.GetTranslatedAudiologySide(this.CurrentSide),
							  UITranslator.GetString(InspireStringKeys.Execute)),
				UITranslator.GetString(InspireStringKeys.Error),
				MessageBoxButtons.OK,
				CustomMessageBoxIcon.Error);
		}

		/// <summary>
		/// Detaches the per-run handlers from the finishing executor, then returns the buttons to
		/// idle and allows side changes again.
		/// </summary>
		private void SelfDiagnosisManager_FeatureCommandCompleted(
			object sender, FeatureCommandCompletedEventArgs e)
		{
			FeatureCommandExecutor featureCommandExecutor = sender as FeatureCommandExecutor;
			featureCommandExecutor.FeatureCommandCompleted -=
				this.SelfDiagnosisManager_FeatureCommandCompleted;
			featureCommandExecutor.UnexpectedExceptionEaten -=
				this.SelfDiagnosisManager_UnexpectedExceptionEaten;
			this.ButtonsViewModel.Handle_SelfDiagnosisManager_FeatureCommandCompleted();
			this.SideChangeAllowed = true;
		}

		/// <summary>
		/// Refreshes the panel whenever the manager's status changes, if a panel is present.
		/// </summary>
		private void SelfDiagnosisManager_StatusChanged(object sender, EventArgs e)
		{
			if (this.ChildPanel != null)
			{
				this.ChildPanel.Update(this._Model, this.Controller);
			}
		}

		/// <summary>
		/// After a side switch the panel is refreshed, and Begin/Cancel enablement is recomputed
		/// for the new side with the executor that matches the panel's selection.
		/// </summary>
		private void State_SideChanged(object sender, EventArgs e)
		{
			this.ChildPanel.Update(this._Model, this.Controller);
			this.ButtonsViewModel.BeginCancelEnabled = this.CanRunSelfDiagnosisCommand;
		}

		/// <summary>
		/// The flag is recomputed here rather than read from the event, so it reflects the executor
		/// currently selected in the panel.
		/// </summary>
		private void Instrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
		{
			this.ButtonsViewModel.Handle_FittingInstrument_SameInstrumentConnectedChanged(
				this.CanRunSelfDiagnosisCommand);
		}

		private void selfDiagnosisPanel_SelfCheckRoutineChanged(object sender, EventArgs e)
		{
			this.ButtonsViewModel.Handle_SelfDiagnosisPanel_SelfCheckRoutineChanged(
				this.CanRunSelfDiagnosisCommand);
		}

		/// <summary>
		/// Every run is tracked as coming from the dialog, with the routine name. If the user
		/// declines overwriting a baseline, the method returns before Begin and before tracking, so
		/// nothing is recorded. The modal-state counter is incremented around the question box, and
		/// the finally block decrements it even on that early return.
		/// </summary>
		private void ButtonsViewModel_BeginSelfCheckClicked(object sender, EventArgs e)
		{
			SelfCheckData selfCheckData = new SelfCheckData();
			selfCheckData.RunFrom = "Dialog";

			if (this.ChildPanel != null && this.ChildPanel.IsSetBaselineSelected)
			{
				if (this.SelfCheckManager.HasBaseline(this.CurrentSide) == true)
				{
					try
					{
						CustomWindowModalStateManager.Instance.IncrementIncompatibleWindowCount();

						string message = CreateMessage(this.CurrentSide,
													   this.SelfCheckManager.HasBaseline(Side.Right),
													   this.SelfCheckManager.HasBaseline(Side.Left));

						// Ask the user whether they want to erase the existing Baseline data.
						string result =
							SimpleCustomWpfMessageBox.Show(message,
														   UITranslator.
															   GetString(InspireStringKeys.SetBaseline),
														   MessageBoxButtons.YesNo,
														   CustomMessageBoxIcon.Question);
						if (result ==
							CustomMessageBoxResult.No)
						{
							// return without performing set baseline
							return;
						}
					}
					finally
					{
						CustomWindowModalStateManager.Instance.DecrementIncompatibleWindowCount();
					}
				}

				selfCheckData.Routine = "Set Baseline";
				this.SelfCheckManager.BaselineCommandManager.Begin(this.CurrentSide);
			}
			else
			{
				selfCheckData.Routine = "Run Diagnostic";
				this.SelfCheckManager.TestCommandManager.Begin(this.CurrentSide);
			}

			TrackData.TrackSelfCheck(selfCheckData);
		}

		/// <summary>
		/// Picks which warning to show. Binaural with both baselines gives BothSidesHaveBaseline.
		/// Right with both baselines gives only the right-side text, because the left branch
		/// requires Left or Binaural. Binaural with only the left baseline gives the left text. The
		/// overwrite question is always appended after a blank line.
		/// </summary>
		private static string CreateMessage(Side currentSide, bool rightSideHasBaseline, bool leftSideHasBaseline)
		{
			string returnValue = "";
			if (rightSideHasBaseline && leftSideHasBaseline && currentSide == Side.Binaural)
			{
				returnValue = UITranslator.GetString(InspireStringKeys.BothSidesHaveBaseline);
			}
			else
			{
				if (rightSideHasBaseline)
				{
					if (currentSide == Side.Right || currentSide == Side.Binaural)
					{
						returnValue = UITranslator.GetString(InspireStringKeys.RightSideHasBaseline);
					}
				}
				if (leftSideHasBaseline)
				{
					if (currentSide == Side.Left || currentSide == Side.Binaural)
					{
						returnValue = UITranslator.GetString(InspireStringKeys.LeftSideHasBaseline);
					}
				}
			}

			returnValue += "\r\n\r\n";
			returnValue += UITranslator.GetString(InspireStringKeys.OverwriteBaselineQuestion);
			return returnValue;
		}

		/// <summary>
		/// Chooses the executor the same way the Begin and Cancel handlers do, and reports true
		/// unless that executor finds no valid side (Side.None) for CurrentSide. SelfCheckManager
		/// must be set before this is read.
		/// </summary>
		private bool CanRunSelfDiagnosisCommand
		{
			get
			{
				FeatureCommandExecutor executor;

				if (this.ChildPanel != null && this.ChildPanel.IsSetBaselineSelected)
				{
					executor = this.SelfCheckManager.BaselineCommandManager;
				}
				else
				{
					executor = this.SelfCheckManager.TestCommandManager;
				}

				return executor.DetermineValidSideForFeature(this.CurrentSide) != Side.None;
			}
		}

		private void ButtonsViewModel_CloseSelfCheckClicked(object sender, EventArgs e)
		{
			this.OnCloseSelfCheck();
		}

		/// <summary>
		/// Cancels whichever executor matches the panel's current selection, using the same choice
		/// that Begin made.
		/// </summary>
		private void ButtonsViewModel_CancelSelfCheckClicked(object sender, EventArgs e)
		{
			if (this.ChildPanel != null && this.ChildPanel.IsSetBaselineSelected)
			{
				this.SelfCheckManager.BaselineCommandManager.Cancel();
			}
			else
			{
				this.SelfCheckManager.TestCommandManager.Cancel();
			}
		}

		/// <summary>
		/// Raised when the buttons view model reports a Close click; the owner handles closing the
		/// dialog.
		/// </summary>
		public event EventHandler CloseSelfCheck;

		public void OnCloseSelfCheck()
		{
			if (this.CloseSelfCheck != null)
			{
				this.CloseSelfCheck(this, new EventArgs());
			}
		}
	}
}
