using System;
using System.Windows.Input;
using System.Windows.Threading;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data;
using Zenrovio.Inspire.OfficeSystem.PatientBase.Data.Common;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.UI
{
	/// <summary>
	/// Public class that acts as a view model interacting with the SyncingData view
	/// </summary>
	public class SyncingDataViewModel : PatientBaseViewModelBase
	{
		/// <summary>
		/// Member constructor
		/// </summary>
		public SyncingDataViewModel()
		{
			AbortCommand = new DelegateCommand( ExecuteAbort);

			_dataProvider = new SqlPatientBaseDataProvider();
			// The baseline is taken before the sync starts, so a tick can tell a newly finished
			// sync from the previous one.
			_lastSyncResult = _dataProvider.GetLastSyncResult(); // get the time of the last sync
			// Creating this view model alone triggers a sync.
			SyncStatusViewModel.Instance.SyncNowCommand.Execute(null);  // start the sync

			_syncStatusTimer = new DispatcherTimer();
			_syncStatusTimer.Tick += _syncStatusTimer_Tick;
			// Polls every 5 seconds, so the dialog can stay open up to one interval after the sync
			// ends.
			_syncStatusTimer.Interval = new TimeSpan(0, 0, 5);
			_syncStatusTimer.Start();
		}

		/// <summary>
		/// Get the abort command
		/// </summary>
              /// <value>A command to abort the sync operation</value>
		public ICommand AbortCommand { get; private set; }

		/// <summary>
		/// Method executing on abort
		/// </summary>
		/// <param name="parameter">An object parameter</param>
		private void ExecuteAbort(object parameter)
		{
			_syncStatusTimer.Stop();
		    // Dialog may be null before the view is shown, and the cast passes null through.
		    var window = (System.Windows.Window)Dialog;
		    window?.Close();
		}

		/// <summary>
		/// Method for timer tick
		/// </summary>
		/// <param name="sender">Sender</param>
		/// <param name="e">Event args</param>
		private void _syncStatusTimer_Tick(object sender, EventArgs e)
		{
			ISyncResult thisSync = _dataProvider.GetLastSyncResult();

			if (thisSync != null)
			{
				// Closes on the first result when no baseline existed, or on any result whose end
				// time differs from the baseline. A null result keeps polling with no timeout.
				if (_lastSyncResult == null || _lastSyncResult.EndTime.CompareTo(thisSync.EndTime) != 0)
				{
					_syncStatusTimer.Stop();
					var window = (System.Windows.Window)Dialog;
					window?.Close();
				}
			}
		}

		/// <summary>
		/// Timer polling the sync status
		/// </summary>
		private readonly DispatcherTimer _syncStatusTimer;

		/// <summary>
		/// Time of the last sync
		/// </summary>
		private ISyncResult _lastSyncResult;

		/// <summary>
		/// The patientbase data provider
		/// </summary>
		private SqlPatientBaseDataProvider _dataProvider;
	}
}
