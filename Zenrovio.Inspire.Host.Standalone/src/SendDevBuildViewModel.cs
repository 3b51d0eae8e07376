/*
 * View model for a dialog that copies the local Debug or Release build output to a folder on a
 * selected tester machine's share. The source choice, the selected tester and the typed folder
 * name feed Script, which is recomputed on read and re-announced whenever any of them changes.
 * Copy starts a command prompt with that script and then invokes Close. Copy is enabled only while
 * the folder name is non-empty.
 */
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Zenrovio.Inspire.Host.Standalone
{
    public class SendDevBuildViewModel : PropertyChangedViewModel
    {
        /// <summary>
        /// Maps tester display names to machine names. Keys must be unique, but several keys may
        /// share a machine. The keys feed Testers, and the constructor selects the first one.
        /// </summary>
        private Dictionary<string, string> _testerMachineNameDictionary =
            new Dictionary<string, string>
            {
                {"Tester Alpha", "testpc01.example"},
                {"Tester Bravo", "testpc02.example"},
                {"Tester Charlie", "testpc03.example"},
                {"Tester Delta", "testpc04.example"},
                {"Tester Echo", "testpc05.example"},
                {"Tester Foxtrot", "testpc06.example"},
                {"Tester Golf", "testpc07.example"},
                {"Tester Hotel", "testpc08.example"},
                {"Tester Hotel Win8", "testpc09.example"},
                {"Tester India", "testpc01.example"},
                {"Tester Juliet", "testpc10.example"},
                {"Tester Kilo", "testpc11.example"},
                {"Tester Lima", "testpc12.example"},
            };

        private string _newFolderName = string.Empty;

        private bool _isDebugPathChecked;
        private bool _isReleasePathChecked;
        private string _selectedTester;

        /// <summary>
        /// Debug is preferred when both build folders exist. If neither exists, nothing is checked,
        /// and Script falls back to ReleasePath.
        /// </summary>
        public SendDevBuildViewModel()
        {
            CancelCommand = new DelegateCommand(o => Close?.Invoke());
            CopyCommand = new DelegateCommand(o => ExecuteCopy(), o => CanExecuteCopy());

            SelectedTester = Testers.First();

            if (DebugPathExists)
            {
                IsDebugPathChecked = true;
            }
            else if (ReleasePathExists)
            {
                IsReleasePathChecked = true;
            }
        }

        public Action Close { get; set; }

        public DelegateCommand CopyCommand { get; private set; }
        public DelegateCommand CancelCommand { get; private set; }

        private void ExecuteCopy()
        {
            // /K keeps the console window open after the copy finishes.
            Process.Start("CMD.exe", Script);
            Close?.Invoke();
        }

        private bool CanExecuteCopy()
        {
            return !string.IsNullOrEmpty(NewFolderName);
        }

        public string Script
        {
            get
            {
                // Only the Debug flag is consulted, so any other state uses the Release path.
                string sourcePath = IsDebugPathChecked ? DebugPath : ReleasePath;

                // Each run of characters that are invalid in file names is replaced by an
                // underscore. For example, "a:b?c" becomes "a_b_c".
                string newFolderNameFormatted =
                    string.Join(
                        "_",
                        NewFolderName.Split(Path.GetInvalidFileNameChars()));

                // Builds a UNC path under the tester machine's "Manual Testing" share.
                // SelectedTester must be a dictionary key, or the indexer throws.
                string destinationPath =
                    $@"\\{
                        _testerMachineNameDictionary[SelectedTester]
                    }\Manual Testing\{
                        newFolderNameFormatted
                    }\";

                // /MIR mirrors the source, which deletes destination files that are absent from
                // the source. /R:1 /W:1 limits failures to one retry after a one-second wait.
                return $@"/K ROBOCOPY ""{sourcePath}"" ""{destinationPath}\"" /MIR /R:1 /W:1";
            }
        }

        public string DebugPath => SDKBinPath + "\\Debug";

        public bool DebugPathExists => Directory.Exists(DebugPath);

        public bool IsDebugPathChecked

        {
            get => _isDebugPathChecked;
            set
            {
                SetProperty(ref _isDebugPathChecked, value);
                // Script depends on this flag, so its change is announced too.
                RaisePropertyChanged(nameof(Script));
            }
        }

        public string DebugLastModifiedDate =>
            Directory.GetLastWriteTime(DebugPath).ToString(CultureInfo.InvariantCulture);

        public string ReleasePath => SDKBinPath + @"\Release";

        public bool ReleasePathExists => Directory.Exists(ReleasePath);

        public bool IsReleasePathChecked

        {
            get => _isReleasePathChecked;
            set
            {
                SetProperty(ref _isReleasePathChecked, value);
                RaisePropertyChanged(nameof(Script));
            }
        }

        public string ReleaseLastModifiedDate =>
            Directory.GetLastWriteTime(ReleasePath).ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Returns the parent of the folder that holds the executing assembly. If the assembly sits
        /// in C:\x\bin\Debug, this returns C:\x\bin, and DebugPath is C:\x\bin\Debug.
        /// </summary>
        public string SDKBinPath
        {
            get
            {
                var path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                return Directory.GetParent(path).FullName;
            }
        }

        public List<string> Testers => _testerMachineNameDictionary.Keys.ToList();

        public string SelectedTester
        {
            get => _selectedTester;
            set
            {
                SetProperty(ref _selectedTester, value);
                RaisePropertyChanged(nameof(Script));
            }
        }

        public string NewFolderName
        {
            get => _newFolderName;
            set
            {
                SetProperty(ref _newFolderName, value);
                RaisePropertyChanged(nameof(Script));
                // Copy's availability depends on the folder name, so its CanExecute is re-queried.
                CopyCommand.FireCanExecuteChanged();
            }
        }
    }
}
