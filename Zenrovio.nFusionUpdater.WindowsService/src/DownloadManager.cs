/*
 * Downloads queued updates one after another over HTTP and reports progress, completion, errors
 * and cancellation through events. QueueUpdate creates the target folder and every listed file
 * empty, each with an Everyone read-and-execute rule, then queues the update and adds its file
 * sizes to the session total. After StartDownload, DownloadNextUpdate dequeues an update and
 * StartDownloadingUpdate fetches only its first file asynchronously; each successful completion
 * calls DownloadNextUpdate again until the queue is empty. A repeating 10-second timer restarts on
 * every progress event; if it fires and the connectivity check passes, a one-shot 10-minute timer
 * deletes the partial file and restarts that download.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Xml;
using System.ServiceProcess;
using Zenrovio.nFusionUpdater;
using Zenrovio.nFusionUpdater.Common;
using Zenrovio.Inspire.Framework.Remoting;
using System.Timers;
using System.Threading;
using System.Globalization;
using System.Security.AccessControl;
using Zenrovio.Updater2.Common;

namespace Zenrovio.nFusionUpdater.WindowsService
{
	public class DownloadManager : IDownloadManager, IDisposable
	{
		/// <summary>
		/// Updates waiting to download; DownloadNextUpdate dequeues and CancelAll drains them under
		/// jobQueueLock, but QueueUpdate enqueues without taking the lock.
		/// </summary>
		Queue<Update> jobQueue = new Queue<Update>();
		Update currentUpdate = null;
		/// <summary>
		/// Static, so it is shared by all instances; DownloadFileCompleted sets it for a cancelled
		/// download, releasing RestartUpdate or CancelAll, which wait on it after CancelAsync.
		/// </summary>
		static AutoResetEvent autoEvent = new AutoResetEvent(false);
		/// <summary>
		/// Static map from update id to the XML text built by GetJobDescription; the error path
		/// reads the stored size back from it.
		/// </summary>
		static Dictionary<Guid, string> idDescription = new Dictionary<Guid, String>();
		object jobQueueLock = new Object();
		/// <summary>
		/// sessionBytesDownloaded grows by a file's declared size only when that file completes.
		/// sessionBytesTotal is the sum of all queued file sizes. ResetSessionStatistics clears
		/// both.
		/// </summary>
		ulong sessionBytesDownloaded = 0;
		ulong sessionBytesTotal = 0;
		/// <summary>
		/// sessionStartTime marks the start of the current file. sessionTimeElapsed accumulates the
		/// durations of completed files, so progress time is their sum plus the running time of the
		/// current file.
		/// </summary>
		DateTime sessionStartTime;
		TimeSpan sessionTimeElapsed;
		/// <summary>
		/// fileSize is the declared size of the file in progress. currentFileBytes is the latest
		/// BytesReceived for it and is added to completed bytes in progress reports.
		/// </summary>
		ulong fileSize = 0;
		ulong currentFileBytes = 0;

		WebClient client;
		System.Timers.Timer timer;
		System.Timers.Timer restartUpdateTimer;
		/// <summary>
		/// Set to true by any progress event; otherwise updated only by the connectivity check in
		/// OnTimedEvent.
		/// </summary>
		bool isInternetAvailable = false;
		/// <summary>
		/// Set by CancelAll so that late progress events are ignored and a second cancel does not
		/// wait again; StartDownloadingUpdate clears it.
		/// </summary>
		bool isDownloadCanceled = false;

		public Guid CurrentUpdateID
		{
			// Guid.Empty means no update is active; CancelAll relies on this to decide whether to
			// raise a cancel event.
			get { return null != currentUpdate ? currentUpdate.Id : Guid.Empty; }
		}

		#region IDownloadManager Implementation

		/// <summary>
		/// Returns false and does not queue the update when folder or file creation fails with one
		/// of the mapped exceptions. In that case DownloadError carries the failing path taken from
		/// Data["Target"]. Derived types are caught before their bases, PathTooLong,
		/// DirectoryNotFound and FileLoad before IOException, and ArgumentNull before Argument, so
		/// each one maps to its own DownloadError value. Any other exception is logged and
		/// rethrown.
		/// </summary>
		public bool QueueUpdate(Update update, string destination)
		{
			try
			{
				CreatfoldersAndApplyAccessRules(update, destination);
				// Set only after creation succeeds; StartDownloadingUpdate and RestartUpdate build
				// the local file path from it.
				update.DownloadDirectory = destination;
			}
			catch (UnauthorizedAccessException unEx)
			{
				ErrorLog.LogException(unEx, "DownloadManager.QueueUpdate");
				OnDownloadError(update.Id, DownloadError.UnauthorizedAccessError, unEx.Data["Target"]);
				return false;
			}
			catch (ArgumentNullException argEx)
			{
				ErrorLog.LogException(argEx, "DownloadManager.QueueUpdate");
				OnDownloadError(update.Id, DownloadError.BadUpdateFile, argEx.Data["Target"]);
				return false;
			}
			catch (ArgumentException argExTwo)
			{
				ErrorLog.LogException(argExTwo, "DownloadManager.QueueUpdate");
				OnDownloadError(update.Id, DownloadError.BadUpdateFile, argExTwo.Data["Target"]);
				return false;
			}
			catch (PathTooLongException pathEx)
			{
				ErrorLog.LogException(pathEx, "DownloadManager.QueueUpdate");
				OnDownloadError(update.Id, DownloadError.PathTooLongError, pathEx.Data["Target"]);
				return false;
			}
			catch (DirectoryNotFoundException dirEx)
			{
				ErrorLog.LogException(dirEx, "DownloadManager.QueueUpdate");
				OnDownloadError(update.Id, DownloadError.DirectoryNotFound, dirEx.Data["Target"]);
				return false;
			}
			catch (FileLoadException fileEx)
			{
				ErrorLog.LogException(fileEx, "DownloadManager.QueueUpdate");
				OnDownloadError(update.Id, DownloadError.FileInUse, fileEx.Data["Target"]);
				return false;
			}
			catch (IOException ioEx)
			{
				ErrorLog.LogException(ioEx, "DownloadManager.QueueUpdate");
				OnDownloadError(update.Id, DownloadError.FileInUse, ioEx.Data["Target"]);
				return false;
			}
			catch (NotSupportedException notSuppEx)
			{
				ErrorLog.LogException(notSuppEx, "DownloadManager.QueueUpdate");
				OnDownloadError(update.Id, DownloadError.BadUpdateFile, notSuppEx.Data["Target"]);
				return false;
			}
			catch (Exception ex)
			{
				ErrorLog.LogException(ex, "DownloadManager.QueueUpdate");
				throw;
			}

			// Add up total size of update files.
			foreach (UpdateFile file in update.Files)
			{
				sessionBytesTotal += file.Size;
			}

			// Record unique data about update for post-download statistics.
			idDescription[update.Id] = DownloadManager.GetJobDescription(update);
			jobQueue.Enqueue(update);
			return true;
		}

		/// <summary>
		/// Produces &lt;Update&gt;&lt;Id&gt;…&lt;/Id&gt;&lt;Size&gt;…&lt;/Size&gt;&lt;/Update&gt;.
		/// Size holds only the first file's size, matching the single file that gets downloaded.
		/// Invariant culture lets GetUpdateSizeFromJob parse the value back under any locale.
		/// Throws if Files is empty.
		/// </summary>
		private static string GetJobDescription(Update update)
		{
			XmlDocument document = new XmlDocument();
			document.AppendChild(document.CreateNode(XmlNodeType.Element, "Update", ""));

			XmlNode node = document.CreateNode(XmlNodeType.Element, "Id", "");
			node.InnerText = update.Id.ToString();
			document.DocumentElement.AppendChild(node);

			node = document.CreateNode(XmlNodeType.Element, "Size", "");
			node.InnerText = update.Files[0].Size.ToString(CultureInfo.InvariantCulture);
			document.DocumentElement.AppendChild(node);

			return document.OuterXml;
		}

		/// <summary>
		/// Any exception is tagged with the directory or file path it concerns in Data["Target"]
		/// and then rethrown, so QueueUpdate can report which path failed.
		/// </summary>
		private static void CreatfoldersAndApplyAccessRules(Update update, string destination)
		{
			// Create destination directory and apply directory access rule.
			try
			{
				DirectorySecurity directorySecurity = new DirectorySecurity();

				directorySecurity.SetAccessRule(new FileSystemAccessRule(SidTranslator.EveryoneGroupName, FileSystemRights.ReadAndExecute, AccessControlType.Allow));
				Directory.CreateDirectory(destination, directorySecurity);
			}
			catch (Exception ex)
			{
				ex.Data["Target"] = destination;
				throw;
			}

			// Create update files and apply file access rule.
			foreach (UpdateFile file in update.Files)
			{
				FileSecurity fileSecurity = new FileSecurity();
				fileSecurity.SetAccessRule(new FileSystemAccessRule(SidTranslator.EveryoneGroupName, FileSystemRights.ReadAndExecute, AccessControlType.Allow));

				// The local name is the last segment of the URL, the same rule
				// StartDownloadingUpdate and RestartUpdate use, so the download lands in this
				// pre-secured file.
				string destinationFile = Path.Combine(destination, Path.GetFileName(file.Url));

				try
				{
					// File.Create truncates an existing file. The stream is closed at once,
					// leaving an empty file with its access rule in place for the download to
					// write into.
					using (File.Create(destinationFile, 1024, FileOptions.None, fileSecurity))
					{
						// Intentionally empty - OK.
					}
				}
				catch (Exception ex)
				{
					ex.Data["Target"] = destinationFile;
					throw;
				}
			}
		}

		/// <summary>
		/// With an empty queue it reports completion with a bit rate of 0 and starts no download.
		/// </summary>
		private void StartNewSession()
		{
			if (jobQueue.Count > 0)
			{
				sessionStartTime = DateTime.Now;
				DownloadNextUpdate();
			}
			else
			{
				OnAllDownloadsComplete(0);
			}
		}

		private void OnAllDownloadsComplete(UInt32 bitRate)
		{
			if (null != allDownloadsComplete)
			{
				AllDownloadsCompleteEventArgs args = new AllDownloadsCompleteEventArgs(bitRate);

				allDownloadsComplete(this, args);
			}
		}

		/// <summary>
		/// Also called from DownloadFileCompleted after each success, which chains the queue. When
		/// the queue is empty it reports bits per second over completed time, e.g. 5,000,000 bytes
		/// in 40 s gives 5,000,000 × 8 / 40 = 1,000,000, then clears the session statistics.
		/// </summary>
		public void DownloadNextUpdate()
		{
			if (jobQueue.Count > 0)
			{
				lock (jobQueueLock)
				{
					currentUpdate = jobQueue.Dequeue();
				}

				StartDownloadingUpdate();
				OnDownloadStarted(currentUpdate.Id);
			}
			else
			{
				OnAllDownloadsComplete((UInt32)(sessionBytesDownloaded * 8 / sessionTimeElapsed.TotalSeconds));
				ResetSessionStatistics();
			}
		}

		/// <summary>
		/// Only Files[0] is fetched. Each start creates a new WebClient and a new watchdog timer.
		/// DownloadFileAsync returns at once; results arrive through DownloadFileCompleted and
		/// WebClient_DownloadProgress.
		/// </summary>
		private void StartDownloadingUpdate()
		{
			Uri url = new Uri(currentUpdate.Files[0].Url);
			fileSize = currentUpdate.Files[0].Size;
			string fullClientPath = Path.Combine(currentUpdate.DownloadDirectory, Path.GetFileName(url.ToString()));
			// Reset for every start or restart, so the time DownloadFileCompleted adds covers only
			// the final attempt at this file.
			sessionStartTime = DateTime.Now;
			currentFileBytes = 0;
			isDownloadCanceled = false;

			SetTimer();
			client = new WebClient();
			client.DownloadFileCompleted += new System.ComponentModel.AsyncCompletedEventHandler(DownloadFileCompleted);
			client.DownloadProgressChanged += new DownloadProgressChangedEventHandler(WebClient_DownloadProgress);
			client.DownloadFileAsync(url, fullClientPath);
		}

		/// <summary>
		/// Both timers are stopped first so that neither the watchdog nor a pending restart acts on
		/// a finished download. A cancelled download only signals autoEvent and leaves statistics
		/// and the queue to the canceller. On success the file's time and declared size are added
		/// and the chain continues. On error the error type is mapped to a DownloadError and no
		/// further update is started.
		/// </summary>
		private void DownloadFileCompleted(Object sender, System.ComponentModel.AsyncCompletedEventArgs e)
		{
			timer.Stop();
			if (null != restartUpdateTimer)
				restartUpdateTimer.Stop();
			if (e.Cancelled)
			{
				autoEvent.Set();
				return;
			}

			if (e.Error == null)
			{
				DateTime sessionEndTime = DateTime.Now;
				sessionTimeElapsed += sessionEndTime - sessionStartTime;
				sessionBytesDownloaded += fileSize;
				currentFileBytes = 0;
				OnDownloadCompleted(CurrentUpdateID);
				DownloadNextUpdate();
			}
			else
			{
				// Reads back the Id element stored for the current update in idDescription.
				Guid updateId = GetUpdateIdFromJob(CurrentUpdateID);
				ErrorLog.LogException(e.Error, "Error Downloading Updates");
				if (e.Error is ArgumentNullException)
				{
					OnDownloadError(updateId, DownloadError.BadUpdateFile, e.Error);
				}
				else if (e.Error is WebException)
				{
					OnDownloadError(CurrentUpdateID, DownloadError.WebException, e.Error);
				}
				else if (e.Error is InvalidOperationException)
				{
					OnDownloadError(CurrentUpdateID, DownloadError.InvalidOperationException, e.Error);
				}
				else
				{
					OnDownloadError(CurrentUpdateID, DownloadError.Generic, e.Error);
				}


				// Subtracts the failed update's stored size so the progress total no longer counts
				// it.
				RemoveJobStatistics(CurrentUpdateID);
			}

			lock (jobQueueLock)
			{
				currentUpdate = null;
			}
		}

		private void RemoveJobStatistics(Guid id)
		{
			sessionBytesTotal -= GetUpdateSizeFromJob(id);
		}

		private static Guid GetUpdateIdFromJob(Guid id)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(idDescription[id]);

			return new Guid(document.SelectSingleNode("Update/Id").InnerText);
		}

		/// <summary>
		/// Throws KeyNotFoundException if the id was never queued.
		/// </summary>
		private static ulong GetUpdateSizeFromJob(Guid id)
		{
			XmlDocument document = new XmlDocument();
			document.LoadXml(idDescription[id]);

			return UInt64.Parse(document.SelectSingleNode("Update/Size").InnerText, CultureInfo.InvariantCulture);
		}

		protected void OnDownloadError(Guid updateId, Common.DownloadError error, Object downloadErrorData)
		{
			if (null != downloadError)
			{
				DownloadErrorEventArgs downloadErrorEventArgs = new DownloadErrorEventArgs(updateId, error, downloadErrorData);
				downloadError(this, downloadErrorEventArgs);
			}
		}

		protected void OnDownloadCompleted(Guid updateId)
		{
			if (null != downloadComplete)
			{
				DownloadCompletedEventArgs downloadCompletedEventArgs = new DownloadCompletedEventArgs(updateId);
				downloadComplete(this, downloadCompletedEventArgs);
			}
		}

		/// <summary>
		/// Runs under jobQueueLock so it does not interleave with CancelAll. Calling Stop and then
		/// Start restarts the 10-second countdown, and a pending restart is stopped. As a result,
		/// the watchdog fires only after 10 seconds with no progress.
		/// </summary>
		private void WebClient_DownloadProgress(Object sender, DownloadProgressChangedEventArgs e)
		{
			lock (jobQueueLock)
			{
				if (!isDownloadCanceled)
				{
					timer.Stop();
					timer.Start();
					if (null != restartUpdateTimer)
						restartUpdateTimer.Stop();

					currentFileBytes = (ulong)e.BytesReceived;
					isInternetAvailable = true;
					OnDownloadProgress();
				}
			}
		}

		private EventHandler<DownloadStartedEventArgs> downloadStarted;
		private EventHandler<DownloadProgressEventArgs> downloadProgress;
		private EventHandler<DownloadCompletedEventArgs> downloadComplete;
		private EventHandler<DownloadErrorEventArgs> downloadError;
		private EventHandler<DownloadCanceledEventArgs> downloadCanceled;
		private EventHandler<AllDownloadsCompleteEventArgs> allDownloadsComplete;

		event EventHandler<DownloadStartedEventArgs> IDownloadManager.DownloadStarted
		{
			add { downloadStarted += value; }
			remove { downloadStarted -= value; }
		}

		event EventHandler<DownloadProgressEventArgs> IDownloadManager.DownloadProgress
		{
			add { downloadProgress += value; }
			remove { downloadProgress -= value; }
		}

		event EventHandler<DownloadCompletedEventArgs> IDownloadManager.DownloadCompleted
		{
			add { downloadComplete += value; }
			remove { downloadComplete -= value; }
		}

		event EventHandler<DownloadErrorEventArgs> IDownloadManager.DownloadError
		{
			add { downloadError += value; }
			remove { downloadError -= value; }
		}

		event EventHandler<DownloadCanceledEventArgs> IDownloadManager.DownloadCanceled
		{
			add { downloadCanceled += value; }
			remove { downloadCanceled -= value; }
		}

		event EventHandler<AllDownloadsCompleteEventArgs> IDownloadManager.AllDownloadsComplete
		{
			add { allDownloadsComplete += value; }
			remove { allDownloadsComplete -= value; }
		}

		protected void OnDownloadProgress()
		{
			if (null != downloadProgress)
			{
				// Reported bytes are completed files plus the current file's received bytes, e.g.
				// 3,000,000 + 1,000,000 = 4,000,000 of sessionBytesTotal.
				DownloadProgressEventArgs downloadProgressEventArgs = new DownloadProgressEventArgs(sessionBytesDownloaded + currentFileBytes, sessionBytesTotal, DateTime.Now - sessionStartTime + sessionTimeElapsed, isInternetAvailable, currentUpdate?.Title ?? "");
				downloadProgress(this, downloadProgressEventArgs);
			}
		}

		/// <summary>
		/// Each call replaces the field with a new timer; the previous timer is not stopped here.
		/// </summary>
		private void SetTimer()
		{
			// Create a timer with a ten second interval.
			timer = new System.Timers.Timer(10 * 1000);
			// Hook up the Elapsed event for the timer.
			timer.Elapsed += new ElapsedEventHandler(OnTimedEvent);
			timer.AutoReset = true;
			timer.Start();
		}

		/// <summary>
		/// Reached only after 10 seconds without progress. If the connectivity check fails, the
		/// watchdog keeps repeating and reports progress with the offline flag. If it succeeds, the
		/// watchdog stops and a single restart is armed to run after 10 minutes, unless progress
		/// resumes first.
		/// </summary>
		private void OnTimedEvent(Object source, ElapsedEventArgs e)
		{
			isInternetAvailable = WebUtilities.IsConnectedToInternet();
			OnDownloadProgress();
			if (isInternetAvailable)
			{
				timer.Stop();

				var elapsedSpan = new TimeSpan(0, 10, 0);
				double intervalMilliseconds = elapsedSpan.TotalMilliseconds;

				restartUpdateTimer = new System.Timers.Timer(intervalMilliseconds);
				restartUpdateTimer.Elapsed += new ElapsedEventHandler(RestartUpdate);
				restartUpdateTimer.AutoReset = false;
				restartUpdateTimer.Start();
			}
		}

		/// <summary>
		/// Cancels the active download and blocks until its cancelled completion sets autoEvent.
		/// Only then is the partial file deleted, and the download starts again from zero with a
		/// new client and timer.
		/// </summary>
		private void RestartUpdate(Object sender, ElapsedEventArgs e)
		{
			restartUpdateTimer.Stop();
			lock (jobQueueLock)
			{
				//wait for cancelAll before deleting file
				if (null != client)
				{
					if (client.IsBusy)
					{
						client.CancelAsync();
						autoEvent.WaitOne();
					}
				}
			}

			string fullClientPath = Path.Combine(currentUpdate.DownloadDirectory, Path.GetFileName(currentUpdate.Files[0].Url));

			// delete file if it exists
			if (File.Exists(fullClientPath))
				File.Delete(fullClientPath);

			StartDownloadingUpdate();
		}

		private void ResetSessionStatistics()
		{
			sessionBytesDownloaded = 0;
			currentFileBytes = 0;
			sessionBytesTotal = 0;
			sessionTimeElapsed = TimeSpan.Zero;
		}

		private void OnDownloadStarted(Guid updateId)
		{
			if (null != downloadStarted)
			{
				DownloadStartedEventArgs args = new DownloadStartedEventArgs(updateId);
				downloadStarted(this, args);
			}
		}

		/// <summary>
		/// Call after QueueUpdate; any exception is logged and rethrown.
		/// </summary>
		public void StartDownload()
		{
			try
			{
				StartNewSession();
			}
			catch (Exception ex)
			{
				ErrorLog.LogException(ex, "DownloadManager.QueueUpdate");
				throw;
			}
		}

		/// <summary>
		/// Returns the current update id first, if one is active, followed by the queued ids in
		/// order, or an empty array when nothing is pending. Only the current update raises
		/// DownloadCanceled.
		/// </summary>
		public Guid[] CancelAll()
		{
			try
			{
				lock (jobQueueLock)
				{
					if (null != restartUpdateTimer)
						restartUpdateTimer.Stop();

					if (null != client && client.IsBusy && !isDownloadCanceled)
					{
						client.CancelAsync();
						isDownloadCanceled = true;
						// Blocks while holding jobQueueLock until DownloadFileCompleted sees the
						// cancellation and sets autoEvent.
						autoEvent.WaitOne();
					}

					List<Guid> canceledUpdateIds = new List<Guid>();
					if (CurrentUpdateID != Guid.Empty)
					{
						canceledUpdateIds.Add(CurrentUpdateID);
						OnDownloadCanceled(CurrentUpdateID);
					}

					while (jobQueue.Count > 0)
					{
						canceledUpdateIds.Add(jobQueue.Dequeue().Id);
					}

					ResetSessionStatistics();
					return canceledUpdateIds.ToArray();
				}
			}
			catch (Exception ex)
			{
				ErrorLog.LogException(ex, "DownloadManager.CancelAll");
				throw;
			}
		}

		private void OnDownloadCanceled(Guid updateId)
		{
			if (null != downloadCanceled)
			{
				DownloadCanceledEventArgs downloadCanceledEventArgs = new DownloadCanceledEventArgs(updateId);
				downloadCanceled(this, downloadCanceledEventArgs);
			}
		}

		public void SendDownloadProgress()
		{
			try
			{
				OnDownloadProgress();
			}
			catch (Exception ex)
			{
				ErrorLog.LogException(ex, "DownloadManager.SendUpdateProgress");
				throw;
			}
		}
		#endregion

		#region IDisposable Members

		protected Boolean Disposed { get; private set; }

		bool _disposing = false;

		/// <summary>
		/// _disposing and Disposed make repeated calls do nothing.
		/// </summary>
		public void Dispose()
		{
			if (!(_disposing || Disposed))
			{
				_disposing = true;

				PerformDispose();

				Disposed = true;
			}
		}

		/// <summary>
		/// Removing a delegate built from the same method on this instance matches the one added
		/// earlier, so the handlers are detached before each object is disposed.
		/// </summary>
		protected virtual void PerformDispose()
		{
			if (null != client)
			{
				client.DownloadFileCompleted -= new System.ComponentModel.AsyncCompletedEventHandler(DownloadFileCompleted);
				client.DownloadProgressChanged -= new DownloadProgressChangedEventHandler(WebClient_DownloadProgress);

				client.Dispose();
				client = null;
			}
			if (null != timer)
			{
				timer.Elapsed -= new ElapsedEventHandler(OnTimedEvent);

				timer.Dispose();
				timer = null;
			}
			if (null != restartUpdateTimer)
			{
				restartUpdateTimer.Elapsed -= new ElapsedEventHandler(RestartUpdate);

				restartUpdateTimer.Dispose();
				restartUpdateTimer = null;
			}
		}

		#endregion
	}

	[Serializable]
	public class DownloadStartedEventArgs : EventArgs
	{
		private Guid updateId;

		public DownloadStartedEventArgs(Guid updateId)
		{
			UpdateId = updateId;
		}

		public Guid UpdateId
		{
			get { return updateId; }
			set { updateId = value; }
		}
	}
}
