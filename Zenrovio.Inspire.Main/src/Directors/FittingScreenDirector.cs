using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Media;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.Widgets;
using Control = System.Windows.Forms.Control;
using DockStyle = System.Windows.Forms.DockStyle;

namespace Zenrovio.Inspire.Main.Directors
{
	/// <summary>
	/// Base of the fitting screens shown in the fitting canvas (Zenrovio.Inspire.FittingViews.WPF's FittingScreenView): it sets the
	/// screen's title, lower content (a WPF element, or the WinForms ControlPanel holding the
	/// FittingPanel in a host), one view model per ear (each with its own DataContextServiceProvider),
	/// the child director of the current side and the circuits-incompatible message of a binaural view.
	/// </summary>
	public abstract class FittingScreenDirector : FittingDirector
	{
		/// <summary>
		/// A side's view model and the service provider that it was created with.
		/// </summary>
		public class DataContextAndAssociatedServiceProvider
		{
			public DataContextAndAssociatedServiceProvider(object dataContext, DataContextServiceProvider serviceProvider)
			{
				DataContext = dataContext;
				ServiceProvider = serviceProvider;
			}

			public object DataContext { get; private set; }

			public DataContextServiceProvider ServiceProvider { get; private set; }
		}

		/// <summary>
		/// The view model of each ear, created on the first show of that ear (a binaural view uses the right one).
		/// </summary>
		protected readonly GenericPair<DataContextAndAssociatedServiceProvider> _DataContexts =
			new GenericPair<DataContextAndAssociatedServiceProvider>(null, null);

		private DataContextAndAssociatedServiceProvider _CurrentDataContext;
		private CompositionContainer _ScreenContainer;
		private DataContextServiceProvider _ScreenServiceProvider;
		private FittingScreenViewModel _FittingScreenViewModel;
		private FittingScreenView _FittingScreenView;
		private FrameworkElement _LowerContent;
		private FrameworkElement _IncompatibleContent;
		private Control _ControlPanel;
		private FittingPanel _FittingPanel;
		private bool _ListeningToSideChanged;
		private bool _ScreenShown;

		protected FittingScreenDirector(InspireFittingController controller)
			: base(controller)
		{
			State.FittingDataManager.LeftInstrumentChanging += FittingDataManager_InstrumentChanging;
			State.FittingDataManager.RightInstrumentChanging += FittingDataManager_InstrumentChanging;
			State.FittingDataManager.LeftInstrumentChanged += FittingDataManager_InstrumentChanged;
			State.FittingDataManager.RightInstrumentChanged += FittingDataManager_InstrumentChanged;
		}

		#region Screen

		protected abstract string GetTitle();

		/// <summary>
		/// The view model of the fitting canvas this screen is shown in.
		/// </summary>
		protected FittingScreenViewModel FittingScreenViewModel
		{
			get
			{
				if (_FittingScreenViewModel == null)
				{
					_ScreenServiceProvider = new DataContextServiceProvider(State);
					_ScreenContainer = _Controller.CreateFittingChildContainer(_ScreenServiceProvider);
					_FittingScreenViewModel = _ScreenContainer.GetExportedValue<FittingScreenViewModel>();
					_FittingScreenViewModel.IsLowerContentVisible = true;
				}
				return _FittingScreenViewModel;
			}
		}

		/// <summary>
		/// The WinForms panel of the lower content; the FittingPanel (if any) and the side directors' controls go in it.
		/// </summary>
		public Control ControlPanel
		{
			get
			{
				if (_ControlPanel == null)
				{
					_ControlPanel = new DoubleBufferedPanel { Name = "ControlPanel", Dock = DockStyle.Fill };
					if (FittingPanel != null)
					{
						FittingPanel.Dock = DockStyle.Fill;
						_ControlPanel.Controls.Add(FittingPanel);
					}
				}
				return _ControlPanel;
			}
		}

		protected FittingPanel FittingPanel
		{
			get
			{
				if (_FittingPanel == null)
				{
					_FittingPanel = CreateFittingPanel();
					if (_FittingPanel != null && this is IVisualCuesMediatorProvider)
					{
						_FittingPanel.VisualCuesMediatorManager = ((IVisualCuesMediatorProvider)this).VisualCuesMediatorManager;
					}
				}
				return _FittingPanel;
			}
		}

		/// <summary>
		/// The WinForms panel of a screen whose lower content is the ControlPanel; none by default.
		/// </summary>
		protected virtual FittingPanel CreateFittingPanel()
		{
			return null;
		}

		protected void UpdateFittingPanel()
		{
			if (FittingPanel != null)
			{
				FittingPanel.Update(State, Controller);
			}
		}

		/// <summary>
		/// The lower part of the screen: by default the ControlPanel in a WindowsFormsHost.
		/// </summary>
		protected virtual FrameworkElement CreateLowerContent()
		{
			WindowsFormsHost host = new NoFlickerWindowsFormsHost { Child = ControlPanel };
			InspireView.ApplyDefaultFontToWindowsFormsHost(host);
			return host;
		}

		protected TextBlock CreateFullScreenTextBlock(string text)
		{
			return new TextBlock
			{
				Text = text,
				FontFamily = SkinResources.CurrentSkinResources["defaultFontFamily"] as FontFamily,
				Foreground = SkinResources.CurrentSkinResources["defaultFontBrush"] as Brush,
				FontSize = 16,
				FontWeight = FontWeights.Bold,
				HorizontalAlignment = HorizontalAlignment.Center,
				VerticalAlignment = VerticalAlignment.Center,
				TextWrapping = TextWrapping.Wrap
			};
		}

		private void ShowScreen()
		{
			if (_FittingScreenView == null)
			{
				_FittingScreenView = new FittingScreenView { DataContext = FittingScreenViewModel };
			}
			if (_LowerContent == null)
			{
				_LowerContent = CreateLowerContent();
			}
			FittingScreenViewModel.Title = GetTitle();
			if (!_ScreenShown)
			{
				InspireView.AddContent(_FittingScreenView);
				_ScreenServiceProvider.IsActive = true;
				_ScreenShown = true;
			}
		}

		private void HideScreen()
		{
			if (_ScreenShown)
			{
				InspireView.RemoveContent(_FittingScreenView);
				_ScreenServiceProvider.IsActive = false;
				_ScreenShown = false;
			}
		}

		#endregion

		#region Sides

		protected FittingDirector LeftDirector { get; set; }

		protected FittingDirector RightDirector { get; set; }

		protected FittingDirector BinauralDirector { get; set; }

		/// <summary>
		/// The ear of a monaural view: the current side, else the one ear supported (right for a binaural view).
		/// </summary>
		protected Side GetCurrentMonauralSide()
		{
			if (State.CurrentSide == Side.Left || State.CurrentSide == Side.Right)
			{
				return State.CurrentSide;
			}
			return State.SupportedSide == Side.Left ? Side.Left : Side.Right;
		}

		/// <summary>
		/// The supported ear of a screen that supports one; else the current monaural side.
		/// </summary>
		protected Side GetSupportedMonauralSide()
		{
			if (State.SupportedSide == Side.Left || State.SupportedSide == Side.Right)
			{
				return State.SupportedSide;
			}
			return GetCurrentMonauralSide();
		}

		/// <summary>
		/// Shows the child director of the current side (none while a binaural view is incompatible) and hides the
		/// others; puts the screen's lower content or the incompatible message in the canvas.
		/// </summary>
		protected virtual void EnforceSideRules()
		{
			bool incompatible = BinauralAndCircuitsAreIncompatible();
			Director current = null;
			if (IsShowing && !incompatible)
			{
				switch (State.CurrentSide)
				{
					case Side.Left:
						current = LeftDirector;
						break;
					case Side.Right:
						current = RightDirector;
						break;
					case Side.Binaural:
						current = BinauralDirector;
						break;
				}
			}
			foreach (Director director in new[] { LeftDirector, RightDirector, BinauralDirector })
			{
				if (director != null && director != current)
				{
					director.Hide();
				}
			}
			if (current != null)
			{
				current.Show();
			}
			if (_FittingScreenViewModel != null && _LowerContent != null)
			{
				if (incompatible)
				{
					if (_IncompatibleContent == null)
					{
						_IncompatibleContent = CreateFullScreenTextBlock(UITranslator.GetString(InspireStringEnums.InspireStringKeys.DifferentCircuitTypeMessage));
					}
					FittingScreenViewModel.LowerContent = _IncompatibleContent;
					if (UseNonGraphCircuitIncompatibleView)
					{
						FittingScreenViewModel.IsUpperContentVisible = false;
					}
				}
				else
				{
					FittingScreenViewModel.LowerContent = _LowerContent;
				}
			}
		}

		protected virtual void State_SideChanged(object sender, EventArgs e)
		{
			EnforceSideRules();
			SwitchToCurrentViewModel();
		}

		/// <summary>
		/// True when a binaural view shows two ears whose circuits (or memories) cannot be adjusted together.
		/// </summary>
		protected virtual bool BinauralAndCircuitsAreIncompatible()
		{
			return State.CurrentSide == Side.Binaural && (AreCircuitsIncompatible() || AreMemoriesIncompatible());
		}

		protected virtual bool AreCircuitsIncompatible()
		{
			return State.BinauralCircuitsIncompatible || (RequiresCompatibleFirmware() && State.BinauralCircuitsFirmwareIncompatible);
		}

		protected virtual bool AreMemoriesIncompatible()
		{
			return false;
		}

		protected virtual bool RequiresCompatibleFirmware()
		{
			return false;
		}

		/// <summary>
		/// Whether an incompatible binaural view takes the whole canvas (no graphs).
		/// </summary>
		protected virtual bool UseNonGraphCircuitIncompatibleView
		{
			get { return false; }
		}

		/// <summary>
		/// True in a binaural view where exactly one ear's current memory is a dedicated music memory.
		/// </summary>
		protected bool BinauralAndDedicatedMusicConflictExists()
		{
			if (State.CurrentSide != Side.Binaural || !State.LeftContext.IsValidContext || !State.RightContext.IsValidContext)
			{
				return false;
			}
			bool leftMusic = State.LeftContext.Instrument.GetMemory(State.LeftContext.CurrentMemoryIndex).IsMusicMECOMemory();
			bool rightMusic = State.RightContext.Instrument.GetMemory(State.RightContext.CurrentMemoryIndex).IsMusicMECOMemory();
			return leftMusic != rightMusic;
		}

		#endregion

		#region View models

		/// <summary>
		/// The view model of the current side, or null before the screen is shown.
		/// </summary>
		protected object CurrentViewModel
		{
			get { return _CurrentDataContext == null ? null : _CurrentDataContext.DataContext; }
		}

		/// <summary>
		/// Creates a side's view model from its service provider; screens without one return null.
		/// </summary>
		protected virtual object CreateViewModel(IServiceProvider serviceProvider)
		{
			return null;
		}

		/// <summary>
		/// Lets a screen add its own services to a side's service provider before the view model is created.
		/// </summary>
		protected virtual void AddServices(DataContextServiceProvider serviceProvider)
		{
		}

		protected virtual void ActivateCurrentViewModel()
		{
			if (_CurrentDataContext != null)
			{
				_CurrentDataContext.ServiceProvider.IsActive = true;
			}
		}

		protected virtual void DeActivateCurrentViewModel()
		{
			if (_CurrentDataContext != null)
			{
				_CurrentDataContext.ServiceProvider.IsActive = false;
			}
		}

		/// <summary>
		/// Carries view settings (expanded grids, shown rows) from the other ear's view model to a new one.
		/// </summary>
		protected virtual void CopySettingsFromOtherSideViewModel(object otherSideDataContext)
		{
		}

		/// <summary>
		/// The service providers of the view models that are active now.
		/// </summary>
		public IEnumerable<DataContextServiceProvider> GetActiveServiceProviders()
		{
			foreach (DataContextAndAssociatedServiceProvider dataContext in _DataContexts)
			{
				if (dataContext.ServiceProvider.IsActive)
				{
					yield return dataContext.ServiceProvider;
				}
			}
		}

		/// <summary>
		/// Makes the current side's view model the current one, creating it on first use.
		/// </summary>
		private void SwitchToCurrentViewModel()
		{
			if (!IsShowing)
			{
				return;
			}
			Side side = GetCurrentMonauralSide();
			DataContextAndAssociatedServiceProvider dataContext = _DataContexts.GetValue(side);
			if (dataContext != null && dataContext == _CurrentDataContext)
			{
				return;
			}
			if (_CurrentDataContext != null)
			{
				DeActivateCurrentViewModel();
			}
			if (dataContext == null)
			{
				DataContextServiceProvider serviceProvider = new DataContextServiceProvider(State);
				AddServices(serviceProvider);
				dataContext = new DataContextAndAssociatedServiceProvider(CreateViewModel(serviceProvider), serviceProvider);
				_DataContexts.SetValue(side, dataContext);
				_CurrentDataContext = dataContext;
				DataContextAndAssociatedServiceProvider otherSide = _DataContexts.GetValue(side == Side.Left ? Side.Right : Side.Left);
				if (otherSide != null && otherSide.DataContext != null && dataContext.DataContext != null)
				{
					CopySettingsFromOtherSideViewModel(otherSide.DataContext);
				}
			}
			_CurrentDataContext = dataContext;
			ActivateCurrentViewModel();
		}

		#endregion

		#region Instrument changes

		private void FittingDataManager_InstrumentChanging(object sender, EventArgs e)
		{
			OnPreInstrumentChanged(sender, e);
		}

		private void FittingDataManager_InstrumentChanged(object sender, EventArgs e)
		{
			OnPostInstrumentChanged(sender, e);
		}

		/// <summary>
		/// Called before an instrument is replaced, while the old instruments are still in place.
		/// </summary>
		protected virtual void OnPreInstrumentChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Called after an instrument is replaced: the view models of the old instruments are dropped, and a shown
		/// screen gets new ones.
		/// </summary>
		protected virtual void OnPostInstrumentChanged(object sender, EventArgs e)
		{
			if (_CurrentDataContext != null && IsShowing)
			{
				DeActivateCurrentViewModel();
			}
			_CurrentDataContext = null;
			_DataContexts.SetValues(null, null);
			if (IsShowing)
			{
				EnforceSideRules();
				SwitchToCurrentViewModel();
				UpdateFittingPanel();
			}
		}

		#endregion

		#region Show / Hide

		public override void Show()
		{
			if (!Initialized)
			{
				InitializeDirector();
			}
			ShowScreen();
			if (!_ListeningToSideChanged)
			{
				State.SideChanged += State_SideChanged;
				_ListeningToSideChanged = true;
			}
			base.Show();
			EnforceSideRules();
			SwitchToCurrentViewModel();
			UpdateFittingPanel();
		}

		public override void Hide()
		{
			if (_ListeningToSideChanged)
			{
				State.SideChanged -= State_SideChanged;
				_ListeningToSideChanged = false;
			}
			if (_CurrentDataContext != null)
			{
				DeActivateCurrentViewModel();
			}
			_CurrentDataContext = null;
			base.Hide();
			EnforceSideRules();
			HideScreen();
		}

		public override void Dispose()
		{
			State.FittingDataManager.LeftInstrumentChanging -= FittingDataManager_InstrumentChanging;
			State.FittingDataManager.RightInstrumentChanging -= FittingDataManager_InstrumentChanging;
			State.FittingDataManager.LeftInstrumentChanged -= FittingDataManager_InstrumentChanged;
			State.FittingDataManager.RightInstrumentChanged -= FittingDataManager_InstrumentChanged;
			if (_ListeningToSideChanged)
			{
				State.SideChanged -= State_SideChanged;
			}
			foreach (IDisposable director in new[] { LeftDirector, RightDirector, BinauralDirector }.OfType<IDisposable>())
			{
				director.Dispose();
			}
			if (_ScreenContainer != null)
			{
				_ScreenContainer.Dispose();
			}
			base.Dispose();
		}

		#endregion
	}
}
