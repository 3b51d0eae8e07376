/*
 * Declares the contract for a download manager: callers queue an update with a destination, start
 * downloading, cancel everything and get back an array of Guids, or request a progress report,
 * while six events report each stage.
 */
using System;
using System.Xml.Serialization;
using Zenrovio.nFusionUpdater.Common;
using Zenrovio.Updater2.Common;

namespace Zenrovio.nFusionUpdater.WindowsService
{
	public interface IDownloadManager
	{
		bool QueueUpdate(Update update, string destination);

		void StartDownload();

		Guid[] CancelAll();

		void SendDownloadProgress();

		event EventHandler<DownloadStartedEventArgs> DownloadStarted;
		event EventHandler<DownloadProgressEventArgs> DownloadProgress;
		event EventHandler<DownloadCompletedEventArgs> DownloadCompleted;
		event EventHandler<DownloadErrorEventArgs> DownloadError;
		event EventHandler<DownloadCanceledEventArgs> DownloadCanceled;
		event EventHandler<AllDownloadsCompleteEventArgs> AllDownloadsComplete;		
	}
}
