// The program's video chat host for remote programming sessions (Zenrovio.Inspire.Framework.MVC's cloud fitting asks AppController.VideoChatController
// to open the window; InspireController creates this one).
using System;
using System.ComponentModel;
using Zenrovio.Hia.Cloud.Data;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.GlobalViews.WPF.VideoChat;
using Zenrovio.Inspire.Main.Dialogs;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Opens one non-modal video chat window (Zenrovio.Inspire.GlobalViews.WPF's VideoChatView) per remote session. Closing the window asks the
	/// view model first; the window closes when the remote session's call is ended.
	/// </summary>
	public class RemoteProgrammingVideoChatController : VideoChatController
	{
		private VideoChatDialog _Dialog;
		private VideoChatViewModel _ViewModel;

		public override void OpenVideoChatWindow(IRealTimeRemoteProgrammingAccessKeys accessKeys, SynchronousRemoteProgrammingSessionContext context)
		{
			if (_Dialog != null)
			{
				_Dialog.Activate();
				return;
			}
			VideoChatView view = new VideoChatView();
			_ViewModel = new VideoChatViewModel(view, accessKeys, context);
			view.DataContext = _ViewModel;
			_Dialog = new VideoChatDialog { Content = view, Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.TeleHear_RemoteCloudProgrammingHeader) };
			_Dialog.Closing += Dialog_Closing;
			_Dialog.Closed += Dialog_Closed;
			InspireCloudServer.RealTimeRemoteSessionCallCloseRequested += InspireCloudServer_RealTimeRemoteSessionCallCloseRequested;
			_ViewModel.SetActive();
			_Dialog.ShowNonModal();
		}

		private void Dialog_Closing(object sender, CancelEventArgs e)
		{
			if (!_ViewModel.AttemptToCloseWindow())
			{
				e.Cancel = true;
			}
		}

		private void Dialog_Closed(object sender, EventArgs e)
		{
			InspireCloudServer.RealTimeRemoteSessionCallCloseRequested -= InspireCloudServer_RealTimeRemoteSessionCallCloseRequested;
			_ViewModel.SetInactive();
			_Dialog = null;
			_ViewModel = null;
		}

		private void InspireCloudServer_RealTimeRemoteSessionCallCloseRequested(object sender, RealTimeRemoteSessionCallCloseRequestedEventArgs e)
		{
			VideoChatDialog dialog = _Dialog;
			if (dialog != null)
			{
				dialog.Dispatcher.BeginInvoke(new Action(dialog.PerformClose));
			}
		}
	}
}
