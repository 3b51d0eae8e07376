/*
 * Drives the setup window as a WPF view model: it swaps the Page objects held in the Language,
 * BillBoard and Buttons slots and raises PropertyChanged with those names so bindings reload them.
 * The constructor wires the SetupModel events and then takes one path: a requirements-failed
 * screen, a silent install with the window hidden, the options screen when modifying an install,
 * or the welcome flow. Progress and completion come back from SetupModel as events. These update
 * ProgressPageViewModel and, on InstallCompleteEvent, build the finished screen, record telemetry
 * and, when silent, press Finish automatically. The disk prompt and silent-exception handlers
 * re-dispatch themselves to the window's Dispatcher before touching UI.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Media;
using Inspire.InstallProcess;
using Inspire.Setup.Model;
using Inspire.Setup.Translation;
using Inspire.Setup.ViewModel;
using log4net;
using Microsoft.Win32;
using RegistryKey = Microsoft.Win32.RegistryKey;
using Zenrovio.Translation;
namespace Inspire.Setup
{
	public class SetupViewModel : INotifyPropertyChanged
	{
		/// <summary>
		/// _language, _billBoard and _buttons back the Language, BillBoard and Buttons properties,
		/// whose setters ignore values. These fields change only inside this class, followed by a
		/// NotifyPropertyChanged call with the matching property name.
		/// </summary>
		private Page _language;

		private Page _billBoard;

		private Page _buttons;

		private bool _agreedToLicense;

		private bool _promptToInstallLatestVersionOfPatientBase;

		/// <summary>
		/// Backs InstallStarted, which InstallSoftware sets to true.
		/// </summary>
		private bool installStarted;

		public event PropertyChangedEventHandler PropertyChanged;

		private void NotifyPropertyChanged(string info)
		{
			if (this.PropertyChanged != null)
			{
				this.PropertyChanged(this, new PropertyChangedEventArgs(info));
			}
		}

		private ProgressPage ProgressPage { get; set; }

		private ProgressPageViewModel ProgressPageViewModel { get; set; }

		private TasksPage TasksPage { get; set; }

		private TaskPageViewModel TaskPageViewModel { get; set; }

		private ItemInstallationsPage ItemInstallationsPage { get; set; }

		private ItemInstallationPageModel ItemInstallationPageModel { get; set; }

		private ILog _log = LogManager.GetLogger(typeof(App));

		private Window _window { get; set; }

		private SetupModel SetupModel { get; set; }

		public Manufacturer Manufacturer { get; private set; }

		/// <summary>
		/// Handlers are attached before any mode branch runs, because the silent branch calls
		/// InstallSoftware, and so SetupModel.Install, from inside this constructor. When
		/// requirements fail it returns early and builds none of the welcome pages.
		/// </summary>
		public SetupViewModel(Window mainWnd)
		{
			this._window = mainWnd;
			this.SetupModel = new SetupModel(this);
			this.SetupModel.DiskPromptEvent += SetupModel_DiskPromptEvent;
			this.SetupModel.InstallItemCompleteEvent += SetupModel_InstallItemCompleteEvent;
			this.SetupModel.InstallCompleteEvent += SetupModel_InstallCompleteEvent;
			this.SetupModel.InstallStepEvent += SetupModel_InstallStepEvent;
			this.SetupModel.InstallErrorMsgEvent += SetupModel_InstallErrorMsgEvent;
			this.SetupModel.SilentExceptionEvent += ThrowSilentException;
			this.ProgressPageViewModel = new ProgressPageViewModel(this.SetupModel);
			this.TaskPageViewModel = new TaskPageViewModel();
			// The item page model is given the model's Installs collection, the same one whose
			// InstalledCount drives scrolling below.
			this.ItemInstallationPageModel = new ItemInstallationPageModel(this.SetupModel.Installs);
			ManufacturersData manufacturersData = new ManufacturersData();
			this.Manufacturer = manufacturersData.Manufacturers.First();
			if (!ProgramInstallRequirements.Met())
			{
				this.InstallRequirementsNotMet();
				return;
			}
			// Silent mode installs straight from the constructor; the window stays visible only
			// when logging is on.
			if (ProgramArgumentMode.Instance.IsSilent)
			{
				this.HideWindow();
				this.InstallSoftware();
			}
			else if (ProgramArgumentMode.Instance.UserIsModifyingTheInstall())
			{
				this.InstallationSetup();
			}
			else
			{
				if (ProgramInstallRequirements.OSWarningNeeded())
				{
					MessageBox.Show(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireInstallerStringKeys.InvalidOSInstallWarning), Array.Empty<object>()), string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringEnums.InspireInstallerStringKeys.InstallHeading), Array.Empty<object>()));
				}
				// Runs before Welcome so that _promptToInstallLatestVersionOfPatientBase is
				// settled before either prompt method reads it.
				this.CheckIfLatestPatientBaseInstallIsNeeded();
				this.Welcome();
			}
		}

		public void AddManufacturerLogoToApplicationResources()
		{
			string logoResourceKey = "toolbarLogo";
			// The resource key becomes "toolbarLogoPrinovanGroup" for that slide set and
			// "toolbarLogo" otherwise.
			if (this.Manufacturer.Slides == "Prinovan Group")
			{
				logoResourceKey += "PrinovanGroup";
			}
			// The brush is cloned, so the added entry is a separate instance from the shared
			// resource. ResourceDictionary.Add throws if manufacturerLogoBrush is already present,
			// so this can succeed only once per application.
			Brush brush = ((Brush)Application.Current.Resources[logoResourceKey]).Clone();
			Application.Current.Resources.Add("manufacturerLogoBrush", brush);
		}

		/// <summary>
		/// Each step event advances the bar through FakeStep, which receives no size.
		/// </summary>
		private void SetupModel_InstallStepEvent(object sender, EventArgs e)
		{
			this.ProgressPageViewModel.FakeStep();
		}

		private void HideWindow()
		{
			if (!ProgramArgumentMode.Instance.IsLogging)
			{
				this._window.Hide();
			}
		}

		/// <summary>
		/// A call from another thread is re-sent to the UI thread with a synchronous Invoke, so the
		/// calling thread waits until the prompts are closed.
		/// </summary>
		private void SetupModel_DiskPromptEvent(object sender, DiskPromptEventArgs e)
		{
			if (!this._window.Dispatcher.CheckAccess())
			{
				this._window.Dispatcher.Invoke(new EventHandler<DiskPromptEventArgs>(this.SetupModel_DiskPromptEvent), new object[] { sender, e });
			}
			else if (e.Disk > 0)
			{
				// A positive disk number repeats the prompt until e.Exec exists; for example, Disk
				// 2 keeps showing the DiskPrompt text formatted with 2 until the file appears.
				FileInfo fileInfo = new FileInfo(e.Exec);
				while (!fileInfo.Exists)
				{
					new PromptWindow(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString("DiskPrompt"), e.Disk))
					{
						Owner = this._window
					}.ShowDialog();
					// FileInfo caches its state, so without Refresh, Exists would never change and
					// the loop would not end.
					fileInfo.Refresh();
				}
			}
			else
			{
				// Disk 0 or below shows an OK/Cancel repair prompt; its answer is not read here.
				PromptWindow promptWindow = new PromptWindow(UITranslator.GetString("RepairInstallPrompt"));
				promptWindow.SetOKCancel();
				promptWindow.Owner = this._window;
				promptWindow.ShowDialog();
			}
		}

		/// <summary>
		/// Shows the warning only when CheckIfLatestPatientBaseInstallIsNeeded set the flag;
		/// otherwise it does nothing.
		/// </summary>
		internal void OldPatientBaseWarningPrompt()
		{
			if (this._promptToInstallLatestVersionOfPatientBase)
			{
				this._log.Debug("Prompted about classic PatientBase Installation");
				new PromptWindow(string.Format(CultureInfo.CurrentCulture, UITranslator.GetString("PatientBase_Warning_Header"), Array.Empty<object>()), string.Format(CultureInfo.CurrentCulture, UITranslator.GetString("PatientBase_Warning_Message"), CATSupport.NewLine))
				{
					Owner = this._window
				}.ShowDialog();
			}
		}

		/// <summary>
		/// Called from Finish; when the flag is set it asks whether to open the update website and
		/// opens it through the shell. A launch failure is logged, not rethrown.
		/// </summary>
		internal void PatientBaseEndInstallAlert()
		{
			if (this._promptToInstallLatestVersionOfPatientBase)
			{
				this._log.Debug("Prompt for Updateing PatientBase via website");
				PromptWindow promptWindow = new PromptWindow(string.Format(CultureInfo.CurrentCulture, UITranslator.GetString("PatientBase_Install_Header"), Array.Empty<object>()), string.Format(CultureInfo.CurrentCulture, UITranslator.GetString("PatientBase_Install_Message"), Array.Empty<object>()));
				promptWindow.SetYesNoMessageButton(string.Format(CultureInfo.CurrentCulture, UITranslator.GetString("PatientBase_Install_Button"), Array.Empty<object>()), string.Format(CultureInfo.CurrentCulture, UITranslator.GetString("PatientBase_Install_Cancel_Button"), Array.Empty<object>()));
				promptWindow.Owner = this._window;
				promptWindow.ShowDialog();
				if (promptWindow.getAnswer())
				{
					this._log.Debug("Selected to go to website - Oepning up website");
					try
					{
						new Process
						{
							StartInfo = { UseShellExecute = true, FileName = "https://records-update.example/" }
						}.Start();
						return;
					}
					catch (Exception ex)
					{
						this._log.Error("Failed to launch PatientBase website");
						this._log.Error(ex.Message);
						return;
					}
				}
				this._log.Debug("Selected to update Patientbase at a later time");
			}
		}

		/// <summary>
		/// The flag is cleared first, so a missing key, a missing or unparseable VersionDB, or any
		/// exception leaves no prompt. A non-string value throws at the cast and is caught. On
		/// 64-bit the Wow6432Node path is read. Example: VersionDB "26.4" parses below 27.0 and
		/// sets the flag, while "27.0" or "abc" do not.
		/// </summary>
		private void CheckIfLatestPatientBaseInstallIsNeeded()
		{
			this._log.Info("Checking to see if we need to prompt them to install the latest version of PatientBase.");
			this._promptToInstallLatestVersionOfPatientBase = false;
			try
			{
				if (!ProgramArgumentMode.Instance.UserIsModifyingTheInstall())
				{
					RegistryKey registryKey;
					if (ProgramArgumentMode.Is64Bit())
					{
						registryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\Zenrovio\\PatientBase");
					}
					else
					{
						registryKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Zenrovio\\PatientBase");
					}
					string[] valueNames = registryKey?.GetValueNames();
					if (valueNames != null && valueNames.Contains("VersionDB"))
					{
						string versionDB = (string)registryKey.GetValue("VersionDB");
						this._log.Info("We found the VersionDB registy value under the PatientBase registry key. VersionDB: " + versionDB);
						Version version;
						if (Version.TryParse(versionDB, out version) && version < new Version(27, 0))
						{
							this._log.Info("The version of PatientBase is less than 27.0. We have an old version of PatientBase.");
							this._promptToInstallLatestVersionOfPatientBase = true;
						}
					}
				}
			}
			catch (Exception ex)
			{
				this._log.Error("Failed to determine if we need to prompt them to install the latest version of PatientBase.", ex);
			}
		}

		private void SetupModel_InstallCompleteEvent(object sender, EventArgs e)
		{
			this.InstallComplete();
		}

		/// <summary>
		/// Both values are read through from SetupModel, so one event refreshes them together.
		/// </summary>
		private void SetupModel_InstallErrorMsgEvent(object sender, EventArgs e)
		{
			this.NotifyPropertyChanged("InstallErrorMessage");
			this.NotifyPropertyChanged("InstallEnabled");
		}

		/// <summary>
		/// An item with progress advances the bar by its InstallSize and scrolls the item list
		/// whenever InstalledCount is a multiple of 8, e.g. at 8, 16 or 24. An item without
		/// progress instead resets the feature weights with its size.
		/// </summary>
		private void SetupModel_InstallItemCompleteEvent(object sender, InstallItemCompleteEventArgs e)
		{
			if (e.ShowProgress)
			{
				this.ProgressPageViewModel.Step(e.InstallSize);
				if (this.ItemInstallationsPage != null && ((SetupModel)sender).Installs.InstalledCount % 8 == 0)
				{
					this.ItemInstallationsPage.ScrollInstallItems();
					return;
				}
			}
			else
			{
				this.ProgressPageViewModel.ResetFeatureWeights(e.InstallSize);
			}
		}

		/// <summary>
		/// LicenseText is recomputed from TranslationManager.Locale on each read, so a notification
		/// is enough for bindings to fetch the new text.
		/// </summary>
		public void LanguagePage_languageChanged(object sender, EventArgs e)
		{
			this.NotifyPropertyChanged("LicenseText");
		}

		/// <summary>
		/// Once the install page exists, the cancel is forwarded to SetupModel and the method
		/// returns false. Before that, it returns true and nothing is cancelled.
		/// </summary>
		public bool CancelInstall()
		{
			if (this.ItemInstallationsPage != null)
			{
				this.SetupModel.CancelInstall();
				return false;
			}
			return true;
		}

		/// <summary>
		/// The alert runs first because its dialog is owned by the window that is closed next.
		/// </summary>
		public void Finish()
		{
			this.PatientBaseEndInstallAlert();
			this._window.Close();
		}

		/// <summary>
		/// Builds the first screen. Its language page's locale is copied into SetupModel.Local, and
		/// it adds the license page, a cancel button and the progress page before ActivateWelcome.
		/// </summary>
		private void Welcome()
		{
			this.TasksPage = null;
			this.TasksPage = new TasksPage(this.TaskPageViewModel, this, ProgramArgumentMode.Instance.UserIsModifyingTheInstall());
			this._language = null;
			CultureInfo currentCulture = CultureInfo.CurrentCulture;
			this._language = new LanguagePage(currentCulture.Name);
			this.SetupModel.Local = ((LanguagePage)this._language).GetLocal();
			((LanguagePage)this._language).SelectedLanguageChanged += this.LanguagePage_languageChanged;
			this._billBoard = null;
			this._billBoard = new LicensePage(this);
			this._buttons = null;
			this._buttons = new CancelButtonPage();
			this.ProgressPage = null;
			this.ProgressPage = new ProgressPage(this.ProgressPageViewModel);
			this.TaskPageViewModel.ActivateWelcome();
		}

		/// <summary>
		/// When not modifying, the language slot is an empty page and Local is left unchanged.
		/// CheckInstallLocation runs after OptionsPage is built and before ActivateSetup.
		/// </summary>
		public void InstallationSetup()
		{
			this._language = null;
			if (!ProgramArgumentMode.Instance.UserIsModifyingTheInstall())
			{
				this._language = new EmptyPage();
			}
			else
			{
				CultureInfo currentCulture = CultureInfo.CurrentCulture;
				this._language = new LanguagePage(currentCulture.Name);
				this.SetupModel.Local = ((LanguagePage)this._language).GetLocal();
			}
			this.TasksPage = null;
			this.TasksPage = new TasksPage(this.TaskPageViewModel, this, ProgramArgumentMode.Instance.UserIsModifyingTheInstall());
			this._billBoard = null;
			this._billBoard = new OptionsPage(this.SetupModel.FeatureViewModel, this);
			this._buttons = null;
			this._buttons = new CancelButtonPage();
			this.SetupModel.CheckInstallLocation();
			this.TaskPageViewModel.ActivateSetup();
			this.NotifyPropertyChanged("Language");
			this.NotifyPropertyChanged("BillBoard");
			this.NotifyPropertyChanged("Buttons");
		}

		/// <summary>
		/// Has an effect only while the billboard is the options page.
		/// </summary>
		public void ToggleShowRequirements()
		{
			if (this.BillBoard is OptionsPage)
			{
				(this.BillBoard as OptionsPage).ShowRequirements = !(this.BillBoard as OptionsPage).ShowRequirements;
			}
		}

		/// <summary>
		/// InstallActive and InstallStarted are set and every page is swapped and announced before
		/// SetupModel.Install is called last, so the install screen is bound before the model
		/// starts.
		/// </summary>
		public void InstallSoftware()
		{
			ProgramArgumentMode.Instance.InstallActive = true;
			this.InstallStarted = true;
			this._language = null;
			this._language = new EmptyPage();
			this.ItemInstallationsPage = null;
			this.ItemInstallationsPage = new ItemInstallationsPage(this.ItemInstallationPageModel);
			int lcid = CultureInfo.CurrentCulture.LCID;
			this._billBoard = null;
			// The culture identifiers listed here select the limited advertisement page; every
			// other culture gets the full one.
			if (lcid == 16393 || lcid == 1081 || lcid == 1041 || lcid == 1042 || lcid == 2052 || lcid == 3076 || lcid == 4100 || lcid == 5124 || lcid == 1028)
			{
				this._billBoard = new AdvertisementLimitedPage(this.Manufacturer.Slides, this.Manufacturer.TargetAudience);
			}
			else
			{
				this._billBoard = new AdvertisementPage(this.Manufacturer.Slides, this.Manufacturer.TargetAudience);
			}
			this._buttons = null;
			this._buttons = new CancelButtonPage();
			this.TaskPageViewModel.ActivateInstall();
			this.ProgressPageViewModel.StepPage();
			this.NotifyPropertyChanged("Language");
			this.NotifyPropertyChanged("InstallationProgress");
			this.NotifyPropertyChanged("BillBoard");
			this.NotifyPropertyChanged("Buttons");
			this.SetupModel.Install();
		}

		/// <summary>
		/// Failure and cancellation both end on FinishedFailedPage, but only a failure passes
		/// failed=true to FinishButtonPage and skips the trust file. A cancelled run calls
		/// StepPage, then StepPageFailed, and still writes the file.
		/// </summary>
		public void InstallComplete()
		{
			ProgramArgumentMode.Instance.InstallActive = false;
			ProgramArgumentMode.Instance.ExitCode = 0;
			this._language = null;
			this._language = new EmptyPage();
			this._billBoard = null;
			bool failed = this.SetupModel.Failed;
			if (failed)
			{
				this.ProgressPageViewModel.StepPageFailed();
				this._billBoard = new FinishedFailedPage();
			}
			else
			{
				this.ProgressPageViewModel.StepPage();
				if (this.SetupModel.Cancelled)
				{
					this.ProgressPageViewModel.StepPageFailed();
					this._billBoard = new FinishedFailedPage();
				}
				else
				{
					this._billBoard = new FinishedSuccessPage();
				}
				this.WriteFlashSecurityFile();
			}
			this._buttons = null;
			this._buttons = new FinishButtonPage(this, failed);
			TimeSpan now = DateTime.Now.TimeOfDay;
			this._log.Info(now.ToString() + " Finishing Up install");
			// Duration is the difference of two times of day; for example, a start at 10:15:00 and
			// a finish at 10:42:30 give 00:27:30.
			TimeSpan installDuration = now.Subtract(ProgramArgumentMode.Instance.StartTime);
			this._log.Info("Install took: " + installDuration.ToString());
			// All telemetry values are strings, e.g. "True" for success. The failure reason is
			// added only when Failed is set.
			Dictionary<string, string> installProperties = new Dictionary<string, string>();
			installProperties.Add("Install Successful", (!this.SetupModel.Failed).ToString());
			if (this.SetupModel.Failed)
			{
				installProperties.Add("Install Failed Reason", ProgramArgumentMode.Instance.FailedInstaller);
			}
			installProperties.Add("Install Duration", installDuration.ToString());
			installProperties.Add("Install Cached", ProgramArgumentMode.Instance.NeedsCaching.ToString());
			ProgramArgumentMode.Instance.Track(installProperties);
			new RegistryEntries().WriteKey("InstallTime", installDuration.ToString());
			// In silent mode the Finish button on the new button page is pressed through its UI
			// Automation invoke pattern, so the same click handling runs without a user.
			if (ProgramArgumentMode.Instance.IsSilent)
			{
				(UIElementAutomationPeer.CreatePeerForElement(this._buttons.FindName("Finish") as UIElement).GetPattern(PatternInterface.Invoke) as IInvokeProvider).Invoke();
			}
			this.NotifyPropertyChanged("Language");
			this.NotifyPropertyChanged("BillBoard");
			this.NotifyPropertyChanged("Buttons");
		}

		/// <summary>
		/// If the trust config file is missing, it creates the file, and its directory if needed,
		/// writing a "#" line and then the install location. An existing file is left untouched,
		/// and any exception is only logged.
		/// </summary>
		private void WriteFlashSecurityFile()
		{
			try
			{
				string trustFilePath = Path.Combine(new string[]
				{
					Environment.GetFolderPath(Environment.SpecialFolder.System),
					"Macromed",
					"Flash",
					"FlashPlayerTrust",
					"inspirehelp.cfg"
				});
				this._log.Debug("Working with file: " + trustFilePath);
				FileInfo fileInfo = new FileInfo(trustFilePath);
				if (fileInfo.Exists)
				{
					this._log.Debug("File exists - Not changing.");
				}
				else
				{
					DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(new string[]
					{
						Environment.GetFolderPath(Environment.SpecialFolder.System),
						"Macromed",
						"Flash",
						"FlashPlayerTrust"
					}));
					if (!directoryInfo.Exists)
					{
						directoryInfo.Create();
					}
					this._log.Debug("File Does not exist!");
					StreamWriter streamWriter = fileInfo.CreateText();
					this._log.Debug("File opened");
					streamWriter.WriteLine("#");
					streamWriter.WriteLine(this.SetupModel.InstallLocation);
					this._log.Debug("File written to");
					streamWriter.Close();
					this._log.Debug("File Closed");
				}
			}
			catch (Exception ex)
			{
				this._log.Error(ex.Message);
			}
		}

		/// <summary>
		/// Shows the requirements-failed page and a finish button passed failed=false; the Language
		/// slot is left unset.
		/// </summary>
		private void InstallRequirementsNotMet()
		{
			this._billBoard = null;
			this._billBoard = new RequirementsFailedPage();
			this._buttons = null;
			this._buttons = new FinishButtonPage(this, false);
			this.NotifyPropertyChanged("BillBoard");
			this.NotifyPropertyChanged("Buttons");
		}

		/// <summary>
		/// Setting the value also returns focus to the license page when that page is showing.
		/// </summary>
		public bool AgreedToLicense
		{
			get
			{
				return this._agreedToLicense;
			}
			set
			{
				this._agreedToLicense = value;
				this.NotifyPropertyChanged("AgreedToLicense");
				if (this.BillBoard is LicensePage)
				{
					(this.BillBoard as LicensePage).SetFocus();
				}
			}
		}

		/// <summary>
		/// Resolved on every read from TranslationManager.Locale. One manufacturer name selects a
		/// separate EULA resource, and all others use "EULA".
		/// </summary>
		public string LicenseText
		{
			get
			{
				CultureInfo provider = new CultureInfo(TranslationManager.Locale);
				if (this.Manufacturer.Name.Equals("SyleVo"))
				{
					return Inspire.Setup.Properties.Resources.ResourceManager.GetString("EULA_SyleVo", provider);
				}
				return Inspire.Setup.Properties.Resources.ResourceManager.GetString("EULA", provider);
			}
		}

		/// <summary>
		/// The manufacturer name picks the string key, and the current year is the only format
		/// argument.
		/// </summary>
		public string CopyrightText
		{
			get
			{
				InspireStringEnums.InspireInstallerStringKeys key;
				if (this.Manufacturer.Name.Equals("Pelvitix"))
				{
					key = InspireStringEnums.InspireInstallerStringKeys.Pelvitix;
				}
				else if (this.Manufacturer.Name.Equals("SyleVo"))
				{
					key = InspireStringEnums.InspireInstallerStringKeys.Sylevo;
				}
				else
				{
					key = InspireStringEnums.InspireInstallerStringKeys.Zenrovio;
				}
				int year = DateTime.Now.Year;
				return string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(key), year);
			}
		}

		public string Title
		{
			get
			{
				InspireStringEnums.InspireInstallerStringKeys key;
				if (this.Manufacturer.Name.Equals("Pelvitix"))
				{
					key = InspireStringEnums.InspireInstallerStringKeys.PelvitixTitleBar;
				}
				else if (this.Manufacturer.Name.Equals("SyleVo"))
				{
					key = InspireStringEnums.InspireInstallerStringKeys.SyleVoTitleBar;
				}
				else
				{
					key = InspireStringEnums.InspireInstallerStringKeys.ZenrovioTitleBar;
				}
				int year = DateTime.Now.Year;
				return string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(key), ProgramArgumentMode.Instance.MarketVersion.ToString(), year);
			}
		}

		/// <summary>
		/// Read through from SetupModel and re-announced when InstallErrorMsgEvent fires.
		/// </summary>
		public bool InstallEnabled
		{
			get
			{
				return this.SetupModel.InstallEnabled;
			}
		}

		public string InstallErrorMessage
		{
			get
			{
				return this.SetupModel.InstallErrorMessage;
			}
		}

		public bool InstallStarted
		{
			get
			{
				return this.installStarted;
			}
			set
			{
				this.installStarted = value;
				this.NotifyPropertyChanged("InstallStarted");
			}
		}

		/// <summary>
		/// This and the other Page properties below have empty setters, so a binding that writes to
		/// them changes nothing.
		/// </summary>
		public Page TaskProgress
		{
			get
			{
				return this.TasksPage;
			}
			set
			{
			}
		}

		public Page InstallationProgress
		{
			get
			{
				return this.ItemInstallationsPage;
			}
			set
			{
			}
		}

		public Page Language
		{
			get
			{
				return this._language;
			}
			set
			{
			}
		}

		public Page BillBoard
		{
			get
			{
				return this._billBoard;
			}
			set
			{
			}
		}

		public Page Buttons
		{
			get
			{
				return this._buttons;
			}
			set
			{
			}
		}

		public Page OverallPercentComplete
		{
			get
			{
				return this.ProgressPage;
			}
			set
			{
			}
		}

		internal int ReportingErrorCode()
		{
			return this.SetupModel.ReportingErrorCode;
		}

		/// <summary>
		/// On another thread the call is re-dispatched to the UI thread with this view model as
		/// sender. There a SilentException carrying e.ErrorCode is thrown.
		/// </summary>
		private void ThrowSilentException(object sender, SilentExceptionEventArgs e)
		{
			LogManager.GetLogger(typeof(SetupViewModel)).Info("SetupViewModel ThrowSilentException");
			if (!this._window.Dispatcher.CheckAccess())
			{
				this._window.Dispatcher.Invoke(new EventHandler<SilentExceptionEventArgs>(this.ThrowSilentException), new object[] { this, e });
				return;
			}
			throw new SilentException("Silent Exception", e.ErrorCode);
		}
	}
}
