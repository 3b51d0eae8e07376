/*
 * Drives the fitting summary screen. It builds the summary view model from a child composition
 * container and wires its save, print, graph and side-reset commands. While shown, it switches the
 * fitting to the binaural side and restores the entered side on hide. Activation hides the side
 * buttons and records their prior visibility so deactivation can put it back. A non-modal
 * multicurve dialog is built on demand from two per-side child containers; the dialog field also
 * limits the screen to one open dialog at a time. Tone sequence requests are forwarded to the
 * fitting data manager's tone sequence manager.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using Zenrovio.Graphing.GraphControl;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.FittingViews.WPF.FittingSummary;
using MulticurveViewModel = Zenrovio.Inspire.FittingViews.WPF.FittingSummary.MulticurveViewModel;
using Zenrovio.Inspire.FittingViews.WPF.Memories;
using Zenrovio.Inspire.GlobalViews.WPF;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Shared.Controls.Widgets;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
	public class FittingSummaryDirector : NonGraphFittingScreenDirector, IGenerateToneSequenceProvider
	{
		private FittingSummaryViewModel fittingSummaryViewModel;

		private CompositionContainer rightMultiCurveGraphDialogContainer;

		private CompositionContainer leftMultiCurveGraphDialogContainer;

		private FittingSummaryView fittingSummaryView;

		private WPFDialog multicuveGraphDialog;

		/// <summary>
		/// Side-button visibility captured on activation and written back on deactivation, because
		/// this screen forces the buttons hidden while active.
		/// </summary>
		private bool savedAreSideButtonsVisible;

		/// <summary>
		/// Side that was current at Show, captured before SetSideToBinaural switches away from it;
		/// Hide compares against it to select that side again.
		/// </summary>
		private Side sideThatWasActiveUponEnteringUserControls;

		public FittingSummaryDirector(InspireFittingController fittingController)
			: base(fittingController)
		{
		}

		protected override string GetTitle()
		{
			return UITranslator.GetString(InspireStringKeys.PrintMenu);
		}

		/// <summary>
		/// A binaural fitting is incompatible when exactly one instrument supports the
		/// fixed-strength custom hybrid feedback cancellation feature. The != compares two bools,
		/// so both supporting or neither supporting gives false. A fitting whose supported side is
		/// not binaural is never incompatible here.
		/// </summary>
		protected override bool AreCircuitsIncompatible()
		{
			return base.State.SupportedSide == Side.Binaural && base.State.LeftContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CustomHybridCircuitFeedbackCancellationFixedStrength) != base.State.RightContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.CustomHybridCircuitFeedbackCancellationFixedStrength);
		}

		protected override FrameworkElement CreateLowerContent()
		{
			return FittingSummaryView;
		}

		private FittingSummaryViewModel CurrentViewModel => (FittingSummaryViewModel)base.CurrentViewModel;

		/// <summary>
		/// The view is created on first access and then reused; NaN width and height leave its size
		/// to the layout.
		/// </summary>
		private FittingSummaryView FittingSummaryView => fittingSummaryView ?? (fittingSummaryView = new FittingSummaryView
		{
			Width = double.NaN,
			Height = double.NaN
		});

		protected override object CreateViewModel(IServiceProvider serviceProvider)
		{
			// The child container is stored in the inherited _Container and scoped to the given
			// provider; the as-cast passes null when the provider is of another type.
			_Container = _Controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);
			fittingSummaryViewModel = GetFittingSummaryViewModel(_Container, this);
			// Save can execute unless the save menu item reports Disabled, and a new menu item is
			// created for each call. SaveProcess_IsSavingChanged raises CanExecuteChanged so this
			// is re-evaluated whenever the saving state flips.
			fittingSummaryViewModel.SaveCommand = new DelegateCommand((object obj) => new MenuItem_Zenrovio_Save().Action(), (object obj) => new MenuItem_Zenrovio_Save().EnabledState() != MenuItemState.Disabled);
			fittingSummaryViewModel.PrintCommand = new DelegateCommand(ExecutePrint);
			// Enabled only while no multicurve dialog is open; both opening the dialog and its
			// Closed handler raise CanExecuteChanged to refresh this state.
			fittingSummaryViewModel.ShowGraphsCommand = new DelegateCommand((object obj) => ShowMulticurveGraphs(), (object obj) => CanShowMulticurveGraphs());
			fittingSummaryViewModel.ResetSideAfterNavigationCommand = new DelegateCommand(delegate
			{
				SetSideToBinaural();
			});
			return fittingSummaryViewModel;
		}

		/// <summary>
		/// Exports a false ShowSelfCheckAdjustment value and the tone sequence provider into the
		/// container before resolving, so both are present when the view model is composed; the
		/// exports must come before GetExportedValue.
		/// </summary>
		public static FittingSummaryViewModel GetFittingSummaryViewModel(CompositionContainer container, IGenerateToneSequenceProvider toneSequenceProvider)
		{
			AttributedModelServices.ComposeExportedValue(container, "ShowSelfCheckAdjustment", exportedValue: false);
			AttributedModelServices.ComposeExportedValue(container, toneSequenceProvider);
			FittingSummaryViewModel viewModel = container.GetExportedValue<FittingSummaryViewModel>();
			return viewModel;
		}

		public void ExecutePrint(object parameter)
		{
			new MenuItem_Zenrovio_Print().Action();
		}

		private void SetSideToBinaural()
		{
			// Acts only for binaural fittings that are not already on the binaural side, and goes
			// through the same controller gesture as a button click.
			if (base.State.SupportedSide == Side.Binaural && base.State.CurrentSide != Side.Binaural)
			{
				Controller.Gesture_SelectBinauralSideButtonClicked();
			}
		}

		protected override void ActivateCurrentViewModel()
		{
			if (CurrentViewModel != null)
			{
				CurrentViewModel.IsActive = true;
				// Subscribed only while active; the matching removal is in
				// DeActivateCurrentViewModel, and the two must stay paired or handlers would pile
				// up across activations.
				SaveProcess.IsSavingChanged += SaveProcess_IsSavingChanged;
			}
			savedAreSideButtonsVisible = base.FittingScreenViewModel.AreSideButtonsVisible;
			base.FittingScreenViewModel.AreSideButtonsVisible = false;
			fittingSummaryView.DataContext = CurrentViewModel;
		}

		protected override void DeActivateCurrentViewModel()
		{
			if (CurrentViewModel != null)
			{
				CurrentViewModel.IsActive = false;
				SaveProcess.IsSavingChanged -= SaveProcess_IsSavingChanged;
			}
			if (multicuveGraphDialog != null)
			{
				// Closing runs the dialog's Closed handler, which disposes the per-side containers
				// and clears the field.
				multicuveGraphDialog.Close();
			}
			base.FittingScreenViewModel.AreSideButtonsVisible = savedAreSideButtonsVisible;
		}

		private void SaveProcess_IsSavingChanged(object sender, EventArgs e)
		{
			((DelegateCommand)CurrentViewModel.SaveCommand).FireCanExecuteChanged();
		}

		public override void Show()
		{
			base.Show();
			// Recorded after base.Show and before the binaural switch, so it holds the side the
			// user had on entry.
			sideThatWasActiveUponEnteringUserControls = base.State.CurrentSide;
			SetSideToBinaural();
		}

		public override void Hide()
		{
			// The matching side gesture is replayed only when the side differs from the one
			// recorded in Show. For example, entering on Left, being switched to Binaural and then
			// hiding selects Left again. Any other side value matches no case and does nothing.
			if (sideThatWasActiveUponEnteringUserControls != base.State.CurrentSide)
			{
				switch (sideThatWasActiveUponEnteringUserControls)
				{
				case Side.Left:
					Controller.Gesture_SelectLeftSideButtonClicked();
					break;
				case Side.Right:
					Controller.Gesture_SelectRightSideButtonClicked();
					break;
				case Side.Binaural:
					Controller.Gesture_SelectBinauralSideButtonClicked();
					break;
				}
			}
			base.Hide();
		}

		private void ShowMulticurveGraphs()
		{
			// The start size of 650 by 450 is also the minimum, so the window can only be
			// enlarged.
			multicuveGraphDialog = new WPFDialog
			{
				Content = new MulticurveView(),
				Title = UITranslator.GetString(InspireStringKeys.Multicurve_GraphsDialog_Title),
				SizeToContent = SizeToContent.Manual,
				Width = 650.0,
				Height = 450.0,
				MinWidth = 650.0,
				MinHeight = 450.0,
				ResizeMode = ResizeMode.CanResize
			};
			// One override that always reports true is exported into both side containers, so both
			// graph view models see multicurve mode.
			ShowingMulticurveOverride showingMulticurve = new ShowingMulticurveOverride();
			// Each side gets its own child container with its Side exported next to the override;
			// FittingGraphViewModel is then resolved from that container.
			rightMultiCurveGraphDialogContainer = _Controller.CreateFittingChildContainer();
			AttributedModelServices.ComposeExportedValue(rightMultiCurveGraphDialogContainer, (IShowingMulticurve)showingMulticurve);
			AttributedModelServices.ComposeExportedValue(rightMultiCurveGraphDialogContainer, Side.Right);
			FittingGraphViewModel rightGraphViewModel = rightMultiCurveGraphDialogContainer.GetExportedValue<FittingGraphViewModel>();
			if (rightGraphViewModel != null)
			{
				rightGraphViewModel.CurrentGraphTypeProvider = new DummyCurrentGraphTypeProvider();
			}
			DataContextServiceProvider rightServiceProvider = rightMultiCurveGraphDialogContainer.GetExportedValue<DataContextServiceProvider>();
			leftMultiCurveGraphDialogContainer = _Controller.CreateFittingChildContainer();
			AttributedModelServices.ComposeExportedValue(leftMultiCurveGraphDialogContainer, (IShowingMulticurve)showingMulticurve);
			AttributedModelServices.ComposeExportedValue(leftMultiCurveGraphDialogContainer, Side.Left);
			FittingGraphViewModel leftGraphViewModel = leftMultiCurveGraphDialogContainer.GetExportedValue<FittingGraphViewModel>();
			if (leftGraphViewModel != null)
			{
				leftGraphViewModel.CurrentGraphTypeProvider = new DummyCurrentGraphTypeProvider();
			}
			DataContextServiceProvider leftServiceProvider = leftMultiCurveGraphDialogContainer.GetExportedValue<DataContextServiceProvider>();
			// The two graphs are cross-linked only when both sides resolved.
			if (leftGraphViewModel != null && rightGraphViewModel != null)
			{
				rightGraphViewModel.OtherGraphViewModel = leftGraphViewModel;
				leftGraphViewModel.OtherGraphViewModel = rightGraphViewModel;
			}
			// The shared context, memory index provider and memory selector factory come from the
			// right container when the feature's supported side includes Right, and otherwise from
			// the left one.
			CompositionContainer sourceContainer = (FeatureSupportedSide.IsSideIncluded(Side.Right) ? rightMultiCurveGraphDialogContainer : leftMultiCurveGraphDialogContainer);
			IFittingViewModelContext context = sourceContainer.GetExportedValue<IFittingViewModelContext>();
			ICurrentMemoryIndexProvider memoryIndexProvider = sourceContainer.GetExportedValue<ICurrentMemoryIndexProvider>();
			IMemorySelectorViewModelFactory memorySelectorFactory = sourceContainer.GetExportedValue<IMemorySelectorViewModelFactory>();
			multicuveGraphDialog.DataContext = new MulticurveViewModel(context, rightGraphViewModel, leftGraphViewModel, memoryIndexProvider, multicuveGraphDialog, memorySelectorFactory);
			multicuveGraphDialog.UpdateLayout();
			// On close, the side is reset to binaural, both side providers are deactivated and
			// both containers disposed. The field is cleared so CanShowMulticurveGraphs returns
			// true again, and the Show Graphs command is refreshed.
			multicuveGraphDialog.Closed += delegate
			{
				SetSideToBinaural();
				if (rightServiceProvider != null)
				{
					rightServiceProvider.IsActive = false;
				}
				if (leftServiceProvider != null)
				{
					leftServiceProvider.IsActive = false;
				}
				rightMultiCurveGraphDialogContainer.Dispose();
				leftMultiCurveGraphDialogContainer.Dispose();
				multicuveGraphDialog = null;
				((DelegateCommand)CurrentViewModel.ShowGraphsCommand).FireCanExecuteChanged();
			};
			// A side's provider is activated only when its graph view model exists and the context
			// holds an instrument for that side.
			if (leftGraphViewModel != null && context.LeftInstrument.Instrument != null)
			{
				leftServiceProvider.IsActive = true;
			}
			if (rightGraphViewModel != null && context.RightInstrument.Instrument != null)
			{
				rightServiceProvider.IsActive = true;
			}
			((DelegateCommand)CurrentViewModel.ShowGraphsCommand).FireCanExecuteChanged();
			Controller.AddTrackedObject(multicuveGraphDialog, DisposalRule.DoNothing);
			// The dialog is non-modal over the main view, so the summary screen stays usable while
			// it is open.
			multicuveGraphDialog.ShowNonModal(InspireController.Instance.View);
		}

		private bool CanShowMulticurveGraphs()
		{
			return multicuveGraphDialog == null;
		}

		/// <summary>
		/// Disposes the containers from the most recently opened dialog, if any, before the base
		/// cleanup.
		/// </summary>
		public override void Dispose()
		{
			if (leftMultiCurveGraphDialogContainer != null)
			{
				leftMultiCurveGraphDialogContainer.Dispose();
			}
			if (rightMultiCurveGraphDialogContainer != null)
			{
				rightMultiCurveGraphDialogContainer.Dispose();
			}
			base.Dispose();
		}

		/// <summary>
		/// Both tone members delegate to the tone sequence manager of the current state's fitting
		/// data manager, which is looked up again on each access.
		/// </summary>
		public IFeatureCommandExecutor ToneSequenceGenerator => GenerateToneSequenceManager.ToneSequenceGenerator;

		public void SetToneSequence(Side side, ToneSequence toneSequence)
		{
			GenerateToneSequenceManager.SetToneSequence(side, toneSequence);
		}

		private GenerateToneSequenceManager GenerateToneSequenceManager => State.FittingDataManager.GenerateToneSequenceManager;

		/// <summary>
		/// A constant multicurve flag for the dialog; the value never changes and nothing here
		/// raises ShowingMultiCurveChanged.
		/// </summary>
		private class ShowingMulticurveOverride : IShowingMulticurve
		{
			public bool ShowingMultiCurve => true;

			public event EventHandler ShowingMultiCurveChanged;
		}
	}
}
