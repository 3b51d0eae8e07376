/*
 * Reads a setup XML of nested Feature elements, tests each feature on this machine, decides per
 * top-level feature whether to install it, uninstall it or leave it, and runs the resulting items
 * on background workers while raising progress and completion events. The constructor loads the
 * document twice and annotates the working copy with InstallCandidate and Installed attributes;
 * FeatureViewModel wraps that copy for the UI and TotalInstallSize sums its checked sizes.
 * Install(string) may replace the document from a silent-mode ini, builds
 * Installs.InstallDataList, then either records the choices or starts four workers. Shared flags
 * (_installing, _installingZips, _LockedZips, _abortZips, _everythingDone) make copy items wait
 * for the core-files item and make the final events fire only once all work has settled.
 */
using Inspire.InstallProcess;
using Inspire.Setup.Translation;
using Inspire.Setup.ViewModel;
using log4net;
using Microsoft.Win32;
using RegistryKey = Microsoft.Win32.RegistryKey;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;

namespace Inspire.Setup
{
	public class Applications : IDisposable
	{
		/// <summary>
		/// Sizes parsed from ExecSizeKb for each item queued for install, appended in queue order;
		/// uninstall items add no entry, so indices match install items only.
		/// </summary>
		private List<int> _InstallSizes = new List<int>();
		/// <summary>
		/// Sum of ExecSizeKb for candidate features that are neither installed nor uninstalled,
		/// reported once when the workers start so the progress total still reaches its end.
		/// </summary>
		private int _skipProgress = 0;
		/// <summary>
		/// Accumulates "&lt;MfgIcon&gt;=1 " tokens, e.g. icons A and B give "A=1 B=1 ", later
		/// appended to the shortcuts item's command line.
		/// </summary>
		private StringBuilder _MfgIcons = new StringBuilder();
		/// <summary>
		/// Feature names "&lt;MfgIcon&gt;Shortcuts" (and sometimes
		/// "&lt;MfgIcon&gt;ShortcutsStart"), comma-joined into ADDLOCAL= when the user is modifying
		/// an existing install.
		/// </summary>
		private List<string> _AddLocal = new List<string>();

		private SetupViewModel _svm;

		/// <summary>
		/// The four workers are assigned only in the private Install(); Dispose and CancelInstall
		/// dereference them and so assume that method has run.
		/// </summary>
		private BackgroundWorker _backgroundWorker;
		private BackgroundWorker _backgroundCacheWorker;
		private BackgroundWorker _backgroundWorkerZips;
		private BackgroundWorker _backgroundWorkerStepProgress;

		private readonly ILog _log = LogManager.GetLogger(typeof(MsiInstall));

		public Installs Installs { get; private set; }

		/// <summary>
		/// True while a main-worker item runs; the main loop polls it and si_CompleteEvent or
		/// si_ErrorEvent clears it.
		/// </summary>
		private bool _installing = false;
		/// <summary>
		/// True while a copy item runs on the zip worker; si_ZipCompleteEvent clears it and the
		/// main worker waits on it before finishing.
		/// </summary>
		private bool _installingZips = false;
		/// <summary>
		/// Holds copy items back until the core-files item completes in a state other than
		/// RolledBack or Error; it also picks the rollback path after a failure.
		/// </summary>
		private bool _LockedZips = true;
		/// <summary>
		/// Set when core files fail or the install is cancelled; the zip worker then skips every
		/// copy item.
		/// </summary>
		private bool _abortZips = false;
		/// <summary>
		/// Last condition of the completion gate in _backgroundWorker_RunWorkerCompleted; set at
		/// the end of the main worker, on cancel, or after recording.
		/// </summary>
		private bool _everythingDone = false;

		public event EventHandler<DiskPromptEventArgs> DiskPromptEvent;
		public event EventHandler<InstallItemCompleteEventArgs> InstallItemCompleteEvent;
		public event EventHandler<EventArgs> InstallCompleteEvent;
		public event EventHandler<EventArgs> InstallStepEvent;
		public event EventHandler<EventArgs> InstallErrorMsgEvent;

		/// <summary>
		/// Working copy: annotated by CheckNodes, replaced wholesale in silent mode, and the source
		/// for the feature view and the install list.
		/// </summary>
		private XDocument _installsAndFeaturesDoc;
		/// <summary>
		/// Separately loaded copy that CheckNodes never annotates; it is the one handed to
		/// Record.InstallOnDemand.
		/// </summary>
		private XDocument _initalinstallsAndFeaturesDoc;

		public string Local { get; set; }

		public bool Cancelled { get; set; }

		/// <summary>
		/// Per-feature decision produced by InstallUninstallFeatures; Ignore is the default when no
		/// rule matches.
		/// </summary>
		private enum Installing
		{
			Install,
			Uninstall,
			Ignore
		}

		private FeatureViewModel _featureViewModel;

		/// <summary>
		/// Loading and annotation run synchronously here, so a feature needing the media player
		/// note can show a modal prompt during construction.
		/// </summary>
		public Applications(SetupViewModel svm)
		{
			_svm = svm;
			Installs = new Installs();
			GetApplicationsAndFeatures();
		}

		/// <summary>
		/// Blocks the caller, polling once a second, until each worker in turn reports not busy;
		/// nothing here cancels them.
		/// </summary>
		public void Dispose()
		{
			while (_backgroundWorker.IsBusy)
			{
				Thread.Sleep(1000);
			}

			while (_backgroundCacheWorker.IsBusy)
			{
				Thread.Sleep(1000);
			}

			while (_backgroundWorkerZips.IsBusy)
			{
				Thread.Sleep(1000);
			}

			while (_backgroundWorkerStepProgress.IsBusy)
			{
				Thread.Sleep(1000);
			}
		}

		/// <summary>
		/// Built lazily from the working document on first access and cached, so a later
		/// silent-mode replacement of that document does not rebuild it.
		/// </summary>
		public FeatureViewModel FeatureViewModel
		{
			get
			{
				if (_featureViewModel == null)
				{
					_featureViewModel = new FeatureViewModel(_installsAndFeaturesDoc, this, _svm);
				}
				return _featureViewModel;
			}
		}

		/// <summary>
		/// Defaults under Program Files; setting InstallLocation reruns the space and path check.
		/// </summary>
		private string _installLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Zenrovio Laboratories", "Inspire OS");
		public string InstallLocation
		{
			get { return _installLocation; }
			set
			{
				_installLocation = value;
				CheckInstallLocation();
			}
		}

		public string InstallErrorMessage = string.Empty;
		public bool InstallEnabled = true;
		/// <summary>
		/// Enables or disables install for the current location and raises InstallErrorMsgEvent on
		/// every call, success or failure. Sizes are treated as megabytes: a total of 250 needs 250
		/// × 1048576 = 262,144,000 bytes free on the drive named by the path's first character,
		/// e.g. "C" for "C:\...".
		/// </summary>
		public void CheckInstallLocation()
		{
			DriveInfo current_drive = new DriveInfo(InstallLocation.Substring(0, 1));
			long available_space = current_drive.AvailableFreeSpace;
			long needed_space = Convert.ToInt64(TotalInstallSize) * 1048576;
			// Desktop.ToString() is "Desktop", so any path containing that substring
			// (case-sensitive), such as C:\Users\x\Desktop\App, is rejected whatever the free
			// space.
			bool not_custom_Path = !InstallLocation.Contains(Environment.SpecialFolder.Desktop.ToString());
			if (needed_space < available_space && not_custom_Path)
			{
				InstallErrorMessage = string.Empty;
				InstallEnabled = true;
			}
			else
			{
				// The space message is used only when the path passes the Desktop test; a Desktop
				// path always gets the fixed location message.
				if (not_custom_Path)
				{
					InstallErrorMessage = UITranslator.GetString("InstallErrorSpace");
				}
				else
				{
					InstallErrorMessage = "Unable to install to valid location. Please select a new install location.";
				}
				InstallEnabled = false;
			}

			if (InstallErrorMsgEvent != null)
			{
				InstallErrorMsgEvent(this, new EventArgs()); //Updates button
			}
		}

		/// <summary>
		/// Reading this builds FeatureViewModel if needed; the setter discards any value.
		/// </summary>
		public int TotalInstallSize
		{
			get
			{
				int totalsize = 0;
				totalsize += GetSizes(FeatureViewModel.FeatureList);
				return totalsize;

			}
			private set { }
		}

		/// <summary>
		/// Descends only into checked items, so an unchecked parent excludes all its children:
		/// checked parent 100 with checked child 20 and unchecked child 5 gives 120.
		/// </summary>
		private int GetSizes(List<FeatureItemViewModel> list)
		{
			int totalSize = 0;
			foreach (FeatureItemViewModel item in list)
			{
				if (item.IsChecked)
				{
					totalSize += item.Size;
					if (item.HasChildren())
					{
						totalSize += GetSizes(item.FeatureList);
					}
				}
			}
			return totalSize;
		}

		/// <summary>
		/// Order matters: the silent override may swap both the document and the location before
		/// the list is built, and the list must exist before workers start or recording runs.
		/// Record.InstallOnDemand runs right after the workers are started, while they are still
		/// working.
		/// </summary>
		public void Install(string installLocation)
		{
			OverrideInstallIfModeIsSilent(ref installLocation);
			string installedFeatures = InstallUninstallFeatures(_installsAndFeaturesDoc.Root, installLocation, false);
			Dictionary<string, string> properties = new Dictionary<string, string>();
			// The value is the "; "-separated names of queued install items, e.g. "A; B; ".
			properties.Add("Installed Features", installedFeatures);
			ProgramArgumentMode.Instance.Track(properties);

			OverrideInstallIfModeIsRecord(installLocation);
			Record.InstallOnDemand(_initalinstallsAndFeaturesDoc);
		}

		/// <summary>
		/// In silent mode the ini beside the parent of the current directory supplies the location
		/// on its first line and a replacement features XML in the remainder. Existence is only
		/// logged; the StreamReader constructor throws FileNotFoundException when the file is
		/// absent.
		/// </summary>
		private void OverrideInstallIfModeIsSilent(ref string installLocation)
		{
			if (ProgramArgumentMode.Instance.IsSilent)
			{
				_log.Info("We are in Silent mode");
				string silentConfigPath = Path.Combine(Directory.GetParent(Directory.GetCurrentDirectory()).FullName, "SilentInstall.ini");
				_log.Info("Ini File: " + silentConfigPath);
				_log.Info("Does file exist: " + File.Exists(silentConfigPath));
				using (TextReader reader = new StreamReader(silentConfigPath))
				{
					string installLocationFromIni = installLocation = reader.ReadLine();
					string systemPath = Environment.GetEnvironmentVariable("ProgramFiles");
					_log.Debug("   InstallLocation: " + installLocationFromIni);
					// On 64-bit, a location under ProgramFiles but not already under
					// ProgramFiles(x86) is moved there: "C:\Program Files\X" becomes "C:\Program
					// Files (x86)\X", while "C:\Program Files (x86)\X" contains both and stays
					// unchanged.
					if (ProgramArgumentMode.Is64Bit())
					{
						string programFilesx86 = Environment.GetEnvironmentVariable("ProgramFiles(x86)");
						if (installLocationFromIni.Contains(systemPath) && !installLocationFromIni.Contains(programFilesx86))
						{
							_log.Debug("  !!64-BIT OS and using ProgramFiles!!");
							installLocationFromIni = installLocationFromIni.Replace(systemPath, programFilesx86);
							_log.Debug("   New InstallLocation: " + installLocationFromIni);
						}
					}
					else
					{
						// On 32-bit the suffix is stripped instead: "C:\Program Files (x86)\X"
						// becomes "C:\Program Files\X".
						if (installLocationFromIni.Contains(" (x86)"))
						{
							installLocationFromIni = installLocationFromIni.Replace(" (x86)", string.Empty);
						}
					}
					installLocation = installLocationFromIni;
					// Everything after the first line is parsed as one XML document.
					string contents = reader.ReadToEnd();
					_installsAndFeaturesDoc = XDocument.Parse(contents);
					ReevaluateSilentInstall(_installsAndFeaturesDoc.Root);
				}
			}
		}

		/// <summary>
		/// Recursively re-runs the machine checks on the ini-supplied document and writes
		/// InstallCandidate. Unlike CheckNodes it writes no Installed attribute and shows no
		/// prompt; instead, an installed non-required feature that has an UninstallCmd gets Exec
		/// and Cmdline rewritten so running it removes the product.
		/// </summary>
		private void ReevaluateSilentInstall(XElement node)
		{
			if (node != null)
			{
				_log.Debug("RE-EVALUATE INSTALLS!");

				foreach (XElement installFeature in node.Elements("Feature"))
				{
					XElement checks = installFeature.Element("Checks");
					bool preReq = GetBoolAttribute(installFeature, "PreReq");
					_log.Debug("PreReq Check " + installFeature.FirstAttribute.Value);

					bool installCandidate = InstallCheck.Check(checks);

					_log.Debug("Is " + installFeature.FirstAttribute.Value + " needed? " + installCandidate);

					string special = GetStringAttribute(installFeature, "SpecialNote");
					if (installCandidate && !string.IsNullOrEmpty(special)
						&& special.Equals("WinMediaPlayer", StringComparison.InvariantCultureIgnoreCase))
					{
						_log.Info("Need to abort, Windows Media Player needed on a server");
						ProgramArgumentMode.Instance.MediaPlayerNeeded = true;
					}

					PutAttribute(installFeature, "InstallCandidate", installCandidate.ToString());

					bool installed = InstallCheck.Installed(installFeature);
					bool required = GetBoolAttribute(installFeature, "Required");
					if (installed && !required)
					{
						string uninstallCmd = GetStringAttribute(installFeature, "UninstallCmd");
						if (!string.IsNullOrEmpty(uninstallCmd))
						{
							PutAttribute(installFeature, "Exec", uninstallCmd);
							PutAttribute(installFeature, "Cmdline", "REMOVE=ALL ");
						}
					}

					ReevaluateSilentInstall(installFeature);
				}
			}
		}

		/// <summary>
		/// Recording writes the choices and finishes immediately without starting workers;
		/// otherwise the workers run the list.
		/// </summary>
		private void OverrideInstallIfModeIsRecord(string installLocation)
		{
			if (ProgramArgumentMode.Instance.IsRecord)
			{
				Record.Now(installLocation, _installsAndFeaturesDoc);
				NotifyUserRecordingIsDone();
			}
			else
			{
				Install();
			}
		}

		/// <summary>
		/// Marks every queued item Complete and sets the flags so the completion gate passes, then
		/// calls the handler directly with null arguments to fire the final events on this thread.
		/// </summary>
		private void NotifyUserRecordingIsDone()
		{
			foreach (InstallItem item in Installs.InstallDataList)
			{
				item.InstallState = InstallItem.State.Complete;
			}
			_installing = false;
			_installingZips = false;
			_everythingDone = true;
			_backgroundWorker_RunWorkerCompleted(this, null);
		}

		/// <summary>
		/// Starts four concurrent workers: the cache worker prepares temp files for pending items,
		/// the main worker runs non-copy items, the zip worker runs copy items once unlocked, and
		/// the step worker emits periodic ticks. _installing is set first so the step worker's loop
		/// condition holds from its start.
		/// </summary>
		private void Install()
		{
			if (_skipProgress > 0)
			{ //update progress bar with skipped items
				// Reports skipped features' sizes up front so the progress total includes work
				// that will never run.
				InstallItemCompleteEvent(this, new InstallItemCompleteEventArgs(_skipProgress, false));
			}

			_installing = true;
			_backgroundCacheWorker = new BackgroundWorker();
			_backgroundCacheWorker.WorkerSupportsCancellation = true;
			_backgroundCacheWorker.DoWork += new DoWorkEventHandler(_backgroundCacheWorker_DoWork);
			_backgroundCacheWorker.RunWorkerAsync();

			_backgroundWorker = new BackgroundWorker();
			_backgroundWorker.WorkerReportsProgress = true;
			_backgroundWorker.WorkerSupportsCancellation = true;
			_backgroundWorker.DoWork += new DoWorkEventHandler(_backgroundWorker_DoWork);
			// Both the main and zip workers share the completion handler; whichever finishes while
			// all flags are settled fires the final events.
			_backgroundWorker.RunWorkerCompleted += _backgroundWorker_RunWorkerCompleted;
			_backgroundWorker.ProgressChanged += new ProgressChangedEventHandler(_backgroundWorker_ProgressChanged);
			_backgroundWorker.Disposed += new EventHandler(_backgroundWorker_Disposed);
			_backgroundWorker.RunWorkerAsync();

			_backgroundWorkerZips = new BackgroundWorker();
			_backgroundWorkerZips.WorkerReportsProgress = true;
			_backgroundWorkerZips.WorkerSupportsCancellation = true;
			_backgroundWorkerZips.DoWork += new DoWorkEventHandler(_backgroundZipWorker_DoWork);
			_backgroundWorkerZips.RunWorkerCompleted += _backgroundWorker_RunWorkerCompleted;
			_backgroundWorkerZips.ProgressChanged += new ProgressChangedEventHandler(_backgroundWorkerZip_ProgressChanged);
			_backgroundWorkerZips.RunWorkerAsync();

			_backgroundWorkerStepProgress = new BackgroundWorker();
			_backgroundWorkerStepProgress.WorkerReportsProgress = true;
			// No cancellation support; this worker stops only through the flags it polls.
			_backgroundWorkerStepProgress.DoWork += new DoWorkEventHandler(_backgroundWorkerStepProgress_DoWork);
			_backgroundWorkerStepProgress.ProgressChanged += new ProgressChangedEventHandler(_backgroundWorkerStepProgress_ProgressChanged);
			_backgroundWorkerStepProgress.RunWorkerAsync();
		}

		/// <summary>
		/// Only the main and cache workers receive CancelAsync; the zip worker is reached through
		/// _abortZips and Cancelled, which end its wait for the lock.
		/// </summary>
		public void CancelInstall()
		{
			if (_backgroundWorker.IsBusy)
			{
				_backgroundWorker.CancelAsync();
			}

			if (_backgroundCacheWorker.IsBusy)
			{
				_backgroundCacheWorker.CancelAsync();
			}

			_everythingDone = true;
			_abortZips = true;
			Cancelled = true;
			ProgramArgumentMode.Instance.FailedInstaller = "User Cancelled.";
		}

		// Setting Bool using Attribute
		private bool GetBoolAttribute(XElement element, string attributeName)
		{
			// True only for "true" in any case; a missing or other value is false. PutAttribute's
			// "True"/"False" from bool.ToString() therefore read back correctly.
			return (element.Attribute(attributeName) != null) && element.Attribute(attributeName).Value.Equals("true", StringComparison.CurrentCultureIgnoreCase);
		}

		// Setting String using Attribute
		private string GetStringAttribute(XElement element, string attributeName)
		{
			if (element.Attribute(attributeName) != null)
			{
				return element.Attribute(attributeName).Value;
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Updates the attribute when present, otherwise adds it, so repeated checks never
		/// duplicate it.
		/// </summary>
		private void PutAttribute(XElement feature, string attribute, string val)
		{
			XAttribute att = feature.Attribute(attribute);
			if (att == null)
			{
				feature.Add(new XAttribute(attribute, val));
			}
			else
			{
				att.Value = val;
			}
		}

		/// <summary>
		/// Returns true (meaning skip this feature) only when the product name contains either of
		/// two set names, the Exec text mentions ProHear or NoahHost, and the version from
		/// ProgramArgumentMode is missing or below 4.0.0; e.g. 3.9 skips, 4.0.0 compares as 0 and
		/// does not.
		/// </summary>
		private bool CheckManufacturerRequirements(string installFeature)
		{
			if (ProgramArgumentMode.Instance.Name.Contains("Britevo") || ProgramArgumentMode.Instance.Name.Contains("Mivenix"))
			{
				if (installFeature.Contains("ProHear") || installFeature.Contains("NoahHost"))
				{
					if (null == ProgramArgumentMode.Instance.GetNoahVersion() || ProgramArgumentMode.Instance.GetNoahVersion().CompareTo(new Version("4.0.0")) < 0)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Decides for each direct Feature child of node only; nested features travel inside an
		/// InstallCompositeItem. With the override off, only candidates are considered. No
		/// PreviouslyInstalled value: required installs. A value with a different version, or
		/// silent mode: required installs, else previously installed uninstalls. Same version
		/// outside silent mode: required and not previously installed installs. Returns the names
		/// of queued installs.
		/// </summary>
		private string InstallUninstallFeatures(XElement node, string installLocation, bool unInstallOverride)
		{
			StringBuilder installedButNotMutated = new StringBuilder();

			if (node != null)
			{
				foreach (XElement feature in node.Elements("Feature"))
				{
					string local = GetStringAttribute(feature, "Local");
					bool required = GetBoolAttribute(feature, "Required");
					bool sameVersion = GetBoolAttribute(feature, "SameVersion");
					bool defaultInstall = GetBoolAttribute(feature, "Default");
					bool installCandidate = GetBoolAttribute(feature, "InstallCandidate");
					bool installed = GetBoolAttribute(feature, "Installed");
					bool redirectable = GetBoolAttribute(feature, "Redirectable");
					bool remove = GetBoolAttribute(feature, "Remove");

					// Silent-only skips are dropped entirely, not even counted in _skipProgress.
					if (GetBoolAttribute(feature, "SkipForSilent") && ProgramArgumentMode.Instance.IsSilent)
					{
						continue;
					}

					string installVersion = GetStringAttribute(feature, "PreviouslyInstalled");
					Installing install = Installing.Ignore;
					// The same attribute is read as text and as a flag: PreviouslyInstalled="1.2"
					// gives a non-empty version but previouslyInstalled false, so with SameVersion
					// true and Required true outside silent mode the feature installs.
					bool previouslyInstalled = GetBoolAttribute(feature, "PreviouslyInstalled");

					// Remove forces required false, so a previously installed feature falls into
					// the uninstall cases instead of being reinstalled.
					if (remove)
					{
						required = false;
					}

					if (unInstallOverride && previouslyInstalled)
					{
						install = Installing.Uninstall;
					}
					else if (!unInstallOverride)
					{
						if ((installCandidate))
						{
							if (string.IsNullOrEmpty(installVersion))
							{
								if (required)
								{
									install = Installing.Install;
								}
							}
							else
							{
								if ((!string.IsNullOrEmpty(installVersion) && !sameVersion) || (ProgramArgumentMode.Instance.IsSilent))
								{
									if (required)
									{
										install = Installing.Install;
									}
									else if ((!required) && (previouslyInstalled))
									{
										install = Installing.Uninstall;
									}
								}

								if (!string.IsNullOrEmpty(installVersion) && sameVersion && !(ProgramArgumentMode.Instance.IsSilent))
								{
									if (required && !previouslyInstalled)
									{
										install = Installing.Install;
									}
									else if ((!required) && (previouslyInstalled))
									{
										install = Installing.Uninstall;
									}
								}
							}
						}
					}

					switch (install)
					{
						case Installing.Install:
							InstallItem installData = GetInstallItem(feature);
							// Only redirectable items take the user's location; others keep the
							// location from their XML.
							if (redirectable)
							{
								installData.InstallLocation = installLocation;
							}
							// Icon tokens are recorded before the requirement check below, so a
							// feature skipped there still contributes its icon and ADDLOCAL
							// entries.
							if (!string.IsNullOrEmpty(installData.MfgIcon))
							{
								_log.Debug("Adding MfgIcon " + installData.MfgIcon);
								_MfgIcons.Append(installData.MfgIcon);
								_MfgIcons.Append("=1 ");

								_AddLocal.Add(installData.MfgIcon + "Shortcuts");
								// The extra Start entry is added only for one specific icon value
								// and only when WELTELIXInstalled is false for both registry
								// views.
								if (installData.MfgIcon.Equals("ZENROVIO") && !WELTELIXInstalled(RegistryView.Registry64) && !WELTELIXInstalled(RegistryView.Registry32))
								{
									_AddLocal.Add(installData.MfgIcon + "ShortcutsStart");
								}
							}
							// Skipping here keeps the feature out of the queue, the size list and
							// the returned names.
							if (CheckManufacturerRequirements(GetStringAttribute(feature, "Exec")))
							{
								continue;
							}

							installedButNotMutated.Append(installData.Name + "; ");

							Installs.InstallDataList.Add(installData);
							string installItemSize = GetStringAttribute(feature, "ExecSizeKb");
							// ExecSizeKb is parsed with invariant culture; empty gives 0 and is
							// logged as an error, and non-numeric text throws FormatException.
							int installItemSizeInt = (installItemSize == string.Empty ? 0 : Convert.ToInt32(installItemSize, CultureInfo.InvariantCulture));
							if(installItemSizeInt == 0) { this._log.Error("----------Install size 0: "+installData.Name); }
							_InstallSizes.Add(installItemSizeInt);

							break;
						case Installing.Uninstall:
							InstallItem uninstallInstallData = GetInstallItem(feature);

							// The display name comes from the translation key "Un" plus CATID,
							// e.g. CATID "Installing_X" gives "UnInstalling_X"; REMOVE=ALL is
							// prefixed to the existing command line.
							string uninstalling_string = "Un" + GetStringAttribute(feature, "CATID");
							uninstallInstallData.Name = UITranslator.GetString(uninstalling_string);
							uninstallInstallData.RemoveFeature = true;
							uninstallInstallData.Uninstall = true;
							uninstallInstallData.CommandLine = "REMOVE=ALL " + uninstallInstallData.CommandLine;

							Installs.InstallDataList.Add(uninstallInstallData);
							break;
						default:
							// Candidates left alone still count toward progress through
							// _skipProgress.
							if (installCandidate)
							{
								string skipForSilentSizeParam = GetStringAttribute(feature, "ExecSizeKb");
								_skipProgress += (skipForSilentSizeParam == string.Empty ? 0 : Convert.ToInt32(skipForSilentSizeParam, CultureInfo.InvariantCulture));
							}
							break;
					}
				}
			}

			return installedButNotMutated.ToString();
		}

		/// <summary>
		/// Any nested Feature element makes the item composite.
		/// </summary>
		private InstallItem GetInstallItem(XElement feature)
		{
			return feature.Elements("Feature").Count() > 0 ? new InstallCompositeItem(feature) : new InstallItem(feature);
		}

		/// <summary>
		/// Prepares temp data for pending items in list order, ahead of the workers that run them.
		/// It stops only when cancellation is pending and Cancelled is also set, as CancelInstall
		/// does for both.
		/// </summary>
		private void _backgroundCacheWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker bgw = (BackgroundWorker)sender;
			foreach (InstallItem item in Installs.InstallDataList)
			{
				if (item.InstallState == InstallItem.State.Pending)
				{
					if (!bgw.CancellationPending || !Cancelled)
					{
						item.CreateTemp();
					}
					else
					{
						_everythingDone = true;
						return;
					}
				}
			}
		}

		/// <summary>
		/// Waits, polling every 500 ms, for the core-files item to unlock copy items, then runs
		/// each pending copy item one at a time, waiting for its completion event. A failed item
		/// reports its size negated, which the progress handler turns into CancelInstall.
		/// </summary>
		private void _backgroundZipWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker bgw = (BackgroundWorker)sender;
			// Copy items are held back until the core-files item completes, which clears
			// _LockedZips, or fails, or until the install is cancelled.
			while (_LockedZips && !Cancelled && !_abortZips)
			{
				Thread.Sleep(500);
			}

			if (!_abortZips)
			{ //if we aborted due to a fail from other worker, cancel
				foreach (InstallItem item in Installs.InstallDataList)
				{
					if (item.InstallState == InstallItem.State.Pending && item.InstallType == InstallItem.SoftwareInstallType.Copy)
					{
						_installingZips = true;
						if (ProgramArgumentMode.Instance.IsLogging)
						{ //testing speed
							this._log.Info("Setting " + item.Name + " Debug on");
							item.DebugMode = true;
						}

						// Breaking here leaves _installingZips true until it is cleared after the
						// loop.
						if (bgw.CancellationPending)
							break;

						_log.Info("Installing: " + item.Name);
						SoftwareInstall si = new SoftwareInstall(item);
						si.CompleteEvent += si_ZipCompleteEvent;
						si.Execute();

						while (_installingZips)
						{
							Thread.Sleep(500);
							if (bgw.CancellationPending)
							{
								si.InstallData.Canceled = true;
								_installingZips = false;
							}
						}
						_log.Info("Completed - " + item.Name);

						// A copy item ending in any state other than Complete or Skip reports e.g.
						// -5000 for a 5000 size and stops the loop.
						if (item.InstallState != InstallItem.State.Complete && item.InstallState != InstallItem.State.Skip)
						{
							bgw.ReportProgress(-item.InstallSize);
							break;
						}

						Installs.InstalledCount++;
						bgw.ReportProgress(item.InstallSize);
					}
				}
				// Cleared so the main worker's final wait and the completion gate can proceed.
				_installingZips = false;
			}
		}

		/// <summary>
		/// While any install is running, not cancelled and not a modify run, sends one tick every
		/// 20 seconds, which the handler raises as InstallStepEvent; the first tick comes after 20
		/// seconds and exit can lag the flags by as much.
		/// </summary>
		private void _backgroundWorkerStepProgress_DoWork(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker bgw = (BackgroundWorker)sender;
			while (!ProgramArgumentMode.Instance.UserIsModifyingTheInstall() && (_installing || _installingZips) && !Cancelled)
			{
				Thread.Sleep(20000);
				bgw.ReportProgress(1);
			}
		}

		private void _backgroundWorkerStepProgress_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			if (InstallStepEvent != null)
			{
				InstallStepEvent(this, new EventArgs());
			}
		}

		/// <summary>
		/// Runs every pending non-copy item in list order, each waiting on _installing, then on
		/// failure either rolls back or re-registers, writes the InstallComplete registry flag,
		/// waits for the zip worker and sets _everythingDone.
		/// </summary>
		private void _backgroundWorker_DoWork(object sender, DoWorkEventArgs e)
		{
			BackgroundWorker bgw = (BackgroundWorker)sender;

			Stack<InstallItem> rollBackData = new Stack<InstallItem>();
			List<InstallItem> SetupsForLater = new List<InstallItem>();
			Stack<InstallItem> CleanupStack = new Stack<InstallItem>();

			bool failedInstall = false;
			bool interrupted = false;

			_log.Info("Starting Installs!");

			// Before Install, clear install flag
			if (!ProgramArgumentMode.Instance.UserIsModifyingTheInstall())
			{
				if (ProgramArgumentMode.Is64Bit())
				{
					RegistryKey pfsreg = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Wow6432Node\Zenrovio Laboratories\PFS.NET");
					pfsreg.SetValue("InstallComplete", "false", RegistryValueKind.String);
				}
				else
				{
					RegistryKey pfsreg = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Zenrovio Laboratories\PFS.NET");
					pfsreg.SetValue("InstallComplete", "false", RegistryValueKind.String);
				}
			}

			// Sorts each item into at most one collection by precedence: rollback items first,
			// then local executables, then copy items.
			foreach (InstallItem item in Installs.InstallDataList)
			{
				if (item.Rollback)
				{
					_log.Debug("Uninstaller " + item.Uninstaller);
					rollBackData.Push(item);
				}
				else if (item.ExecutableLocation == InstallItem.ExecLocation.Local)
				{
					_log.Debug("Adding " + item.Name + " to the registry stack");
					SetupsForLater.Add(item);
				}
				else if (item.InstallType == InstallItem.SoftwareInstallType.Copy)
				{
					_log.Debug("Adding " + item.Name + " to the Cleanup stack");
					CleanupStack.Push(item);
				}
			}

			foreach (InstallItem item in Installs.InstallDataList)
			{
				if (item.InstallState == InstallItem.State.Pending && item.InstallType != InstallItem.SoftwareInstallType.Copy)
				{
					_installing = true;
					if (ProgramArgumentMode.Instance.IsLogging)
					{ //testing speed
						this._log.Info("Setting " + item.Name + " Debug on");
						item.DebugMode = true;
					}
					// Once cancellation is pending, every remaining pending item is marked as
					// interrupted and failed without running, since the loop does not break.
					if (bgw.CancellationPending)
						interrupted = true;

					if (!bgw.CancellationPending)
					{ //Adding check for cancel so if user cancelled we stop continuing
						_log.Info("Installing: " + item.Name);
						// The shortcuts item gets either WELTELIX=1 or the icon tokens, plus
						// ADDLOCAL when modifying: tokens "A=1 B=1 " and entries AShortcuts,
						// BShortcuts append " A=1 B=1  ADDLOCAL=AShortcuts,BShortcuts".
						if (item.InstallType == InstallItem.SoftwareInstallType.Quiet && item.CatID.Equals("Installing_InspireShortcuts", StringComparison.InvariantCultureIgnoreCase))
						{
							if (WELTELIXInstalled(RegistryView.Registry64) || WELTELIXInstalled(RegistryView.Registry32))
							{
								_log.Debug("Shortcuts Check: True");
								item.CommandLine = item.CommandLine + " WELTELIX=1";
							}
							else
							{
								_log.Debug("Shortcuts Check WELTELIX: False");
								item.CommandLine = item.CommandLine + " " + _MfgIcons.ToString();
							}
							if (ProgramArgumentMode.Instance.UserIsModifyingTheInstall())
							{
								string addLocals = string.Join(",", _AddLocal);
								item.CommandLine = item.CommandLine + " ADDLOCAL=" + addLocals;
							}
						}
						SoftwareInstall si = new SoftwareInstall(item);
						si.CancelEvent += new EventHandler<System.ComponentModel.CancelEventArgs>(si_CancelEvent);
						si.DiskPromptEvent += new EventHandler<DiskPromptEventArgs>(si_DiskPromptEvent);
						si.CompleteEvent += new EventHandler<EventArgs>(si_CompleteEvent);
						si.ErrorEvent += new EventHandler<EventArgs>(si_ErrorEvent);
						si.SilentExceptionEvent += ThrowSilentException;
						si.Execute();

						// Cancelling during an item marks it canceled but keeps waiting until its
						// completion or error event clears _installing.
						while (_installing)
						{
							Thread.Sleep(500);
							if (bgw.CancellationPending)
							{
								si.InstallData.Canceled = true;
								interrupted = true;
							}
						}

						_log.Info("++++ Is rollback item: " + item.Rollback.ToString());

						// Any end state other than Complete or Skip stops the run and triggers the
						// failure handling below.
						if (item.InstallState != InstallItem.State.Complete && item.InstallState != InstallItem.State.Skip)
						{
							failedInstall = true;
							break;
						}

						Installs.InstalledCount++;
						bgw.ReportProgress(item.InstallSize);
					}
					else
					{
						failedInstall = true;
					}
					_log.Info("End of " + item.Name);
				}
			}
			_log.Debug("### failedInstall " + failedInstall.ToString());
			_log.Debug("### Inspire Core Finished " + (!_LockedZips).ToString());
			// A modify run never rolls back. _LockedZips cleared means the core files completed,
			// so rollback items are uninstalled; otherwise local setups are re-registered.
			if (failedInstall && !ProgramArgumentMode.Instance.UserIsModifyingTheInstall())
			{
				if (!_LockedZips)
				{
					_log.Debug("Starting Uninstall cycle");
					_log.Debug("Checking " + rollBackData.Count + " items");
					// Enumerating a Stack yields the last pushed item first, so rollback undoes
					// installs in reverse order.
					foreach (InstallItem item in rollBackData)
					{
						// Pending items count too, so items never reached also have their
						// uninstaller run.
						bool installFinished = item.InstallState == InstallItem.State.Complete || item.InstallState == InstallItem.State.Skip || item.InstallState == InstallItem.State.Pending;

						_log.Debug("#### Name: " + item.Name);
						_log.Debug("#### Uninstaller: " + item.Uninstaller);
						_log.Debug("#### Needs Uninstalling? " + installFinished.ToString());

						if (!string.IsNullOrEmpty(item.Uninstaller) & installFinished)
						{
							_installing = true;

							_log.Debug("#### Uninstalling: " + item.Name);
							item.Executable = item.Uninstaller;

							string uninstalling_string = "Un" + item.CatID;
							item.Name = UITranslator.GetString(uninstalling_string);

							SoftwareInstall si = new SoftwareInstall(item);
							si.SetRollback(true);
							si.DiskPromptEvent += new EventHandler<DiskPromptEventArgs>(si_DiskPromptEvent);
							si.CompleteEvent += new EventHandler<EventArgs>(si_CompleteEvent);
							si.ErrorEvent += new EventHandler<EventArgs>(si_ErrorEvent);
							si.SilentExceptionEvent += ThrowSilentException;
							si.Execute();

							while (_installing)
							{
								Thread.Sleep(500);
							}

							// Only a RolledBack result counts; the size is reported negated to
							// wind progress back, and any other result stops the rollback.
							if (item.InstallState == InstallItem.State.RolledBack)
							{
								Installs.InstalledCount++;
								bgw.ReportProgress(-item.InstallSize);
							}
							else
								break;
						}
					}
					// Completed copy items are only marked RolledBack; nothing is run to remove
					// them.
					foreach (InstallItem item in CleanupStack)
					{
						if (item.InstallState == InstallItem.State.Complete)
						{
							item.InstallState = InstallItem.State.RolledBack;
						}
					}
					_installing = false;
				}
				else //if we got to interruption, it means that we did not install anything after the first.
				{
					// Re-runs each pending local item whose executable exists, first waiting up to
					// 20 × 500 ms = 10 s for the named process to exit; already completed local
					// items are only marked RolledBack.
					foreach (InstallItem item in SetupsForLater)
					{
						bool installNeeded = item.InstallState == InstallItem.State.Pending;
						bool exists = File.Exists(item.Executable);

						_log.Debug("#### Name: " + item.Name);
						_log.Debug("#### exists: " + exists.ToString());
						_log.Debug("#### Needs Re-registering? " + installNeeded.ToString());
						if (exists & installNeeded)
						{
							_installing = true;
							int counter = 0;
							while (IsProcessRunning("NoahClient") && counter < 20)
							{
								_log.Debug("NoahClient running, pausing...");
								Thread.Sleep(500);
								counter++;
							}

							_log.Debug("#### Re-registering: " + item.Name);

							string uninstalling_string = "Un" + item.CatID;
							item.Name = UITranslator.GetString(uninstalling_string);

							SoftwareInstall si = new SoftwareInstall(item);
							si.DiskPromptEvent += new EventHandler<DiskPromptEventArgs>(si_DiskPromptEvent);
							si.CompleteEvent += new EventHandler<EventArgs>(si_CompleteEvent);
							si.ErrorEvent += new EventHandler<EventArgs>(si_ErrorEvent);
							si.SilentExceptionEvent += ThrowSilentException;
							si.Execute();

							while (_installing)
							{
								Thread.Sleep(500);
								if (bgw.CancellationPending)
								{
									break;
								}
							}

							// Here any result other than RolledBack is counted and reported as a
							// negated size, while RolledBack stops the loop.
							if (item.InstallState != InstallItem.State.RolledBack)
							{
								Installs.InstalledCount++;
								bgw.ReportProgress(-item.InstallSize);
							}
							else
								break;
						}
						else if (item.InstallState == InstallItem.State.Complete)
						{
							item.InstallState = InstallItem.State.RolledBack;
						}
					}
					_installing = false;
				}
			}

			// After install
			if (!failedInstall || interrupted)
			{
				if (ProgramArgumentMode.Is64Bit())
				{
					RegistryKey pfsreg = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Wow6432Node\Zenrovio Laboratories\PFS.NET");
					pfsreg.SetValue("InstallComplete", "true", RegistryValueKind.String);
				}
				else
				{
					RegistryKey pfsreg = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Zenrovio Laboratories\PFS.NET");
					pfsreg.SetValue("InstallComplete", "true", RegistryValueKind.String);
				}
			}



			// A modify run clears both flags so it does not wait for copy items.
			if (ProgramArgumentMode.Instance.UserIsModifyingTheInstall())
			{
				_installingZips = false;
				_installing = false;
			}
			// _everythingDone must follow the zip worker's finish so the completion gate fires
			// once, after both workers are settled.
			if (_installingZips)
			{
				_log.Info("Zip install still in progress");
				while (_installingZips)
				{
					Thread.Sleep(500);
				}
			}
			// Install sets _installing before the workers start and only an item's end clears it, so
			// a run with no items clears it here.
			_installing = false;
			_everythingDone = true;
		}

		/// <summary>
		/// True only when the DWORD Installed under the key in the given registry view is exactly
		/// 1; a missing key or value, or a non-integer, lands in the catch and yields false.
		/// </summary>
		private bool WELTELIXInstalled(RegistryView view)
		{
			string valueName = "Installed";
			bool returnValue = false;
			string subKeyPath = @"SOFTWARE\WELTELIX\GAESHUB";
			try
			{
				// 64Bit = Registry64, 32bit = Registry32
				RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view);
				if ((int)localKey.OpenSubKey(subKeyPath).GetValue(valueName) == 1)
				{
					returnValue = true;
				}
			}
			catch
			{
				returnValue = false;
			}
			return returnValue;
		}

		/// <summary>
		/// True when at least one process with that name exists.
		/// </summary>
		private bool IsProcessRunning(string processName)
		{
			bool running = false;
			if (Process.GetProcessesByName(processName).Length != 0)
			{
				running = true;
			}
			return running;
		}

		/// <summary>
		/// Answers one cancel query, then resets Cancelled, so later readers of Cancelled (cache
		/// worker, zip wait, step worker) see false after the first query.
		/// </summary>
		private void si_CancelEvent(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (Cancelled)
			{
				e.Cancel = true;
			}
			Cancelled = false;
		}

		private void si_DiskPromptEvent(object sender, DiskPromptEventArgs e)
		{
			if (DiskPromptEvent != null)
			{
				DiskPromptEvent(this, e);
			}
		}

		/// <summary>
		/// Clearing _installing releases the waiting loop; the item's own state decides whether the
		/// run failed.
		/// </summary>
		private void si_ErrorEvent(object sender, EventArgs e)
		{
			_installing = false;
		}

		/// <summary>
		/// Matches the core-files item by translated display name, so a renamed item (such as
		/// rollback's "Un" names) does not match. RolledBack or Error aborts copy items; any other
		/// end unlocks them.
		/// </summary>
		private void si_CompleteEvent(object sender, EventArgs e)
		{
			string item = ((SoftwareInstall)sender).InstallData.Name;
			InstallItem.State install_status = ((SoftwareInstall)sender).InstallData.InstallState;
			if (item.Equals(UITranslator.GetString("Installing_InspireCoreFiles"), StringComparison.InvariantCultureIgnoreCase))
			{
				if (install_status == InstallItem.State.RolledBack || install_status == InstallItem.State.Error)
				{
					_abortZips = true;
				}
				else
				{
					_LockedZips = false;
				}
			}
			_installing = false;
		}

		/// <summary>
		/// Only releases the zip worker's wait; that worker reads the item's state itself.
		/// </summary>
		private void si_ZipCompleteEvent(object sender, EventArgs e)
		{
			_installingZips = false;
		}

		/// <summary>
		/// Looks for the XML in the parent of the current directory, else passes the bare name to
		/// FileIO.GetResource. Both reads give independent trees; only the working copy is
		/// annotated.
		/// </summary>
		private void GetApplicationsAndFeatures()
		{
			FileInfo f = new FileInfo(Path.Combine(Directory.GetParent(Directory.GetCurrentDirectory()).ToString(), "Inspire.Setup.xml"));
			if (f.Exists)
			{
				_installsAndFeaturesDoc = Read(f.FullName);
				_initalinstallsAndFeaturesDoc = Read(f.FullName);
			}
			else
			{
				_installsAndFeaturesDoc = Read("Inspire.Setup.xml");
				_initalinstallsAndFeaturesDoc = Read("Inspire.Setup.xml");
			}

			if (_installsAndFeaturesDoc != null)
			{
				CheckNodes(_installsAndFeaturesDoc.Root);
			}
		}

		private XDocument Read(string filename)
		{
			using (Stream file = FileIO.GetResource(filename))
			{
				using (TextReader reader = new StreamReader(file))
				{
					return XDocument.Load(reader);
				}
			}
		}

		/// <summary>
		/// Recursively evaluates every Feature's Checks and writes InstallCandidate and Installed
		/// as "True"/"False", which GetBoolAttribute reads case-insensitively. A candidate with the
		/// media player note sets MediaPlayerNeeded, and when OSVersion is 6 or more it is made a
		/// non-candidate and a modal prompt is shown.
		/// </summary>
		private void CheckNodes(XElement node)
		{
			if (node != null)
			{
				foreach (XElement feature in node.Elements("Feature"))
				{
					bool remove = GetBoolAttribute(feature, "Remove");
					XElement checks = feature.Element("Checks");

					_log.Debug("Check " + feature.FirstAttribute);
					bool installCandidate = InstallCheck.Check(checks);
					if (installCandidate)
					{
						if (!remove)
						{
							_log.Debug(feature.FirstAttribute.Value + " is needed.");
						}
						else
						{
							_log.Debug(feature.FirstAttribute.Value + " is installed, but must be uninstalled.");
						}
					}

					string special = GetStringAttribute(feature, "SpecialNote");
					if (installCandidate && !string.IsNullOrEmpty(special)
						&& special.Equals("WinMediaPlayer", StringComparison.InvariantCultureIgnoreCase))
					{
						_log.Info("Need to abort, Windows Media Player needed on a server");
						ProgramArgumentMode.Instance.MediaPlayerNeeded = true;

						if (ProgramArgumentMode.Instance.MediaPlayerNeeded && ProgramArgumentMode.Instance.OSVersion >= 6)
						{
							installCandidate = false;
							PromptWindow pw = new PromptWindow(UITranslator.GetString("NoMediaPlayer"));
							pw.ShowDialog();
						}
					}

					PutAttribute(feature, "InstallCandidate", installCandidate.ToString());

					bool installed = InstallCheck.Installed(feature);
					PutAttribute(feature, "Installed", installed.ToString());

					CheckNodes(feature);
				}
			}
		}

		private void _backgroundWorker_Disposed(object sender, EventArgs e)
		{
			Trace.WriteLine("\t_backgroundWorker_Disposed Fired");
		}

		/// <summary>
		/// Forwards per-item sizes: positive after each installed item, negative during rollback or
		/// re-registration.
		/// </summary>
		private void _backgroundWorker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			if (InstallItemCompleteEvent != null)
			{
				InstallItemCompleteEvent(this, new InstallItemCompleteEventArgs(e.ProgressPercentage));
			}
		}

		/// <summary>
		/// A value of zero or below is taken as a copy failure: the install is cancelled before the
		/// value is forwarded.
		/// </summary>
		private void _backgroundWorkerZip_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			if (InstallItemCompleteEvent != null)
			{
				if (e.ProgressPercentage > 0)
				{
					InstallItemCompleteEvent(this, new InstallItemCompleteEventArgs(e.ProgressPercentage));
				}
				else
				{
					CancelInstall();
					InstallItemCompleteEvent(this, new InstallItemCompleteEventArgs(e.ProgressPercentage));
				}
			}
		}

		/// <summary>
		/// Fires final events only when no item is running on either worker and _everythingDone is
		/// set. Target is the instance behind the last subscribed handler, which this cast requires
		/// to be a Model.SetupModel; its Failed flag picks the ±9999999 sentinel.
		/// </summary>
		private void _backgroundWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			if (!_installing && !_installingZips && _everythingDone)
			{
				if (InstallItemCompleteEvent != null)
				{
					if (((Model.SetupModel)InstallItemCompleteEvent.Target).Failed)
						InstallItemCompleteEvent(this, new InstallItemCompleteEventArgs(-9999999));
					else
						InstallItemCompleteEvent(this, new InstallItemCompleteEventArgs(9999999));
				}
				if (InstallCompleteEvent != null)
				{
					InstallCompleteEvent(this, new EventArgs());
				}
			}
		}

		/// <summary>
		/// Returns the live list, not a copy.
		/// </summary>
		public List<int> GetCurrentItemSize
		{
			get { return _InstallSizes; }
		}

		public event EventHandler<SilentExceptionEventArgs> SilentExceptionEvent;

		/// <summary>
		/// Only forwards the event to subscribers; nothing is thrown here.
		/// </summary>
		private void ThrowSilentException(object sender, SilentExceptionEventArgs e)
		{
			_log.Info("Applications ThrowSilentException");
			if (SilentExceptionEvent != null)
			{
				SilentExceptionEvent(this, e);
			}
		}
	}
}
