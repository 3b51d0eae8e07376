/*
 * Runs one InstallItem's MSI through Windows Installer's API via MsiInterop and records the
 * outcome in the item's InstallState. The constructor adds INSTALLDIR and reboot suppression to
 * the command line. SetRollback switches the item to a REMOVE=ALL removal by product code. Execute
 * sets up a verbose log, hides the internal UI and installs an external UI callback. After a
 * successful install it applies the item's registry entries, then restores the previous UI
 * settings and deletes the item's temp cache. Cancellation reaches the installer through
 * InstallHandler.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Diagnostics;
using Microsoft.Win32;
using System.Linq;

namespace Inspire.InstallProcess
{
	public class MsiInstall
	{
		private readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(MsiInstall));

		public event EventHandler<EventArgs> ErrorEvent;
		public event EventHandler<EventArgs> ExceptionEvent;
		public event EventHandler<CancelEventArgs> CancelEvent;

		private InstallItem _installData;
		private MsiInstallUIHandler _oldHandler;
		private MsiInstallUIHandler _newHandler;
		private bool _debugMode;
		string msiLog = string.Empty;

		private CancelEventArgs cea = new CancelEventArgs(false);
		/// <summary>
		/// Mutates the item's Cmdline attribute. For example, InstallLocation "C:\App" with
		/// CommandLine "X=1" becomes 'INSTALLDIR="C:\App" X=1 REBOOT=ReallySuppress'. An existing
		/// REBOOT= setting is kept as is.
		/// </summary>
		public MsiInstall(InstallItem installData)
		{
			_installData = installData;
			if (!string.IsNullOrEmpty(_installData.InstallLocation))
			{
				_installData.CommandLine = "INSTALLDIR=\"" + _installData.InstallLocation + "\" " + _installData.CommandLine;
			}
			if (!_installData.CommandLine.Contains("REBOOT="))
			{
				_installData.CommandLine = _installData.CommandLine + " REBOOT=ReallySuppress";
			}
		}

		public void DebugMode(bool debugMode)
		{
			_debugMode = debugMode;
		}

		/// <summary>
		/// Must be called before Execute. Setting the product code as Executable lets the MSI be
		/// removed without the original package.
		/// </summary>
		public void SetRollback()
		{
			addCmdLine("REMOVE=ALL ");
			_installData.RollbackMode = true;
			var msiCode = _installData.GetUninstallMsi();
			// Use the product code to do the rollback!
			if (!string.IsNullOrEmpty(msiCode))
			{
				_installData.Executable = msiCode;
			}
		}

		public void Execute()
		{
			var msiSystemDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Zenrovio Laboratories", "InspireOS", "Logs");
			Directory.CreateDirectory(msiSystemDir);
			msiLog = Path.Combine(msiSystemDir, "II_"+ _installData.Name + ".log");
			// The log is deleted first so that enabling it in Append mode starts a fresh log for
			// each run.
			var fileInfo = new FileInfo(msiLog);
			if (fileInfo.Exists)
			{
				fileInfo.Delete();
			}

			MsiInterop.MsiEnableLog(MsiInstallLogMode.Verbose, msiLog, MsiLogAttribute.Append);

			IntPtr parentWindow = IntPtr.Zero;
			// The previous UI level is kept so the finally block can restore it whatever the
			// outcome.
			var oldInternalLevel = MsiInterop.MsiSetInternalUI(MsiInstallUILevel.None | MsiInstallUILevel.SourceResOnly, ref parentWindow);
			_newHandler = new MsiInstallUIHandler(InstallHandler);

			_log.Info("Starting Install of: " + _installData.Name);
			_log.Info("Command Line: " + _installData.CommandLine);
			try
			{
				_oldHandler = MsiInterop.MsiSetExternalUI(_newHandler, MsiInstallLogMode.ExternalUI, IntPtr.Zero);
				_installData.InstallState = InstallItem.State.Executing;
				_installData.InstallCache = InstallItem.Caching.Installing;
				_log.Info("Exec = " + _installData.Executable + " Cmdline = " + _installData.CommandLine);
				var result = MsiInterop.MsiInstallProduct(_installData.Executable, _installData.CommandLine);
				// Any non-zero Windows Installer result counts as failure, and the item's name is
				// recorded globally as the failed installer.
				if (result != 0)
				{
					if (ErrorEvent != null)
					{
						ErrorEvent(this, new EventArgs());
					}
					_log.Error("MsiError -- " + result.ToString());
					_log.Error("Failed MSI: " + _installData.Name);
					ProgramArgumentMode.Instance.FailedInstaller = _installData.Name;
					_installData.InstallState = InstallItem.State.Fail;
				}
				else
				{
					// You really don't want to update the installed software if its a rollback use
					if (_installData.RollbackMode && !_installData.RemoveFeature)
					{
						_installData.InstallState = InstallItem.State.Fail;
					}
					else
					{
						// The install is reported Complete only if writing its registry entries
						// also succeeds.
						var regEntries = new RegistryEntries();
						if (!regEntries.RunRegistryKeys(_installData))
						{
							_installData.InstallState = InstallItem.State.Fail;
						}
						else
						{

							_installData.InstallState = InstallItem.State.Complete;
						}
					}
				}
			}
			catch (Exception ex)
			{
				if (ExceptionEvent != null)
				{
					ExceptionEvent(this, new EventArgs());
				}
				_log.Error("Exception -- " + ex.ToString());
				_log.Error("Top StackTrace -- " + ex.StackTrace);
				LogInnerExceptions(ex);
				_installData.InstallState = InstallItem.State.Exception;
			}
			finally
			{
				// Runs on success, failure and exception alike, so the temp copy is removed and
				// the previous UI handler and level are restored.
				_installData.CleanupTemp();
				if (_oldHandler != null)
				{
					MsiInterop.MsiSetExternalUI(_oldHandler, MsiInstallLogMode.None, IntPtr.Zero);
				}
				MsiInterop.MsiSetInternalUI(oldInternalLevel, ref parentWindow);
			}
			_log.Info(_installData.Name + " Install Completed!");
		}

		void LogInnerExceptions(Exception e)
		{
			if (e.InnerException != null)
			{
				var inner = e.InnerException;
				_log.Error("Inner Exception: " + inner.ToString());
				_log.Error("Inner StackTrace: " + inner.StackTrace);
				LogInnerExceptions(inner);
			}
		}

		/// <summary>
		/// Called by Windows Installer for each UI message. It returns -1 to let the install
		/// continue, or 2 to cancel it.
		/// </summary>
		private int InstallHandler(IntPtr context, uint messageType, string message)
		{
			var status = -1;

			if (CancelEvent != null)
			{
				CancelEvent(this, cea);
			}
			// Delegate.Target gives the target of the last subscribed handler. Cancellation is
			// honoured only when that target is a SoftwareInstall whose item is Canceled.
			var installer = CancelEvent != null ? CancelEvent.Target as Inspire.InstallProcess.SoftwareInstall : null;
			if (installer != null && installer.InstallData.Canceled)
			{
				status = 2;	// IDCANCEL
			}
			return status;
		}

		public void addCmdLine(string p)
		{
			_installData.CommandLine = p + _installData.CommandLine;
		}
	}

	/// <summary>
	/// Holds two one-character strings built from chars 0 and 1.
	/// </summary>
	internal sealed class MsiAdvertiseProductFlag
	{
		private MsiAdvertiseProductFlag() { }
		public static readonly string MachineAssign = ((char)0).ToString();
		public static readonly string UserAssign = ((char)1).ToString();
	}

}
