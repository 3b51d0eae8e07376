/*
 * Desktop entry point for the standalone host. Main starts a splash process, picks the brand
 * module from the command line and hands off to Run. Run builds the UI through the bootstrapper,
 * adds a developer menu and schedules any saved startup action before running the application. The
 * menu's handlers switch render mode, translation context, skin and the pediatric birth date, and
 * open test windows. The chosen startup action is kept as the first line of a file under local
 * application data: the On Startup checkboxes write or delete it, and SetStartupAction matches it
 * against the _startupActions table on the next launch, so that table must be filled (through
 * CreateMenuItem) before SetStartupAction runs.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Interop;

using Zenrovio.Framework.Logging;

using Zenrovio.Hia.Audiology;

using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

using Zenrovio.Inspire.Main;

using Zenrovio.Inspire.Host.Common;

using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using Zenrovio.Inspire.Host.Common.TelririaRemoteProgrammer;

using Zenrovio.Inspire.OfficeSystem;

using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Inspire.OfficeSystem.Standalone;

using Zenrovio.Inspire.OfficeSystem.StandAlone;

using Zenrovio.Shared.Controls.WPF;

using Zenrovio.Translation;

using System.Windows.Controls;
using MessageBox = System.Windows.MessageBox;
using Microsoft.Win32;
using System.Runtime;
using Zenrovio.Inspire.Framework.MVC.ModelHelpers;



namespace Zenrovio.Inspire.Host.Standalone
{
    public class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // Runs before anything else, including the splash and module lookup, so launch timing
            // covers the whole startup.
            BenchmarkController.OnLaunch();

            // Default brand, kept when no argument names an enum member or when anything in the
            // try block throws.
            ModuleIDEnum manufacturerToLaunchAs = ModuleIDEnum.ZenrovioFitting;
            try
            {
                // CodeBase is a URI, so it goes through Uri.LocalPath to become a file path before
                // the folder is taken from it.
                string codebase = Assembly.GetExecutingAssembly().CodeBase;
                Uri uri = new Uri(codebase);
                string path = uri.LocalPath;
                string currentFolder = Path.GetDirectoryName(path);
                // The configured module name is passed to the splash process as its argument; a
                // missing setting still starts the splash, just with no argument.
                string manufactureName = ConfigurationManager.AppSettings["ModuleToLaunchAs"];
                if (!string.IsNullOrEmpty(currentFolder))
                {
                    string exePath = Path.Combine(currentFolder, "splash.exe");
                    Process.Start(exePath, manufactureName);
                }

                // Each member of ModuleIDEnum is compared by its name, so an argument such as
                // "zenroviofitting" selects ZenrovioFitting and the loop stops at the first match.
                foreach (ModuleIDEnum moduleID in Enum.GetValues(typeof(ModuleIDEnum)))
                {
                    // The check only guards args.Length > 0, so a single argument makes args[1]
                    // throw; the surrounding catch swallows that and the launch falls back to
                    // ZENROVIO. The brand must be the second argument, the first being the initial
                    // action.
                    if (args != null && args.Length > 0 && moduleID.ToString().Equals(args[1], StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Enum.Parse ignores case here as the match above does, so a differently
                        // cased argument picks the same member.
                        manufacturerToLaunchAs = (ModuleIDEnum)Enum.Parse(typeof(ModuleIDEnum), args[1], true);
                        break;
                    }
                }
            }
            catch
            {
                // Sometimes for a UI optimzation designers want to launch this exe as a specific manufacturer.
            }
            // The first argument is the initial action, which Run also uses to pick the starting
            // folder; with no arguments it stays empty.
            string action = String.Empty;
            if (args.Length != 0)
            {
                action = args[0];
            }

            IEnumerable<KeyValuePair<string, string>> commandLineArguments = args.ParseCommandLineArguments();

            // The singleton bootstrapper is shared, so the UI, the startup action and the
            // application loop all act on the same instance.
            new Program().Run(InspireBootstrapper.Instance, action, commandLineArguments, manufacturerToLaunchAs);
        }

        /// <summary>
        /// Kept as fields because later handlers read or set these items after the menu is built.
        /// </summary>
        private MenuItem hwAcceleration;
        private MenuItem useEnglishStrings;
        /// <summary>
        /// Translation settings captured in Run before the menu exists; unchecking Use English
        /// Strings restores them.
        /// </summary>
        private string _targetAudience;
        private string _locale;
        private MenuItem onStartup;

        /// <summary>
        /// The startup-action file sits in a folder under the user's local application data, so
        /// each Windows user has their own saved choice.
        /// </summary>
        private static readonly string _usersPath
            = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        private static readonly string _inspireOSPath =
            Path.Combine(_usersPath, @"Zenrovio Laboratories\InspireOS");
        private static readonly string _filename =
            Path.Combine(_inspireOSPath, "StandaloneStartupActions.inspire");

        /// <summary>
        /// Doubles as the menu header and the saved text for "no startup action"; it contains none
        /// of the names in _startupActions, so SetStartupAction schedules nothing for it.
        /// </summary>
        private const string _runInspireNormally = "Run Inspire normally";

        /// <summary>
        /// Pairs a display name with a fitting screen. The name is used in the menu header, in the
        /// automation id and as the substring that SetStartupAction looks for.
        /// </summary>
        private List<Tuple<string, FittingViewType>> _startupActions;

        /// <summary>
        /// Order matters here: the UI must exist before the menu is added to InspireController's
        /// view, and the startup action must be set before RunApplication starts the loop.
        /// </summary>
        private void Run(InspireBootstrapper bootstrapper,
                         string initialAction,
                         IEnumerable<KeyValuePair<string, string>> commandLineArguments,
                         ModuleIDEnum manufacturerToLaunchAs)
        {
            IntPtr hWnd = IntPtr.Zero;
            try
            {
                // Fallback starting folder; when an initial action path is given, its directory is
                // used instead.
                string initialFolder = "C:\\InspireTestData";
                if (!string.IsNullOrEmpty(initialAction))
                {
                    initialFolder = Path.GetDirectoryName(initialAction);
                }

                // The observer is set before the UI is created, because CreateUI is given a
                // factory returning this same SARoot instance.
                SARoot.Instance.UIObserver = new StandaloneOfficeSystemObserver();
                ManufacturerInfos manufacturerInfoRepository = ManufacturerInfos.Instance;

                IManufacturerInfo manufacturerInfo = manufacturerInfoRepository.GetByModuleID((int)manufacturerToLaunchAs);
                // A ModuleID of int.MinValue is how the repository reports an unknown brand, so
                // the launch falls back to ZENROVIO rather than failing.
                if (manufacturerInfo.ModuleID == int.MinValue)
                {
                    manufacturerInfo = manufacturerInfoRepository.GetByModuleID((int)ModuleIDEnum.ZenrovioFitting);
                }
                var ZenvaTecProgrammerHelper = new ZenvaTecProgrammerStartingHelper(bootstrapper, manufacturerInfo.Manufacturer, commandLineArguments);

                hWnd = bootstrapper.CreateUI(false, () => SARoot.Instance, initialFolder, initialAction);

                if (hWnd == IntPtr.Zero) // CreateUI failed
                {
                    return ;
                }
            }
            catch (Exception e)
            {
                // Walks the chain of inner exceptions from outermost to innermost, showing one
                // message box per level with the message as its caption and the stack trace as its
                // text.
                for (Exception inner = e; inner != null; inner = inner.InnerException)
                {
                    MessageBox.Show(inner.StackTrace, inner.Message);
                }
            }

            // Read before the menu is built, so these are the values in force before Use English
            // Strings is ever checked.
            _targetAudience = TranslationManager.TargetAudience;
            _locale = TranslationManager.Locale;
            InspireController.Instance.View.AddMenuItem(this.CreateMenuItem());
            this.SetStartupAction(bootstrapper);

            bootstrapper.RunApplication();
            

        }
        /// <summary>
        /// Builds the Standalone Host menu. Each item gets an AutomationId under the
        /// MenuItem_StandaloneHost prefix, and for the generated items spaces are removed from the
        /// label, for example "Fine Tuning" gives ...NavigateToFineTuning.
        /// </summary>
        private MenuItem CreateMenuItem()
        {
            MenuItem saHostItem = this.CreateMenuItem("Standalone Host");
            saHostItem.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "MenuItem_StandaloneHost");
            // Opening the submenu syncs the hardware-acceleration checkbox with the window's
            // actual render mode.
            saHostItem.SubmenuOpened += new RoutedEventHandler(this.saHostItem_SubmenuOpened);

            MenuItem writeToLogItem = this.CreateMenuItem("Write X's to log");
            writeToLogItem.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "MenuItem_StandaloneHost_WriteToLog");
            writeToLogItem.Click += new RoutedEventHandler(this.writeToLog_Click);
            saHostItem.Items.Add(writeToLogItem);

            MenuItem editAudiogramItem = this.CreateMenuItem("Edit Audiogram");
            editAudiogramItem.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "MenuItem_StandaloneHost_EditAudiogram");
            editAudiogramItem.Click += new RoutedEventHandler(this.editAudiogramItem_Click);
            saHostItem.Items.Add(editAudiogramItem);

            MenuItem automaticItem = this.CreateMenuItem("Automated Processes");
            automaticItem.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "MenuItem_StandaloneHost_AutomatedProcesses");
            automaticItem.Click += new RoutedEventHandler(this.automaticItem_Click);
            saHostItem.Items.Add(automaticItem);

            MenuItem internetFittingItem = this.CreateMenuItem("Remote Fitting");
            internetFittingItem.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "MenuItem_StandaloneHost_RemoteFitting");
            internetFittingItem.Click += new RoutedEventHandler(this.internetFittingItem_Click);
            saHostItem.Items.Add(internetFittingItem);

            MenuItem controlRealTimeData = this.CreateMenuItem("Control Real Time Data");
            controlRealTimeData.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "MenuItem_StandaloneHost_ControlRealTimeData");
            controlRealTimeData.Click += new RoutedEventHandler(this.controlRealTimeData_Click);
            saHostItem.Items.Add(controlRealTimeData);

            MenuItem controlAdvancedRealEarData = this.CreateMenuItem("Control ARE Data");
            controlAdvancedRealEarData.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "MenuItem_StandaloneHost_ControlAdvancedRealEarData");
            controlAdvancedRealEarData.Click += new RoutedEventHandler(this.controlAdvancedRealEarData_Click);
            saHostItem.Items.Add(controlAdvancedRealEarData);

            this.hwAcceleration = this.CreateMenuItem("Enable Hardware Acceleration");
            this.hwAcceleration.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "MenuItem_StandaloneHost_EnableHardwareAcceleration");
            this.hwAcceleration.IsCheckable = true;
            // Checked and Unchecked share one handler, which reads IsChecked to choose the render
            // mode.
            this.hwAcceleration.Checked += new RoutedEventHandler(this.hwAcceleration_CheckedChanged);
            this.hwAcceleration.Unchecked += new RoutedEventHandler(this.hwAcceleration_CheckedChanged);
            saHostItem.Items.Add(this.hwAcceleration);

            this.useEnglishStrings = this.CreateMenuItem("Use English Strings");
            this.useEnglishStrings.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "MenuItem_StandaloneHost_UseEnglishStrings");
            this.useEnglishStrings.IsCheckable = true;
            this.useEnglishStrings.Checked += new RoutedEventHandler(this.useEnglishStrings_Checked);
            this.useEnglishStrings.Unchecked += new RoutedEventHandler(this.useEnglishStrings_Unchecked);
            saHostItem.Items.Add(this.useEnglishStrings);

            MenuItem loadInstrumentXmlItem = this.CreateMenuItem("Load Instrument XML");
            loadInstrumentXmlItem.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "MenuItem_StandaloneHost_LoadInstrumentXML");
            loadInstrumentXmlItem.Click += new RoutedEventHandler(this.loadInstrumentXml_Click);
            saHostItem.Items.Add(loadInstrumentXmlItem);

            // Must run before the On Startup loop below, which iterates _startupActions; this is
            // also what fills the table before Run calls SetStartupAction.
            this.ConfigureStartupActions();

            this.onStartup = this.CreateMenuItem("On Startup");
            this.onStartup.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "MenuItem_StandaloneHost_OnStartup");
            string actionthing = _runInspireNormally;
            MenuItem runItem = this.CreateMenuItem(actionthing);
            runItem.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "MenuItem_StandaloneHost_OnStartup_RunInspireNormally");
            // The handlers are attached before IsChecked is set, so the item that matches the
            // saved file raises Checked straight away and rewrites the file with the same text.
            // With no file present, "Run Inspire normally" is checked and the file gets created.
            runItem.Checked += new RoutedEventHandler(this.startupAction_Checked);
            runItem.Unchecked += new RoutedEventHandler(this.startupAction_Unchecked);
            runItem.IsCheckable = true;
            runItem.IsChecked = this.IsActionChecked(actionthing);
            this.onStartup.Items.Add(runItem);
            foreach (Tuple<string, FittingViewType> tup in _startupActions)
            {
                // This header string is exactly what gets saved and later matched, so changing the
                // wording breaks the match with files already saved.
                actionthing = $"Load most recent session and navigate to {tup.Item1}";
                runItem = this.CreateMenuItem(actionthing);
                runItem.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "MenuItem_StandaloneHost_OnStartup_NavigateTo" + tup.Item1.Replace(" ", string.Empty));
                runItem.Checked += new RoutedEventHandler(this.startupAction_Checked);
                runItem.Unchecked += new RoutedEventHandler(this.startupAction_Unchecked);
                runItem.IsCheckable = true;
                runItem.IsChecked = this.IsActionChecked(actionthing);
                this.onStartup.Items.Add(runItem);
            }

            saHostItem.Items.Add(this.onStartup);

            MenuItem skinsItem = this.CreateMenuItem("Skins");
            skinsItem.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "MenuItem_StandaloneHost_Skins");
            string[] skins =
            {
                "Zenrovio",
                "Brarilio",
                "SyleDor",
                "TaldaVan",
                "AudioSync Brazil",
                "AudioSync Pro Akustik",
                "KIND",
                "Britevo",
                "Mivenix",
                "Melbeto",
                "Pelvitix",
                "Torlavia",
                "Telriria",
                "Miracle Ear",
                "Dravenia",
                "Torrefen"
            };

            // The label is also the skin name: skinItem_Click passes the header straight to
            // SkinResources.LoadSkin.
            foreach (string skin in skins)
            {
                MenuItem item = this.CreateMenuItem(skin);
                item.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "MenuItem_StandaloneHost_Skins_" + skin.Replace(" ", string.Empty));
                item.Click += new RoutedEventHandler(this.skinItem_Click);
                skinsItem.Items.Add(item);
            }
            saHostItem.Items.Add(skinsItem);

            MenuItem pediatricGroupItem = this.CreateMenuItem("Pediatric Group");
            pediatricGroupItem.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "MenuItem_StandaloneHost_PediatricGroup");
            // With no current client, Adult is preselected; otherwise the group is derived from
            // the client's birth date.
            var pedGroup = SARoot.Instance.CurrentClient != null ?
                Corrections.PediatricGroupFromBirthDate(SARoot.Instance.CurrentClient.BirthDate) : PediatricGroup.Adult;
            foreach (PediatricGroup group in Enum.GetValues(typeof(PediatricGroup)).OfType<PediatricGroup>())
            {
                MenuItem item = this.CreateMenuItem(group.ToString());
                item.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "MenuItem_StandaloneHost_PediatricGroup_" + group);

                item.IsCheckable = true;
                // IsChecked is set before the Checked handler is attached, so building the menu
                // does not change the birth date.
                item.IsChecked = group == pedGroup;
                item.Checked += this.PediatricGroupItem_Checked;
                pediatricGroupItem.Items.Add(item);
            }
            saHostItem.Items.Add(pediatricGroupItem);

            saHostItem.Items.Add(new Separator());
            MenuItem devBuild = this.CreateMenuItem("Send Dev Build...");
            devBuild.SetValue(System.Windows.Automation.AutomationProperties.AutomationIdProperty, "MenuItem_StandaloneHost_SendDevBuild");
            devBuild.Click += new RoutedEventHandler(this.devBuild_Click);
            saHostItem.Items.Add(devBuild);

            return saHostItem;
        }
        /// <summary>
        /// FromHwnd gives null when the handle has no WPF HwndSource, and in that case nothing is
        /// synced.
        /// </summary>
        private void saHostItem_SubmenuOpened(object sender, RoutedEventArgs e)
        {
            HwndSource source = HwndSource.FromHwnd(InspireController.Instance.View.Handle);
            if (source != null)
            {
                // Setting IsChecked raises Checked or Unchecked, and that handler writes the same
                // mode back, so the sync leaves rendering unchanged.
                this.hwAcceleration.IsChecked = source.CompositionTarget.RenderMode == RenderMode.Default;
            }
        }

        private void loadInstrumentXml_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog theDialog = new OpenFileDialog();

            if (theDialog.ShowDialog() == true)
            {
                string filename = theDialog.FileName;
                // The whole file is read as text and passed on as an XML string to start a new
                // fitting; cancelling the dialog does nothing.
                string xmlString = File.ReadAllText(filename);
                SerializedInstrumentFitting.StartNewFitting(xmlString);
            }
        }

        private void hwAcceleration_CheckedChanged(object sender, RoutedEventArgs e)
        {
            HwndSource source = HwndSource.FromHwnd(InspireController.Instance.View.Handle);
            if (source != null)
            {
                // Checked gives RenderMode.Default, which uses hardware where available; unchecked
                // forces SoftwareOnly.
                source.CompositionTarget.RenderMode = this.hwAcceleration.IsChecked ? RenderMode.Default : RenderMode.SoftwareOnly;
            }
        }

        private void useEnglishStrings_Checked(object sender, RoutedEventArgs e)
        {
            // Switches to the "Default" audience with the "en" locale; unchecking restores the
            // values captured in Run.
            TranslationManager.SetContext("Default", "en");
        }

        private void useEnglishStrings_Unchecked(object sender, RoutedEventArgs e)
        {
            TranslationManager.SetContext(this._targetAudience, this._locale);
        }

        private MenuItem CreateMenuItem(string text)
        {
            return new MenuItem { Header = text };
        }


        private void controlAdvancedRealEarData_Click(object sender, RoutedEventArgs e)
        {
            ArtificialAdvancedRealEarDataProviderWindow window = new ArtificialAdvancedRealEarDataProviderWindow ();
            window.Show();
        }

        private void controlRealTimeData_Click(object sender, RoutedEventArgs e)
        {
            ArtificialRealTimeDataProviderWindow window = new ArtificialRealTimeDataProviderWindow ();
            window.Show ();
        }

        private void skinItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem item = (MenuItem)sender;
            // The header text is passed as the skin name, so the labels in the skins array have to
            // match the names LoadSkin accepts.
            SkinResources.LoadSkin(item.Header.ToString());
        }

        private void devBuild_Click(object sender, RoutedEventArgs e)
        {
            WPFDialog dialog = new WPFDialog()
            {
                Title = "Send dev build to Tester",
            };
            SendDevBuildView view = new SendDevBuildView()
            {
                DataContext = new SendDevBuildViewModel()
                {
                    Close = () =>
                        dialog.Close()
                }
            };

            dialog.Content = view;
            dialog.ShowDialog();

        }

        private void internetFittingItem_Click(object sender, RoutedEventArgs e)
        {
            WebServiceFitting.StartNewFitting();
        }

        private void writeToLog_Click(object sender, RoutedEventArgs e)
        {
            IBasicLog log = BasicLogManager.GetLogger(GetType());
            // Writes a long fixed line at Info level so that a spot in the log is easy to find by
            // eye.
            log.Info("XXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXXX");
        }

        private void automaticItem_Click(object sender, RoutedEventArgs e)
        {
            new AutomatedProcessesForm().Show(InspireController.Instance.View);
        }

        private void editAudiogramItem_Click(object sender, RoutedEventArgs e)
        {
            new AudiogramEditForm().Show(InspireController.Instance.View);
        }

        /// <summary>
        /// Finds the newest session that passes FilterItem, ordered by CreateDate descending, and
        /// navigates to its default screen. Returns false after showing a message when no session
        /// qualifies, so callers skip any further navigation.
        /// </summary>
        public bool OpenMostRecentSession()
        {
            SessionDataHelper datahelper = new SessionDataHelper();
            var sessions = datahelper.GetSessionItems(FilterItem).OrderByDescending(sessionData => sessionData.CreateDate);
            ISessionData item = sessions.FirstOrDefault();
            if (item == null)
            {
                MessageBox.Show("You must have a saved session to use the 'On Startup' feature.");
                return false;
            }
            // Only OfficeSystemObject from this view model is used below, for the navigation; the
            // other fields are filled but not read here.
            ActionViewModel view = new ActionViewModel();
            view.CreateDate = item.CreateDate.Date;
            view.CreateTime = item.CreateDate.ToShortTimeString();
            view.Description = item.FullDescription;
            view.OfficeSystemObject = item.OfficeSystemObject;
            view.Side = item.Side;
            view.DisplaySide = item.Side;
            view.IsSelected = false;
            view.ShouldSwapFit = item.IsSwapFittableItem;

            InspireController.Instance.NavigateToDefaultScreenForItem(view.OfficeSystemObject as IOfficeSystemItem);

            return true;
        }
        /// <summary>
        /// Deleted items are always dropped. The order check comes before the fitting check, so an
        /// item that is both an order and a fitting is kept. Any other type of item is kept.
        /// </summary>
        private bool FilterItem(IOfficeSystemItem item)
        {
            if (item.IsDeleted)
            {
                return false;
            }
            if (item is IOfficeSystemOrder)
            {
                return true;
            }
            if (item is IOfficeSystemFitting)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the first line of the startup file, or null when the file is missing or cannot
        /// be read.
        /// </summary>
        private string GetStartupAction()
        {
            if (!File.Exists(_filename))
            {
                return null;
            }
            string[] contents = null;
            try
            {
                contents = File.ReadAllLines(_filename);
            }
            catch (Exception) { return null; }

            return contents[0];
        }

        /// <summary>
        /// With no file, only the "Run Inspire normally" item counts as checked. Otherwise an item
        /// is checked when its header equals the file's first line exactly; a read failure leaves
        /// every item unchecked.
        /// </summary>
        private bool IsActionChecked(string action)
        {
            if (!File.Exists(_filename))
            {
                return action == _runInspireNormally;
            }
            string[] contents = null;
            try
            {
                contents = File.ReadAllLines(_filename);
            }
            catch (Exception) { }

            return contents != null && action == contents[0];
        }

        /// <summary>
        /// Behaves like a radio group. The other items are unchecked first, and their Unchecked
        /// handler deletes the file; only after that is the new file written. The reverse order
        /// would delete the action that was just saved.
        /// </summary>
        private void startupAction_Checked(object sender, RoutedEventArgs e)
        {
            MenuItem senderMenuItem = (MenuItem)sender;
            foreach (MenuItem item in this.onStartup.Items)
            {
                if (item != senderMenuItem)
                {
                    item.IsChecked = false;
                }
            }
            string action = senderMenuItem.Header.ToString();
            StreamWriter sw = null;
            try
            {
                // CreateText overwrites the file, so it only ever holds the last chosen header.
                // Write errors are swallowed, so the choice then holds only until the application
                // closes.
                sw = File.CreateText(_filename);
                sw.WriteLine(action);
            }
            catch (Exception) { }

            if (sw != null)
                sw.Close();
        }

        private void startupAction_Unchecked(object sender, RoutedEventArgs e)
        {
            // Removing the file makes the next launch behave as "Run Inspire normally":
            // GetStartupAction returns null and no post-startup action is set.
            File.Delete(_filename);
        }

        private void PediatricGroupItem_Checked(object sender, RoutedEventArgs e)
        {
            // OriginalSource is used because the handler is attached to each child item. The
            // sibling items are unchecked by hand to get single selection.
            MenuItem senderItem = e.OriginalSource as MenuItem;
            if (senderItem != null)
            {

                if (senderItem.Parent is MenuItem parentItem)
                {
                    foreach (MenuItem child in parentItem.Items.OfType<MenuItem>().Where(c => c != senderItem))
                    {
                        child.IsChecked = false;
                    }
                }

                // The header is group.ToString(), so the parse round-trips. Group1 gives a birth
                // date two years back, Group2 ten years, Group3 fifteen years; any other group,
                // Adult included, gets BirthDateManager.DefaultBirthday.
                if (Enum.TryParse(senderItem.Header.ToString(), out PediatricGroup group))
                {
                    switch (group)
                    {
                        case PediatricGroup.Group1:
                            SARoot.Instance.SetBirthDate(DateTime.Now.AddYears(-2));
                            break;
                        case PediatricGroup.Group2:
                            SARoot.Instance.SetBirthDate(DateTime.Now.AddYears(-10));
                            break;
                        case PediatricGroup.Group3:
                            SARoot.Instance.SetBirthDate(DateTime.Now.AddYears(-15));
                            break;
                        default:
                            SARoot.Instance.SetBirthDate(BirthDateManager.DefaultBirthday);
                            break;
                    }

                }
            }
        }

        //Seting the startAction before UI loaded!!!!!
        private void SetStartupAction(InspireBootstrapper bootstrapper)
        {

            // A null result (no file, or an unreadable file) means no action is scheduled.
            string startupAction = GetStartupAction();
            if (startupAction == null)
            {
                return;
            }

            foreach (var tup in _startupActions)
            {
                // Match is by substring: "Load most recent session and navigate to Fine Tuning"
                // contains "Fine Tuning". Each match overwrites PostStartupAction, so if several
                // names matched, the last one in the table would win.
                if (startupAction.Contains(tup.Item1))
                {
                    this.LoadSessionAndNavigateToFitting(bootstrapper, tup.Item2);
                }
            }


        }

        /// <summary>
        /// Stores the work as the bootstrapper's PostStartupAction instead of running it now,
        /// because at this point RunApplication has not started.
        /// </summary>
        private void LoadSessionAndNavigateToFitting(InspireBootstrapper bootstrapper, FittingViewType type)
        {
            Action action = () =>
            {
                // Navigation to the fitting screen happens only when a recent session was opened;
                // when none exists, the user has already been shown a message.
                if (this.OpenMostRecentSession())
                {
                    InspireController.Instance.NavigateToFitting(type);
                }
            };
            bootstrapper.PostStartupAction = action;

        }
        /// <summary>
        /// Recreates the table on each call. The display names must stay distinct and none may
        /// contain another, since SetStartupAction matches them as substrings of the saved header.
        /// </summary>
        private void ConfigureStartupActions()
        {
            _startupActions = new List<Tuple<string, FittingViewType>>();

            _startupActions.Add(new Tuple<string, FittingViewType>("QuickFit", FittingViewType.QuickFit));
            _startupActions.Add(new Tuple<string, FittingViewType>("Fine Tuning", FittingViewType.FineTuning));
            _startupActions.Add(new Tuple<string, FittingViewType>("User Controls", FittingViewType.UserControls));
            _startupActions.Add(new Tuple<string, FittingViewType>("Experience Manager", FittingViewType.ExperienceManager));
            _startupActions.Add(new Tuple<string, FittingViewType>("Feedback Canceller", FittingViewType.FeedbackCanceller));
            _startupActions.Add(new Tuple<string, FittingViewType>("Spectral iQ", FittingViewType.FrequencyTranslation));
            _startupActions.Add(new Tuple<string, FittingViewType>("Noise Control", FittingViewType.NoiseControl));
            _startupActions.Add(new Tuple<string, FittingViewType>("Multiflex Tinnitus", FittingViewType.Tinnitus));
            _startupActions.Add(new Tuple<string, FittingViewType>("Memories", FittingViewType.Memories));
            _startupActions.Add(new Tuple<string, FittingViewType>("Indicators", FittingViewType.Indicators));
            _startupActions.Add(new Tuple<string, FittingViewType>("Accessories", FittingViewType.WirelessConfigurationAccessories));
            _startupActions.Add(new Tuple<string, FittingViewType>("Fitting Summary", FittingViewType.FittingSummary));
            _startupActions.Add(new Tuple<string, FittingViewType>("Data Log", FittingViewType.DataLogSummary));
            _startupActions.Add(new Tuple<string, FittingViewType>("Hearing Aid Test", FittingViewType.HearingAidTest));


        }
    }
}
