/*
 * Drives the noise control screen. It resolves its view model from a child container, routes
 * real-time data from the real-time manager to it while active, and keeps the view model's
 * current-memory-enabled flag in step with the state. Show attaches the memory and memory-enabled
 * handlers and Hide detaches them, so the two calls must be paired. Working memories are reported
 * unavailable on this screen.
 */
using System;
using System.Windows;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
using Zenrovio.Inspire.FittingViews.WPF.NoiseControl;
using Zenrovio.Inspire.FittingViews.WPF.NoiseControl.ViewModel;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
	public class NoiseControlDirector : NonGraphFittingScreenDirector
	{
		private NoiseControlView _mainView;

		/// <summary>
		/// Memory index last seen, or -1 before the first Show; State_MemoryChanged uses it to skip
		/// events for the memory already shown.
		/// </summary>
		private int _currentMemoryIndex = -1;

		private NoiseControlViewModel CurrentViewModel => base.CurrentViewModel as NoiseControlViewModel;

		public NoiseControlDirector(InspireFittingController fittingController)
			: base(fittingController)
		{
		}

		protected override string GetTitle()
		{
			return UITranslator.GetString(InspireStringKeys.NoiseControlFeature_Name);
		}

		/// <summary>
		/// A new view is created on each call; NaN sizes let the layout decide.
		/// </summary>
		protected override FrameworkElement CreateLowerContent()
		{
			_mainView = new NoiseControlView
			{
				Width = double.NaN,
				Height = double.NaN
			};
			return _mainView;
		}

		protected override object CreateViewModel(IServiceProvider serviceProvider)
		{
			_Container = _Controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);
			return _Container.GetExportedValue<NoiseControlViewModel>();
		}

		protected override void ActivateCurrentViewModel()
		{
			if (CurrentViewModel != null)
			{
				// Detached in DeActivateCurrentViewModel from the same view model, so real-time
				// data reaches the view model only while it is active.
				base.State.FittingDataManager.RealTimeManager.RealTimeDataAvailable += CurrentViewModel.RealTimeManager_RealTimeDataAvailable;
				CurrentViewModel.IsActive = true;
			}
			_mainView.DataContext = CurrentViewModel;
		}

		protected override void DeActivateCurrentViewModel()
		{
			if (CurrentViewModel != null)
			{
				base.State.FittingDataManager.RealTimeManager.RealTimeDataAvailable -= CurrentViewModel.RealTimeManager_RealTimeDataAvailable;
				CurrentViewModel.IsActive = false;
			}
			base.DeActivateCurrentViewModel();
		}

		public override void Show()
		{
			// Handlers are attached before base.Show, so memory events raised while it runs
			// already reach this director.
			base.State.MemoryChanged += State_MemoryChanged;
			base.State.CurrentMemoryEnabledChanged += State_CurrentMemoryEnabledChanged;
			base.Show();
			if (CurrentViewModel != null)
			{
				((DirectionalityViewModel)CurrentViewModel).IsCurrentMemoryEnabled = base.State.IsCurrentMemoryEnabled;
			}
			// Recorded after showing, so a later MemoryChanged for the same memory is ignored
			// unless the binaural circuits are incompatible.
			_currentMemoryIndex = base.State.CurrentMemoryIndex;
		}

		public override void Hide()
		{
			base.State.MemoryChanged -= State_MemoryChanged;
			base.State.CurrentMemoryEnabledChanged -= State_CurrentMemoryEnabledChanged;
			base.Hide();
		}

		private void State_MemoryChanged(int memoryIndex, Hia.Audiology.Side side)
		{
			// Refreshes when the memory index changes, and on every event while the binaural
			// circuits are incompatible. For example, with index 2 stored and compatible circuits,
			// an event for memory 2 does nothing.
			if (memoryIndex != _currentMemoryIndex || base.State.BinauralCircuitsIncompatible)
			{
				_currentMemoryIndex = memoryIndex;
				((DirectionalityViewModel)CurrentViewModel).IsCurrentMemoryEnabled = base.State.IsCurrentMemoryEnabled;
			}
		}

		/// <summary>
		/// A side switch can change whether the current memory is enabled, so the flag is read
		/// again after the base handling.
		/// </summary>
		protected override void State_SideChanged(object sender, EventArgs e)
		{
			base.State_SideChanged(sender, e);
			if (CurrentViewModel != null)
			{
				((DirectionalityViewModel)CurrentViewModel).IsCurrentMemoryEnabled = base.State.IsCurrentMemoryEnabled;
			}
		}

		private void State_CurrentMemoryEnabledChanged(object sender, EventArgs e)
		{
			((DirectionalityViewModel)CurrentViewModel).IsCurrentMemoryEnabled = base.State.IsCurrentMemoryEnabled;
		}

		public override bool IsFeatureAvailable(FittingFeatures feature)
		{
			// Working memories are hidden on this screen regardless of the base; every other
			// feature defers to the base.
			if (feature == FittingFeatures.WorkingMemories)
			{
				return false;
			}
			return base.IsFeatureAvailable(feature);
		}
	}
}
