/*
 * Lets the user pick a remote programmer location and keeps the programmer list in step with it:
 * the constructor loads the configured locations and selects a starting one, and every
 * SelectedLocation change executes RefreshProgrammersCommand unless _ignoreRefresh is set. The
 * GetAvailableProgrammers override queries handles for the selected location on a pool thread. It
 * then posts server-name updates, dialog closing, the callback and any error message back to the
 * captured UI context. A non-empty result saves the location as the last one used. Encrypted
 * per-location passwords live in the shared config, and a static handler prompts again when the
 * communications manager reports a bad password.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using DialogResult = System.Windows.Forms.DialogResult;
using System.Windows.Input;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.RemoteProgrammerClient;

namespace Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection
{
	/// <summary>
	/// View Model for remote programmer selection panel.
	/// Adds ability to select hardware locations and keep track of last selection.
	/// </summary>
	public class RemoteProgrammerSelectionViewModel : ProgrammerSelectionViewModelBase
	{
		/// <summary>
		/// Signature of the private worker overload, so that it can be started through the
		/// delegate's BeginInvoke on a thread-pool thread with the UI context passed in explicitly.
		/// </summary>
		private delegate void GetAvailableProgrammersWorker(RefreshProgrammersCallback callback, 
															SynchronizationContext context, bool canRefreshManually);

		private readonly IBasicLog _log = BasicLogManager.GetLogger(typeof (RemoteProgrammerSelectionViewModel));

		#region Instance Variables


		// Remote-programmer specific values:
		private bool _ignoreRefresh;
		private RemoteProgrammerLocation _selectedLocation;
		private ObservableCollection<RemoteProgrammerLocation> _availableLocations;
		private RemoteProgrammerManager _manager;
		/// <summary>
		/// Static so that the static bad-password handler can reach it; each constructed instance
		/// overwrites it, so the handler uses the most recent controller.
		/// </summary>
		private static ICommunicationsController _communicationsController;
		/// <summary>
		/// Location code of the last password prompt from SetProgrammerPassword; the bad-password
		/// handler uses it to erase that location's password and prompt for it again.
		/// </summary>
		private static string _lastLocationCode;

		#endregion


		/// <summary>
		/// Runs once per application domain, so the bad-password handler is attached a single time
		/// however many view models are created; it works only through the static fields.
		/// </summary>
		static RemoteProgrammerSelectionViewModel()
		{
			CommunicationsMgr.CurrentManagerInstance.BadRemoteProgrammerPassword += BadRemoteProgrammerPassword;
		}

		#region Initialization functions

		/// <summary>
		/// Initializes a new instance of the <see cref="RemoteProgrammerSelectionViewModel"/> class.
		/// </summary>
		/// <param name="beginInvoke">The object to use to invoke calls in the UI thread.</param>
		/// <param name="communicationsController">The mediator to use to communicate events on how to start.</param>
		/// <param name="UIProxy">An object to use to display UI elements.</param>
		/// <param name="manageLocationsCommand">Reference to the ManageLocations command</param>
		public RemoteProgrammerSelectionViewModel(IBeginInvoke beginInvoke,
		                                          ICommunicationsController communicationsController,
		                                          IProgrammerSelectionUIProxy UIProxy, ICommand manageLocationsCommand)
			: base(beginInvoke, communicationsController, UIProxy, null)
		{
			_communicationsController = communicationsController;

			_manager = RemoteProgrammerManager.Instance;
			_manager.Dispose(); // Force reload of config if they have changed.
			// The field is read again after Dispose so it holds whatever Instance returns
			// afterwards, not the reference that was just disposed.
			_manager = RemoteProgrammerManager.Instance;

			RemoteProgrammerInitiationManager.Instance.Synchronize();
			// Starts disabled; RefreshAvailableLocations below sets SelectedLocation, whose setter
			// enables manual refresh only when a location ends up selected.
			CanRefreshManually = false;

			ManageLocationsCommand = manageLocationsCommand;

			RefreshAvailableLocations();
		}

		#endregion


		/// <summary>
		/// Command for the manage locations button
		/// </summary>
		public ICommand ManageLocationsCommand { get; set; }

		/// <summary>
		/// Gets whether this view model is for remote programmers (which choose sets by location)
		/// or local ones.
		/// </summary>
		protected override bool IsRemote
		{
			get { return true; }
		}

		#region Socket Programmer Specific View Model Properties

		/// <summary>
		/// Gets the locations that should appear in the select location dropdown in this order.
		/// </summary>
		/// <value>The available locations.</value>
		public ObservableCollection<RemoteProgrammerLocation> AvailableLocations
		{
			get
			{
				return _availableLocations;
			}
			private set
			{
				_availableLocations = value;
				OnPropertyChanged( "AvailableLocations" );
			}
		}

		/// <summary>
		/// Gets or sets the selected location.
		/// </summary>
		/// <value>The selected location.</value>
		public RemoteProgrammerLocation SelectedLocation
		{
			get { return _selectedLocation; }
			// Order matters: the field, CanRefreshManually and the change notifications are all
			// updated before the refresh command runs, so the fetch sees the new location. Setting
			// null also executes the command unless _ignoreRefresh is set.
			set
			{
				_selectedLocation = value;

				// When selected location change, if they have actually selected  something, 
				// then allow them to refresh manually.
				CanRefreshManually = SelectedLocation != null;

				OnPropertyChanged( "SelectedLocation" );
				OnPropertyChanged( "HasSelectedLocation" );

				// When selected location changes, refresh programmers automatically.
				if( ! _ignoreRefresh )
					RefreshProgrammersCommand.Execute( null );
			}
		}

		#endregion

		/// <summary>
		/// Sets the list of known locations and automatically selects last used location.
		/// </summary>
		public void RefreshAvailableLocations()
		{
			// Picks the starting location: the saved last location if it is still listed;
			// otherwise the first listed one, when something is already selected; otherwise
			// nothing. Example: with last location B listed and B already selected, _ignoreRefresh
			// skips a redundant fetch, but if nothing was selected, selecting B starts one.
			RemoteProgrammerLocation currentLocation = SelectedLocation;
			RemoteProgrammerLocation lastLocation = RemoteProgrammersConfig.Instance.LastLocation;

			AvailableLocations = new ObservableCollection<RemoteProgrammerLocation>( RemoteProgrammersConfig.Instance.Locations );

			if( ( lastLocation != null ) && ( AvailableLocations.Contains( lastLocation ) ) )
			{
				if( currentLocation != null && currentLocation == lastLocation )
					_ignoreRefresh = true;

				// The finally clears the flag even if the setter throws, so later selection
				// changes still refresh.
				try
				{
					SelectedLocation = lastLocation;
				}
				finally
				{
					_ignoreRefresh = false;
				}
			}
			else if( ( AvailableLocations.Count > 0 ) && ( currentLocation != null ) )
			{
				// Reached when the saved location is missing or no longer listed; the first listed
				// location replaces the current one, and a fetch runs only if the two differ.
				if( currentLocation == AvailableLocations[ 0 ] )
					_ignoreRefresh = true;

				try
				{
					SelectedLocation = AvailableLocations[ 0 ];
				}
				finally
				{
					_ignoreRefresh = false;
				}
			}
			else
			{
				// Runs when the list is empty, and also when nothing is selected and no listed
				// last location exists, even if locations are available; the stored last location
				// is cleared and saved.
				SelectedLocation = null;
				RemoteProgrammersConfig.Instance.LastLocation = null;
				RemoteProgrammersConfig.Instance.Save( );
			}
		}

		#region Implementation Logic

		/// <summary>
		/// Gets available programmers.
		/// </summary>
		/// <param name="callback">Used to send the new programmers when ready.</param>
		/// <param name="canRefreshManually">if set to <c>true</c> [can refresh manually].</param>
		protected override void GetAvailableProgrammers( RefreshProgrammersCallback callback, bool canRefreshManually )
		{
			if (SelectedLocation != null)
			{
				RemoteProgrammerInitiationManager.Instance.ShowGettingRemoteProgrammersWaitDialog();
			}
			
			// Captured on the calling thread, which must have a SynchronizationContext, because
			// the worker posts every result back through it.
			SynchronizationContext uiContext = SynchronizationContext.Current;
			GetAvailableProgrammersWorker worker = GetAvailableProgrammers;
			// The worker itself is passed as the async state so that EndGetAvailableProgrammers
			// can call EndInvoke on the same delegate and complete the asynchronous call.
			worker.BeginInvoke(callback, uiContext, canRefreshManually, EndGetAvailableProgrammers, worker);
		}

		private void EndGetAvailableProgrammers( IAsyncResult result )
		{
			((GetAvailableProgrammersWorker)result.AsyncState).EndInvoke( result );
		}

		private void GetAvailableProgrammers( RefreshProgrammersCallback callback, SynchronizationContext context, bool canRefreshManually )
		{
		    // Stays null when no location is selected; the callback then receives null, so
		    // RefreshAvailableProgrammersCallback saves no last location.
		    string[] availableProgrammers = null;

			try
			{
				if (SelectedLocation != null)
				{
					availableProgrammers = _manager.GetProgrammerHandles(SelectedLocation.Code);
				}

				RemoteProgrammerInitiationManager.Instance.Delay();
				// Server-name updates, dialog closing and the callback all run on the captured UI
				// context, in that order, so bound properties change on that thread.
				context.Post( delegate 
				{
					UpdateServerNames();
					RemoteProgrammerInitiationManager.Instance.CloseDialog();
					callback( availableProgrammers, canRefreshManually );
				}, null );
			}
			catch( Exception ex )
			{
				// Closing the dialog is posted as its own item ahead of the error handling, and
				// the callback gets null handles before any message box is shown.
				context.Post( a =>
					             {
											RemoteProgrammerInitiationManager.Instance.CloseDialog();
					             }, 
									  null );
				context.Post( a =>
                  {  
                      callback(null, canRefreshManually);

                      // A RemoteProgrammerException keeps the location only when the user chose
                      // Yes in DisplayRemoteProgrammerError, which retries instead. Clearing
                      // SelectedLocation runs the setter, which disables manual refresh and
                      // executes the refresh command with no location.
                      if (ex is RemoteProgrammerException)
                      {
                          if (DisplayRemoteProgrammerError((RemoteProgrammerException)ex))
                          {
                              SelectedLocation = null;
                          }
                      }
                      else if (ex is CommunicationsException)
                      {
                          // The message reads SelectedLocation.DisplayName, so it must be shown
                          // before the location is cleared.
                          DisplayCommunicationError((CommunicationsException)ex);
                          SelectedLocation = null;
                      }
                      else
	                  {
                          _log.Error(ex.Message, ex);
		                  SelectedLocation = null;
	                      // This throw happens inside the posted delegate on the UI context, not
	                      // on the worker, so EndInvoke never sees it.
	                      throw new Exception(ex.Message, ex);
	                  }
                  }, null );
			}
		}

		private void UpdateServerNames()
		{
			// As part of this call we can update the names of the locations based on server query if necessary.
			bool newNames = false;
			List<RemoteProgrammerLocation> locations = RemoteProgrammersConfig.Instance.Locations;

			try
			{
				// Runs on the UI context after a fetch. Only the entry whose code matches both a
				// server location and the selected location is renamed, and only when the stored
				// or selected name differs from the server's; other entries stay as they are.
				foreach (RemoteProgrammerLocation svrLocation in _manager.Locations)
				{
				    for( int i = 0; i < locations.Count; i++ )
				    {
				    	if( locations[ i ].Code == svrLocation.Code && SelectedLocation != null && SelectedLocation.Code == svrLocation.Code)
				    	{
				    	    if( locations[ i ].Name != svrLocation.Name || SelectedLocation.Name != svrLocation.Name)
				    		{
				    			// Set before SelectedLocation is assigned so the rename does not
				    			// start another fetch, whose completion would run this method
				    			// again.
				    			_ignoreRefresh = true;
				    		    // A new object replaces the entry rather than editing it. Example:
				    		    // stored (A, "Old") with A selected and the server reporting (A,
				    		    // "New") becomes (A, "New"), that entry is selected, and newNames
				    		    // is set.
				    		    locations[ i ] = new RemoteProgrammerLocation( svrLocation.Code, svrLocation.Name );
				    		    SelectedLocation = locations[ i ];
								newNames = true;
								break;
				    		}
				    	}
				    }
				}
			}
			finally
			{
				_ignoreRefresh = false;
			}

			if( newNames )
			{
				// The list is written back to the config, and AvailableLocations rebuilt, only
				// when a name changed, so the dropdown shows the new name.
				RemoteProgrammersConfig.Instance.Locations = locations;
				AvailableLocations = new ObservableCollection<RemoteProgrammerLocation>( RemoteProgrammersConfig.Instance.Locations );
			}
		}

		protected override void RefreshAvailableProgrammersCallback( string[] handles, bool canRefreshManually )
		{
			// Only a non-empty result saves the location as the last one used; null or zero
			// handles leave the saved value unchanged.
			if( handles != null && handles.Length > 0 )
			{
				RemoteProgrammersConfig.Instance.LastLocation = SelectedLocation;
				RemoteProgrammersConfig.Instance.Save( );
			}

			base.RefreshAvailableProgrammersCallback( handles, canRefreshManually );
			_Programmers.SelectProgrammerIfOnlyOneExists();
		}

        private void DisplayCommunicationError(CommunicationsException ex)
        {
            _log.Error(ex.Message, ex);
	        string msg = string.Format( CultureInfo.CurrentCulture,
	                                    UITranslator.GetString(
						                    InspireStringEnums.InspireStringKeys.RemoteProgrammerSelectionContent_FailiureErrorFormat ),
	                                    SelectedLocation.DisplayName );
	        string title = UITranslator.GetString( InspireStringEnums.InspireStringKeys.ErrorRemoteTitle );
	        MessageBoxButtons result = MessageBoxButtons.OK;

            UIProxy.ShowSimpleMessageBox(msg, title, result, CustomMessageBoxIcon.None);
        }

        private bool DisplayRemoteProgrammerError( RemoteProgrammerException ex )
        {
            string msg = null;
            string title = null;
            MessageBoxButtons result = MessageBoxButtons.OK;

            string errorMessage = string.Format( CultureInfo.InvariantCulture,
                                             "Message: {0}   Programmer Location: {1}   Error: {2}",
                                             ex.Message,
                                             ProgrammerFailureType.SocketFailureDetected,
                                             ex.RemoteProgrammerError );
            this._log.Error( errorMessage );


            switch( ex.RemoteProgrammerError )
            {
                case RemoteProgrammerError.ServerTimeout:
                    msg = string.Format( CultureInfo.CurrentCulture,
                                         UITranslator.GetString(
							                 InspireStringEnums.InspireStringKeys.RemoteProgrammerSelectionContent_TimeoutErrorFormat ),
                                         SelectedLocation.DisplayName );
                    title = UITranslator.GetString( InspireStringEnums.InspireStringKeys.ErrorRemoteTitle );
                    result = MessageBoxButtons.OK;
                    break;
                case RemoteProgrammerError.BadPassword:
                    msg = string.Format( CultureInfo.CurrentCulture,
                                         UITranslator.GetString(
							                 InspireStringEnums.InspireStringKeys.RemoteProgrammerSelectionContent_PasswordErrorFormat ),
                                         Environment.NewLine );
                    title = UITranslator.GetString( InspireStringEnums.InspireStringKeys.ErrorRemoteAccessDeniedTitle );
                    result = MessageBoxButtons.OK;
                    break;
                case RemoteProgrammerError.BlockedIP:
                    msg = string.Format( CultureInfo.CurrentCulture,
                                         UITranslator.GetString(
							                 InspireStringEnums.InspireStringKeys.RemoteProgrammerSelectionContent_BlockedIpErrorFormat ),
                                         Environment.NewLine );
                    title = UITranslator.GetString( InspireStringEnums.InspireStringKeys.ErrorRemoteAccessDeniedTitle );
                    result = MessageBoxButtons.OK;
                    break;
                case RemoteProgrammerError.SchedulerNotSynchronised:
                    msg = UITranslator.GetString(
						InspireStringEnums.InspireStringKeys.RemoteProgrammerSelectionContent_SchedulerNotSynchronisedErrorMessage );
                    title = UITranslator.GetString( InspireStringEnums.InspireStringKeys.RemoteProgrammerSelectionContent_SchedulerNotSynchronisedErrorTitle );
                    result = MessageBoxButtons.OK;
                    break;
                case RemoteProgrammerError.ConnectionFailed:
                case RemoteProgrammerError.RequestParsingError:
                case RemoteProgrammerError.RequestInternationalisationError:
                case RemoteProgrammerError.NoProgrammingServerAvailable:

                    msg = string.Format( CultureInfo.CurrentCulture,
                                         UITranslator.GetString(
							                 InspireStringEnums.InspireStringKeys.RemoteProgrammerSelectionContent_FailiureErrorFormat ),
                                         SelectedLocation.DisplayName );
                    title = UITranslator.GetString( InspireStringEnums.InspireStringKeys.ErrorRemoteTitle );
                    result = MessageBoxButtons.OK;
                    break;
                default:
                    msg = string.Format( CultureInfo.CurrentCulture,
                                         UITranslator.GetString(
							                 InspireStringEnums.InspireStringKeys.RemoteProgrammerSelectionContent_UnspecificErrorMessage ) );
                    title = UITranslator.GetString( InspireStringEnums.InspireStringKeys.ErrorRemoteTitle );
                    result = MessageBoxButtons.YesNo;
                    break;
            }

            // The return value tells the caller whether to clear the selection. Only the default
            // case offers Yes/No. Yes retries through RefreshAvailableProgrammersImpl and returns
            // false, keeping the location; any other answer returns true.
            if( UIProxy.ShowSimpleMessageBox(msg, title, result, CustomMessageBoxIcon.None) == CustomMessageBoxResult.Yes )
            {
                RefreshAvailableProgrammersImpl();
                return false;
            }

            return true;
        }

		protected override bool SetProgrammerPassword()
		{
			// Records the code in the static field so the bad-password handler can later erase
			// this location's password and prompt for it again; _selectedLocation must not be null
			// here.
			_lastLocationCode = _selectedLocation.Code;
			string encryptedPassword = GetSavedEncryptedPassword( _lastLocationCode );
			string unencryptedPassword = RemoteProgrammerManager.Instance.Decrypt( encryptedPassword );
			// The saved password is decrypted and passed to the prompt; declining runs
			// CancelCommand and returns false to the caller.
			bool result = PromptForProgrammerPassword( _lastLocationCode, unencryptedPassword );
			if( result == false )
			{
				CancelCommand.Execute( null );
			}
			return result;
		}

		private static bool PromptForProgrammerPassword( string locationCode, string password )
		{
			var pswdPanel = new RemoteProgrammerPasswordPanel( password );

			WPFForm dialog = new WPFForm(pswdPanel)
			                 {
			                 	Text = UITranslator.GetString( InspireStringEnums.InspireStringKeys.RemoteProgrammerPasswordPanel_PasswordDialogTitle )
			                 };

			// Only Cancel declines; any other dialog result stores the password from the panel.
			if( dialog.ShowDialog() == DialogResult.Cancel )
				return false;

			password = pswdPanel.Password;
			string encryptedPassword = RemoteProgrammerManager.Instance.Encrypt( password );
			RemoteProgrammerManager.Instance.SetEncryptedPassword( encryptedPassword );
			SetSavedEncryptedPassword( locationCode, encryptedPassword );

			return true;
		}

		private static void BadRemoteProgrammerPassword( object sender, EventArgs e )
		{
			// Does nothing until SetProgrammerPassword has recorded a location. Otherwise the
			// saved password is erased, and when a controller is known the user is prompted with
			// no password passed in; accepting starts using the selected programmer again.
			if( !string.IsNullOrEmpty( _lastLocationCode ) )
			{
				// Delete bad password
				SetSavedEncryptedPassword( _lastLocationCode, null );

				if( _communicationsController != null )
					if( PromptForProgrammerPassword( _lastLocationCode, null ) )

						_communicationsController.StartUsingSelectedProgrammer( );
			}
		}

		private static string GetSavedEncryptedPassword( string locationCode )
		{
			List<RemoteProgrammerPassword> passwords = RemoteProgrammersConfig.Instance.Passwords;

			// The first entry whose location matches wins; null is returned when none does.
			foreach( RemoteProgrammerPassword locPass in passwords )
				if( locPass.Location == locationCode )
					return locPass.Password;

			return null;
		}

		/// <summary>
		/// Sets the saved encrypted password, or erases the saved password if password is empty or null.
		/// </summary>
		/// <param name="locationCode">The location code.</param>
		/// <param name="password">The password.</param>
		private static void SetSavedEncryptedPassword( string locationCode, string password )
		{
			bool erase = string.IsNullOrEmpty( password );

			RemoteProgrammersConfig config = RemoteProgrammersConfig.Instance;
			// Only the first matching entry is updated or removed; returning right after RemoveAt
			// keeps the loop from running over the shifted list. Save runs once on each path.
			for( int i = 0; i < config.Passwords.Count; ++i )
			{
				RemoteProgrammerPassword locPass = config.Passwords[ i ];
				if( locPass.Location == locationCode )
				{
					if( erase )
						config.Passwords.RemoveAt(i);
					else
						locPass.Password = password;

					config.Save();
					return;
				}
			}

			config.Passwords.Add( new RemoteProgrammerPassword( locationCode, password ) );
			config.Save();
		}

		protected override void SelectCurrentProgrammers()
		{
			// Do nothing
		}

		#endregion
	}
}
