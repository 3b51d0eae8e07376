/*
 * Runs the Get Started screen over a shared communications view model. Activation and deactivation
 * mirror each other: SetActive subscribes to toast, view-state and patient events and restores the
 * last view state, and SetInactive unsubscribes them and saves the state. A programmer accordion
 * is built from the same communications model at construction and rebuilt whenever its
 * detected-device models update. View-state changes go through SetViewState, which tells the
 * communications model to show or hide its view and raises ViewState.
 */
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using Zenrovio.Inspire.GlobalViews.WPF.Toast.ViewModels;
using Zenrovio.Inspire.OfficeSystem;
using System;
using System.Windows.Input;

namespace Zenrovio.Inspire.GlobalViews.WPF.GetStarted
{
	public class GetStartedViewModel : ViewModelBase
	{
		#region Properties
		public ICommand ClientCommand { get; private set; }
		public ICommand AudiogramCommand { get; private set; }
		public CommunicationsViewModel CommunicationsViewModel { get; private set; }
		public ProgrammerAccordionViewModel AccordionViewModel { get; private set; }

		#region Get Started logic
		/// <summary>
		/// Set through SetViewState with isHardSelection true; while set, view-state updates and
		/// toast suppression leave the state alone. A programmer-selection change clears it.
		/// </summary>
		private bool _hardSelectionMade_ViewState = false;
		/// <summary>
		/// Saved in SetInactive and restored in SetActive, so the screen reopens in the state it
		/// was left in.
		/// </summary>
		private GetStartedViewState _previousGetStartedViewState = GetStartedViewState.CommunicationsView;
		public bool CanSwitchPatients { get { return OfficeSystemRoot.Instance.OfficeSystemSupportsSwitchingClients; } }
		/// <summary>
		/// The explicit OnUpdateGetStartedViewState(false) call at the end applies the default
		/// state even if discovery raises no update event.
		/// </summary>
		protected override void SetActive()
		{
			CommunicationsViewModel.CommunicationsStatusViewModel.IsOnGetStartedScreen = true;
			CommunicationsViewModel.CommunicationsStatusViewModel.ToastPopupSuppressed += CommunicationsViewModel_ToastPopupSuppressed;

			CommunicationsViewModel.ClearAllWirelessDevicesDetected();
			SetViewState(_previousGetStartedViewState, false);
			this.CommunicationsViewModel.UpdateGetStartedViewState += OnUpdateGetStartedViewState;
			this.CommunicationsViewModel.DoDiscoveryForWireless();
			OnUpdateGetStartedViewState(false);
			OfficeSystemRoot.Instance.PatientChanged += new EventHandler(Instance_PatientChanged);
			OfficeSystemRoot.Instance.PatientUpdated += new EventHandler(Instance_PatientChanged);
			RaisePropertyChanged(() => PatientName); // We have to do this here since referencing CurrentClient from constructor prevents the wpf binding from refreshing
		}

		void Instance_PatientChanged(object sender, EventArgs e)
		{
			RaisePropertyChanged(() => PatientName);
		}

		/// <summary>
		/// Removes every subscription SetActive added, so repeated activations do not stack
		/// handlers. It also hides retrieved sessions and runs the session cancel command when they
		/// are showing.
		/// </summary>
		protected override void SetInactive()
		{
			CommunicationsViewModel.CommunicationsStatusViewModel.IsOnGetStartedScreen = false;
			CommunicationsViewModel.CommunicationsStatusViewModel.ToastPopupSuppressed -= CommunicationsViewModel_ToastPopupSuppressed;

			this._previousGetStartedViewState = this.ViewState;
			this.CommunicationsViewModel.UpdateGetStartedViewState -= OnUpdateGetStartedViewState;
			if (CommunicationsViewModel.IsShowingRetrievedSessions)
			{
				CommunicationsViewModel.IsShowingRetrievedSessions = false;
				SessionConnectViewModel.CancelCommand.Execute(null);
			}
			// A new EventHandler still removes the earlier one, because delegates compare equal by
			// target and method.
			OfficeSystemRoot.Instance.PatientChanged -= new EventHandler(Instance_PatientChanged);
			OfficeSystemRoot.Instance.PatientUpdated -= new EventHandler(Instance_PatientChanged);
		}

		public SessionConnectViewModel SessionConnectViewModel { get { return CommunicationsViewModel.SessionConnectViewModel; } }

		/// <summary>
		/// The preferred state is always CommunicationsView, so an update either does nothing while
		/// a hard selection stands or returns the screen to the communications view. Passing true
		/// clears the hard selection first, which makes the reset happen.
		/// </summary>
		private void OnUpdateGetStartedViewState(bool selectedProgrammersHaveChanged)
		{
			if (selectedProgrammersHaveChanged)
			{
				this._hardSelectionMade_ViewState = false;
			}

			GetStartedViewState preferredViewState = GetStartedViewState.CommunicationsView;

			if (!this._hardSelectionMade_ViewState)
			{
				SetViewState(preferredViewState, false);
			}
		}

		/// <summary>
		/// A hard selection is recorded even when the state does not change. Only a real change
		/// notifies the communications model and raises ViewState. Example: current
		/// CommunicationsView, requested CommunicationsView, hard → the flag is set, with no show
		/// call and no notification.
		/// </summary>
		private void SetViewState(GetStartedViewState state, bool isHardSelection)
		{
			bool someChange = this._ViewState != state;
			if (isHardSelection)
			{
				_hardSelectionMade_ViewState = true;
			}
			
			if (someChange)
			{
				_ViewState = state;
				if (_ViewState == GetStartedViewState.CommunicationsView)
				{
					CommunicationsViewModel.OnShowCommunicationsView();
				}
				else
				{
					CommunicationsViewModel.OnHideCommunicationsView();
				}
				RaisePropertyChanged(() => ViewState);
			}
		}
		private GetStartedViewState _ViewState = GetStartedViewState.CommunicationsView;
		public GetStartedViewState ViewState { get { return _ViewState; } }


		/// <summary>
		/// A suppressed toast returns the screen to the communications view unless a hard selection
		/// holds it elsewhere.
		/// </summary>
		void CommunicationsViewModel_ToastPopupSuppressed(object sender, EventArgs e)
		{
			if (!_hardSelectionMade_ViewState)
			{
				SetViewState(GetStartedViewState.CommunicationsView, false);
			}
		}

		public string PatientName
		{
			get
			{
				// The name is read fresh from the current client on every get, so raising
				// PatientName is enough to refresh bindings after a change or update.
				return OfficeSystemRoot.Instance.CurrentClient.FirstName + " " + OfficeSystemRoot.Instance.CurrentClient.LastName;
			}
		}

		#endregion

		public AudiogramGraphsViewModel AudiogramGraphsViewModel { get { return this.CommunicationsViewModel.AudiogramGraphsViewModel; } }

		#endregion

		#region Constructor
		/// <summary>
		/// The accordion is built here from the given model, so that model must already expose its
		/// controller and detected-device list.
		/// </summary>
		public GetStartedViewModel(CommunicationsViewModel commViewModel)
			: base(null)
		{
			this.ClientCommand = new Shared.Controls.WPF.DelegateCommand(new Action<object>(ExecuteClient));
			this.AudiogramCommand = new Shared.Controls.WPF.DelegateCommand(new Action<object>(ExecuteAudiogram));

			this.CommunicationsViewModel = commViewModel;
			this.AccordionViewModel = new ProgrammerAccordionViewModel(commViewModel, this.CommunicationsViewModel.CommunicationsController.AllowSharc);

			commViewModel.OnDDVMsUpdated += commViewModel_OnDDVMsUpdated;
		}

		/// <summary>
		/// The handle passed with each update becomes the preselected section when the accordion is
		/// rebuilt.
		/// </summary>
		void commViewModel_OnDDVMsUpdated(object sender, string handle)
		{
			AccordionViewModel.UpdateProgrammerSections(handle);
		}

		#endregion

		#region Methods

		#region Command Execution
		private void ExecuteClient(object parameter)
		{
			OfficeSystemRoot.Instance.InvokeClient(OfficeSystemRoot.InvokeClientReturnScreen.Welcome);
		}

		private void ExecuteAudiogram(object parameter)
		{
			OfficeSystemRoot.Instance.InvokeAudiogram();
		}

		#endregion

		#endregion
	}
}
